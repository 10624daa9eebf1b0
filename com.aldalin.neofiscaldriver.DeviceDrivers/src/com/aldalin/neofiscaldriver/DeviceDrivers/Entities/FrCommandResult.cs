/*
 * Pairs a byte result code with an untyped result object; both are freely settable.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Entities
{
	public class FrCommandResult
	{
		public byte ResultCode
		{
			get;
			set;
		}

		public object ResultObject
		{
			get;
			set;
		}
	}
}
