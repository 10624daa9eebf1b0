/*
 * Request contract; PrepareRequest sets SigningDateTime just before serializing and signing.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests
{
	public interface IOperationRequest
	{
		DateTime SigningDateTime { get; set; }

		String ContextCashier { get; set; }
	}
}
