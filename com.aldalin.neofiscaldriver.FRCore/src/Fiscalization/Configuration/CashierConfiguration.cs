/*
 * Plain settings holder with two string properties, one a default cashier ID.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration
{
	public class CashierConfiguration
	{
		public string CashierIDConfiguration { get; set; }

		public string CashierDefaultID { get; set; }
	}
}
