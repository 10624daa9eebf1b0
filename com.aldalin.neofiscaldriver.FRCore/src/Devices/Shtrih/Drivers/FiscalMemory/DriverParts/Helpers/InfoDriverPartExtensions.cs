/*
 * Picks which address of an InfoDriverPart to print: the short or the long form.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Helpers
{
	public static class InfoDriverPartExtensions
	{
		public static string PrintAddress(this InfoDriverPart source, PrintAddressType type)
		{
			if (type == PrintAddressType.SHORT)
			{
				return source.ShortAddress;
			}
			else if (type == PrintAddressType.LONG)
			{
				return source.Address;
			}

			// Any PrintAddressType value other than SHORT or LONG lands here.
			throw new NotSupportedException();
		}
	}
}
