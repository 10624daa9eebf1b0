/*
 * Base class for driver parts, holding error helpers. Every Return overload ends in Return(error,
 * message), which always throws FiscalMemoryException, so no call ever returns a value, whatever
 * its object return type suggests.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Base
{
	public class AbstractDriverPart
	{
		/// <summary>
		/// Uses the error's own Description as the message.
		/// </summary>
		protected static object Return(FiscalMemoryError error)
		{
			return Return(error, error.Description);
		}

		protected static object Return(string message)
		{
			return Return(FiscalMemoryError.Undefined, message);
		}

		/// <summary>
		/// Wraps a fiscalization result under FiscalMemoryError.Undefined.
		/// </summary>
		protected static object Return<T>(FiscalizationResult<T> fiscalizationResult) where T : class
		{
			return Return(FiscalMemoryError.Undefined, fiscalizationResult);
		}

		protected static object Return<T>(FiscalMemoryError error, FiscalizationResult<T> fiscalizationResult) where T : class
		{
			// Builds the text "Description. Сообщение: Message. Код: Code". It passes Message and
			// Code through IfEmpty with the fallback text [NULL].
			return Return(error, "{0}. Сообщение: {1}. Код: {2}".FillWith(error.Description, fiscalizationResult.Message.IfEmpty("[NULL]"), fiscalizationResult.Code.IfEmpty("[NULL]")));
		}

		protected static object Return(FiscalMemoryError error, string message)
		{
			// Every overload ends here, so callers can write "return Return(...)" and still never
			// get a value back.
			throw new FiscalMemoryException(error, message);
		}
	}
}
