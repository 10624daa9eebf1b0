/*
 * mono OFDServer.exe [--Url=http://127.0.0.1:8790/FiscalizationService] [--Answer=000|193|900|371|silent] [--Tokens=A,B] ...
 * Stands in for the OFD's fiscalization SOAP service (see OFDService) at a local address. While it runs, a line
 * typed on its standard input (000, 193, 900, 371, silent) changes its answer; "quit" stops it.
 */
using System;
using System.ServiceModel;
using System.Threading;

namespace OFDServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Options options = Options.Read(args);
            if (!new Uri(options.Url).IsLoopback)
            {
                Console.Error.WriteLine("Only a loopback address is served: " + options.Url);
                return 2;
            }

            var service = new OFDService(options);
            using (ServiceHost host = Host(service))
            {
                host.Open();
                Console.WriteLine("OFD stand-in at {0}, answer {1}", options.Url, service.Answer);

                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length > 0)
                    {
                        service.Answer = line.Trim();
                        Console.WriteLine("answer " + service.Answer);
                    }
                }
                if (line == null)
                    Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        public static ServiceHost Host(OFDService service)
        {
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(com.aldalin.neofiscaldriver.FRCore.FiscalizationService.ExtendedFiscalizationServiceSoap), Binding(), service.Options.Url);
            return host;
        }

        public static BasicHttpBinding Binding()
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 16 * 1024 * 1024 };
            binding.ReaderQuotas.MaxStringContentLength = 16 * 1024 * 1024;
            return binding;
        }
    }
}
