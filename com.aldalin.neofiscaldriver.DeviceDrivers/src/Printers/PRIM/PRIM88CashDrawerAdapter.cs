/*
 * Adapts a PRIM88 device driver to IMoneyBoxDriver: opening a drawer passes its number and two
 * delegate-supplied pulse periods to the driver's GeneratePulse.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
	public class PRIM88CashDrawerAdapter : IMoneyBoxDriver
	{
		public PRIM88DeviceDriver DeviceDriver { get; protected set; }
		protected Func<byte> PulseONPeriodProvider { get; private set; }
		protected Func<byte> PulseOFFPeriodProvider { get; private set; }

		public PRIM88CashDrawerAdapter(PRIM88DeviceDriver deviceDriver, 
			Func<byte> pulseONPeriodProvider,
			Func<byte> pulseOFFPeriodProvider
			)
		{
			DeviceDriver = deviceDriver;
			PulseONPeriodProvider = pulseONPeriodProvider;
			PulseOFFPeriodProvider = pulseOFFPeriodProvider;
		}

		public void OpenMoneyBox(byte moneyBoxNumber)
		{
			// Both periods are read on every call, so later changes behind the providers apply
			// without rebuilding the adapter.
			byte pulseON = PulseONPeriodProvider.Invoke();
			byte pulseOFF = PulseOFFPeriodProvider.Invoke();
			DeviceDriver.GeneratePulse(moneyBoxNumber, pulseON, pulseOFF);		
		}

		/// <summary>
		/// Nothing is released here, and the shared device driver is not disposed.
		/// </summary>
		public void Dispose()
		{

		}
	}
}
