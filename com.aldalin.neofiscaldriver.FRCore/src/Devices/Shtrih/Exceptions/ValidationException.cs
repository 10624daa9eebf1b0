/*
 * Exception for device validation failures that carries the protocol Error it was raised for; with
 * no message given, the error's Name becomes the message.
 */
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions
{
	public class ValidationException : CoreValidationException
	{
		public Error Error { get; private set; }

		public ValidationException(Error error): this(error, error.Name)
		{
		}

		public ValidationException(Error error, string message) : base(message)
		{
			this.Error = error;
		}
	}
}
