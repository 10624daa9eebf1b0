/*
 * Mobile payment; it has only the inherited sum, and its type tells it apart.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Payments
{
	[Serializable]
	public class MobilePayment : BasePayment
	{
	}
}
