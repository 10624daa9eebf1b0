/*
 * Trading domain; it has no fields and only marks the operation's domain type.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Domains
{
	[Serializable]
	public class DomainTrading : BaseDomain
	{
	}
}
