using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests
{
	/// <summary>
	/// Интерфейс позваляющий задать номер кассы ККМ, с которой будет осуществлена данная операция
	/// </summary>
	public interface IHasKKMCashDeskCode
	{
		/// <summary>
		/// Номер кассы ККМ
		/// </summary>
		String KKMCashDeskCode { get; set; }
	}
}
