namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Taxes
{
	/// <summary>
	/// Ставка НДС.
	/// </summary>
	public enum TaxType
	{
		/// <summary>
		/// Добавленная стоимость
		/// </summary>
		VAT = 100
	}
}
