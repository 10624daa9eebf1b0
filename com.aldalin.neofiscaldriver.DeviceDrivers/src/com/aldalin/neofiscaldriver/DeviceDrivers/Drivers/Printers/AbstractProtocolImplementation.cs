/*
 * Serial-port transport for printer protocols, with the port supplied by a DataCache built around
 * the abstract factory InializeSerialPort. Write waits for the DSR handshake when DTR is enabled
 * and then sends the bytes. DirectWrite sends at once. Reads either drain what is already buffered
 * or wait for a single byte. Dispose releases the port only when the cache reports that it holds
 * one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers
{
    public abstract class AbstractProtocolImplementation : ASCII, IDisposable
    {
        protected IDataCache<SerialPort> SerialPortCache { get; set; }

        protected virtual SerialPort SerialPort
        {
            get { return SerialPortCache.Value; }
        }

        /// <summary>
        /// Milliseconds to sleep between DSR checks in ProcessDSRHolding.
        /// </summary>
        protected virtual int DSRPollingPeriod
        {
            get { return 2; }
        }

        protected AbstractProtocolImplementation()
        {
            SerialPortCache = new DataCache<SerialPort>(InializeSerialPort);
        }

        protected abstract SerialPort InializeSerialPort();

        public virtual void Write(params byte[] bytes)
        {
            ProcessDSRHolding();

            DirectWrite(bytes);
        }

        public virtual void DirectWrite(params byte[] bytes)
        {
            SerialPort.Write(bytes, 0, bytes.Length);
        }

        public virtual byte[] ReadExisting()
        {
            // BytesToRead is sampled once, so a zero count returns an empty array and Read is
            // never called.
            byte[] result = new byte[SerialPort.BytesToRead];
            if (result.Length > 0) SerialPort.Read(result, 0, result.Length);

            return result;
        }

        public virtual byte ReadByte()
        {
            int c = SerialPort.ReadByte();
            // SerialPort.ReadByte signals end of stream with -1, so this method returns only real
            // bytes and throws otherwise.
            if(c == -1) throw new EndOfStreamException();

            return (byte)c;
        }

        /// <summary>
        /// Does nothing unless DTR is enabled. Otherwise it polls DsrHolding every DSRPollingPeriod
        /// ms, measuring against WriteTimeout unless that is infinite. For example, with
        /// WriteTimeout 500 and DSR never raised, it throws TimeoutException after just over 500
        /// ms.
        /// </summary>
        protected virtual void ProcessDSRHolding()
        {
            if (!SerialPort.DtrEnable) return;

            Stopwatch totalTimeMeasurement = Stopwatch.StartNew();

            while (!SerialPort.DsrHolding)
            {   
                Thread.Sleep(DSRPollingPeriod);

                if(SerialPort.WriteTimeout != SerialPort.InfiniteTimeout &&
                    totalTimeMeasurement.Elapsed.TotalMilliseconds > SerialPort.WriteTimeout)
                    throw new TimeoutException();
            }
        }

        public virtual void Dispose()
        {
            if(SerialPortCache.HasValue) { SerialPort.Dispose(); }
        }
    }
}
