/*
 * Operation request carrying the context cashier string and a signing time with offset.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests
{
	public interface IOperationRequest
	{
		string ContextCashier { get; set; }
		DateTimeOffset SigningDateTime { get; set; }
	}
}
