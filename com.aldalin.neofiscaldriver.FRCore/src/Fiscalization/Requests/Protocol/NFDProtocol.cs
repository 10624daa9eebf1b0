/*
 * Holds the current protocol version descriptor as a string constant.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Protocol
{
	public sealed class NFDProtocol
	{
		public const String CURRENT_VERSION = "RED_FOX";
	}
}
