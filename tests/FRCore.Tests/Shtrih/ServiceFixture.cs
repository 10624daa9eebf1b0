using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Configuration;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Services;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers.RemoteSettings;
using OFDServer;

namespace FRCore.Tests.Shtrih
{
    // The fiscal service as the program builds it (FRServiceImpl, FILE printer) over a new fiscal memory, registered at
    // the OFD stand-in on 127.0.0.1; Send hands a Shtrih command on as the host port does.
    public class ServiceFixture : IDisposable
    {
        public const string Token = "TEST-TOKEN";

        /// <summary>What the FILE printer wrote.</summary>
        public const string PrinterOutput = "Data/Printer/PrinterOutput.txt";

        public readonly OFDService Ofd;
        public readonly FRServiceImpl Service;
        private readonly ServiceHost host;

        /// <param name="previous">a fixture whose service is stopped here (as a crash ends the process): the new service
        /// starts over the same ./Data and OFD stand-in</param>
        /// <param name="deviceDrivers">printer and money box (default: the FILE printer)</param>
        /// <param name="deviceProtocol">the device COM port of a serial printer</param>
        /// <param name="schemeSettings">the behaviour scheme's settings string (BehaviourConfiguration.Settings)</param>
        public ServiceFixture(string scheme = "DEFAULT", string ofdType = "KTC", bool initialize = true, int allowedTimeout = 10, RoundingConfiguration rounding = null,
            ServiceFixture previous = null, TicketRequestCreatorType ticketRequestCreator = null, bool parseTextBlock = false,
            DeviceDriversConfiguration deviceDrivers = null, ProtocolConfiguration deviceProtocol = null,
            StateChangedEventHandler stateChanged = null, string schemeSettings = "", bool printXReportToFile = false, bool printZReportToFile = false)
        {
            if (previous != null) previous.Service.Dispose();
            else Clean();
            Directory.CreateDirectory("Data");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Ofd = previous != null ? previous.Ofd : new OFDService(new Options { Url = "http://127.0.0.1:" + port + "/FiscalizationService", OFDType = ofdType, SilentTimeout = TimeSpan.FromSeconds(3) });
            host = previous != null ? previous.host : Program.Host(Ofd);
            if (previous == null) host.Open();

            Service = new FRServiceImpl(HardwareFootprintSourceType.FILE, new BehaviourConfiguration { Scheme = BehaviourScheme.GetByCode(scheme), Settings = schemeSettings },
                rounding ?? new RoundingConfiguration { RoundingTargets = new RoundingTarget[0], RoundingMethod = RoundingMethod.MATHEMATICAL }, EmulatorType.SHTRIH_M_FR_KZ,
                false, printXReportToFile, printZReportToFile, PrintAddressType.LONG, "30",
                deviceDrivers ?? new DeviceDriversConfiguration { Printer = PrinterDriverType.FILE }, deviceProtocol,
                new FiscalizationConfiguration
                {
                    PaymentTypeNumbers = new[] { 2, 3, 4 }, FSCServiceUrl = new Uri(Ofd.Options.Url), ProxyType = ProxyType.NONE,
                    ContinuousDocumentNumberParts = new[] { ContinuousDocumentNumberPart.DOCUMENT_NUMBER },
                    AllowedRegisterOperationTimeout = allowedTimeout, AllowedXReportTimeout = allowedTimeout, AllowedCloseWorkSessionTimeout = allowedTimeout, SettingsSynchronizationTimeout = 600,
                    BillContentMinWidth = 32, BillContentMaxWidth = 48,
                    TicketRequestCreatorType = ticketRequestCreator, ShouldParseTextBlock = parseTextBlock
                }, stateChanged,
                new SettingsConfiguration { Applyers = new IRemoteSettingApplyer[] { new OFDUrlSettingApplyer(), new AllowedOfflinePeriodSettingApplyer() } },
                new QRCodeConfiguration { ECCLevel = QRCodeECCLevel.L, Scale = QRCodeScale.Auto, GraphicAreaFillFactor = 0.4f },
                new QRCodeMarkConfiguration { ECCLevel = QRCodeECCLevel.L, Scale = QRCodeScale.Auto });
            Service.InitializeService();
            if (initialize && !Service.IsInitialized())
            {
                var response = Service.Initialize(Token);
                if (!Service.ConfirmInitialization(Token))
                    throw new InvalidOperationException("initialization refused: " + response.Description);
            }
        }

        /// <summary>Command code, password 30 and parameter bytes, as the POS sends them; returns code, error and data.</summary>
        public byte[] Send(byte code, params byte[] parameters)
        {
            var command = new[] { code }.Concat(new byte[] { 30, 0, 0, 0 }).Concat(parameters).ToArray();
            Service.Persist(command);
            var reply = Service.Process(command);
            Service.Delete(command);
            return reply;
        }

        /// <summary>Takes the OFD stand-in off the network: the program's calls find no listener.</summary>
        public void AbortOfd()
        {
            host.Abort();
        }

        public void Dispose()
        {
            Service.Dispose();
            host.Abort();
            Clean();
        }

        private static void Clean()
        {
            DbContext.Deinitialize();
            if (Directory.Exists("Data")) Directory.Delete("Data", true);
        }
    }
}
