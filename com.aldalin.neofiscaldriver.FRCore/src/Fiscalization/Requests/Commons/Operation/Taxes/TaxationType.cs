namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Taxes
{
	/// <summary>
	/// Система налогообложения организации.
	/// </summary>
	public enum TaxationType
	{
		/// <summary>
		/// Общая система налогообложения (СТС)
		/// </summary>
		STS = 100,

		/// <summary>
		/// Упрощенная СНО (УСН)
		/// </summary>
		RTS = 101,

		/// <summary>
		/// Единый налог на вмененный доход (ЕНВД)
		/// </summary>
		TRFF = 102,

		/// <summary>
		/// Единый сельскохозяйственный налог (ЕСН)
		/// </summary>
		TRBP = 103
	}
}
