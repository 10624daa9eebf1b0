/*
 * Common base type for message data records; declares no members.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Base
{
	public abstract class AbstractMessageData
	{
	}
}
