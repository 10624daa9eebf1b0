/*
 * Turns a document part into a complete document: an optional duplicate mark, the body printed by
 * the subclass, the mark again, and then a paper cut chosen by the settings table. Defaults switch
 * PerformDocumentEndCut on and MarkAsDuplicate off. The fallback path prints the base failure
 * block and then applies the same cut rule, so a failed document is still cut off.
 */
using System;

using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents {

	public abstract class AbstractDocumentPrinter : AbstractCommonBlockPrinter {

		protected AbstractDocumentPrinter(DeviceContext deviceContext) : base(deviceContext) {
		}

		public new ADPProperties Properties {
			get { return (ADPProperties) base.Properties; }
		}

		protected override ADCPProperties InitializeProperties() {
			var properties = (ADPProperties) base.InitializeProperties();

			properties.PerformDocumentEndCut = true;
			properties.MarkAsDuplicate = false;

			return properties;
		}

		protected override ADCPProperties CreateProperties() {
			return new ADPProperties();
		}

		// алгоритм печати документа
		protected override void ProcessCommonDocumentContent() {
			// The mark is printed before and after the body so that both ends of a duplicate show
			// it.
			if (Properties.MarkAsDuplicate) {
				PRINT_DUPLICATE_MARK();
			}

			ProcessCommonDocumentBody();

			if (Properties.MarkAsDuplicate) {
				PRINT_DUPLICATE_MARK();
			}

			// Reached only when the body finishes without throwing; after a failure, the fallback
			// path performs the cut instead.
			FinalizeCommonDocument();
		}

		protected abstract void ProcessCommonDocumentBody();

		protected override void ProcessFallbackDocumentContent(Exception sourceException) {
			base.ProcessFallbackDocumentContent(sourceException);

			FinalizeFallbackDocument();
		}

		private void FinalizeCommonDocument() {
			if (Properties.PerformDocumentEndCut) {
				PERFORM_DOCUMENT_CUT();
			}
		}

		private void FinalizeFallbackDocument() {
			if (Properties.PerformDocumentEndCut) {
				PERFORM_DOCUMENT_CUT();
			}
		}

		// вывод метки дубликата
		protected void PRINT_DUPLICATE_MARK() {
			PRINT_SEPARATOR_BLOCK('*');
			PRINT(NORMAL_TEXT, x => x.CENTER(LOCALIZE("[ДУБЛИКАТ]")));
			PRINT_SEPARATOR_BLOCK('*');
		}


		// вывод команды отрезки в конце печати документа
		protected void PERFORM_DOCUMENT_CUT() {
			// Disabled means no cut even when PerformDocumentEndCut is true. Any other value
			// throws NotSupportedException. Inside Print that exception sends control to the
			// fallback, where the same throw is logged and swallowed.
			var mode = SettingsTable.DocumentCutMode;

			Log.Debug("Вызвана отрезка при закрытии чека. Настройка DocumentCutMode имеет значение: {0}", mode);

			switch (mode) {
				case DocumentCutMode.Disabled:
					break;

				case DocumentCutMode.Full:
					PERFORM_SAFE_KNIFE_CUT(PrinterCutMode.FullCut);
					break;

				case DocumentCutMode.Partial:
					PERFORM_SAFE_KNIFE_CUT(PrinterCutMode.PartialCut);
					break;

				default:
					throw new NotSupportedException();
			}
		}

		protected void PERFORM_SAFE_KNIFE_CUT(PrinterCutMode cutMode) {
			PrinterDriver.PerformSafeKnifeCut(cutMode);
		}

		public class ADPProperties : ACBPProperties {

			public bool PerformDocumentEndCut { get; set; }

			public bool MarkAsDuplicate { get; set; }

		}

	}

}
