/*
 * Shared pieces for fiscal report printers: a common header, centered word-wrapped text, and
 * lookups that turn operation, modifier, money-placement and tax labels into printed headings.
 * Subclasses override PrintHeader to add their own lines after the common ones. They use the
 * static lookups when listing totals. OperationTypeComparer gives the fixed order in which
 * operation groups are listed.
 */
using System;
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Reports.Base
{
	public abstract class AbstractReportPrinter : AbstractBillPrinter
	{
		protected AbstractReportPrinter(DeviceContext context)
			: base(context)
		{
		}

		/// <summary>
		/// Prints in a fixed order: the cliché, then the taxpayer name wrapped and centered, then
		/// the address only when it is non-empty, then three registration rows with the label on
		/// the left and the value on the right, and finally the centered report name. Overrides
		/// call this first and add lines below it.
		/// </summary>
		protected virtual void PrintHeader(string reportName)
		{
			PrintCliche();
			PrintWrapSmartCenter(Context.FiscalMemory.Info.TaxPayer);
			if (!string.IsNullOrEmpty(Context.FiscalMemory.Info.Address))
			{
				PrintWrapSmartCenter(Context.FiscalMemory.Info.Address);
			}
			PrintNormalString((x) => x.Left(Localize("ИИН(БИН)")).Right(Context.FiscalMemory.Info.BIN));
			PrintNormalString((x) => x.Left(Localize("ЗНМ")).Right(Context.FiscalMemory.Info.SerialNumber));
			PrintNormalString((x) => x.Left(Localize("РНМ")).Right(Context.FiscalMemory.Info.RNM));
			PrintNormalString((x) => x.Center(reportName));
		}

		protected void PrintWrapSmartCenter(string text)
		{
			// Wraps the text to the normal-font line length and splits it at the newline the wrap
			// inserts. Each piece is trimmed of spaces left at the break and then centered.
			foreach (string line in text.WrapSmartTo((int)CurrentPrinter.NormalFontLineLength(), "\n", ' ').Split(new char[] { '\n' }))
			{
				// Each piece is copied into its own local, so every queued lambda centers the
				// piece from its own iteration.
				string line1 = line;
				PrintNormalString((x) => x.Center(line1.Trim()));
			}
		}

		/// <summary>
		/// Matches the label by prefix, ignoring case, and the first matching check wins, so the
		/// order of checks matters when one name begins with another. An unmatched label comes back
		/// unchanged, so it still prints. The sibling lookups below follow the same rule, and a
		/// null label throws on StartsWith.
		/// </summary>
		protected static string GetPluralOperationTypeDescription(string source)
		{
			if (source.StartsWith(OperationType.SELL.Name, StringComparison.OrdinalIgnoreCase)) return "ПРОДАЖ";
			else if (source.StartsWith(OperationType.BUY.Name, StringComparison.OrdinalIgnoreCase)) return "ПОКУПОК";
			else if (source.StartsWith(OperationType.RETURN_SELL.Name, StringComparison.OrdinalIgnoreCase)) return "ВОЗВР. ПРОДАЖ";
			else if (source.StartsWith(OperationType.RETURN_BUY.Name, StringComparison.OrdinalIgnoreCase)) return "ВОЗВР. ПОКУПОК";
			else return source;
		}

		protected static string GetSingularOperationTypeDescription(string source)
		{
			if (source.StartsWith(OperationType.SELL.Name, StringComparison.OrdinalIgnoreCase)) return "ПРОДАЖА";
			else if (source.StartsWith(OperationType.BUY.Name, StringComparison.OrdinalIgnoreCase)) return "ПОКУПКА";
			else if (source.StartsWith(OperationType.RETURN_SELL.Name, StringComparison.OrdinalIgnoreCase)) return "ВОЗВР. ПРОДАЖИ";
			else if (source.StartsWith(OperationType.RETURN_BUY.Name, StringComparison.OrdinalIgnoreCase)) return "ВОЗВР. ПОКУПКИ";
			else return source;
		}

		protected static string GetPluralModifierTypeDescription(string source)
		{
			if (source.StartsWith(ModifierType.DISCOUNT.Name, StringComparison.OrdinalIgnoreCase)) return "СКИДКИ";
			else if (source.StartsWith(ModifierType.MARKUP.Name, StringComparison.OrdinalIgnoreCase)) return "НАДБАВКИ";
			else return source;
		}

		protected static string GetSingularModifierTypeDescription(string source)
		{
			if (source.StartsWith(ModifierType.DISCOUNT.Name, StringComparison.OrdinalIgnoreCase)) return "СКИДКА";
			else if (source.StartsWith(ModifierType.MARKUP.Name, StringComparison.OrdinalIgnoreCase)) return "НАДБАВКА";
			else return source;
		}

		protected static string GetPluralMoneyPlacementTypeDescription(string source)
		{
			if (source.StartsWith(MoneyPlacementType.DEPOSIT.Name, StringComparison.OrdinalIgnoreCase)) return "ВНЕСЕНИЙ";
			else if (source.StartsWith(MoneyPlacementType.WITHDRAWL.Name, StringComparison.OrdinalIgnoreCase)) return "ВЫПЛАТ";
			else return source;
		}

		protected static string GetSingularMoneyPlacementTypeDescription(string source)
		{
			if (source.StartsWith(MoneyPlacementType.DEPOSIT.Name, StringComparison.OrdinalIgnoreCase)) return "ВНЕСЕНИЕ";
			else if (source.StartsWith(MoneyPlacementType.WITHDRAWL.Name, StringComparison.OrdinalIgnoreCase)) return "ВЫПЛАТА";
			else return source;
		}

		/// <summary>
		/// Only labels that start with the bracketed VAT tag are shortened; any other label passes
		/// through as it is.
		/// </summary>
		protected static string GetTaxTypeDescription(string source)
		{
			if (source.StartsWith("[НДС]", StringComparison.OrdinalIgnoreCase)) return "НДС";
			else return source;
		}

		/// <summary>
		/// Orders the four bracketed operation labels as sale, purchase, sale return, purchase
		/// return, and puts each of them before any label outside that set. Two labels outside the
		/// set compare equal. For example, comparing the purchase-return label with an unknown
		/// label gives -1, so the known label comes first.
		/// </summary>
		protected class OperationTypeComparer : IComparer<string>
		{
			public int Compare(string x, string y)
			{
				if (x == y) return 0;
				else if (x == "[Продажа]") return -1;
				else if (y == "[Продажа]") return 1;
				else if (x == "[Покупка]") return -1;
				else if (y == "[Покупка]") return 1;
				else if (x == "[Возврат продажи]") return -1;
				else if (y == "[Возврат продажи]") return 1;
				else if (x == "[Возврат покупки]") return -1;
				else if (y == "[Возврат покупки]") return 1;
				else return 0;
			}
		}
	}
}
