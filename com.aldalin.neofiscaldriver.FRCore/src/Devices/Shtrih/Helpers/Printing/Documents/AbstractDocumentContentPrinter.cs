/*
 * Drives printing of one document part. Print checks that a printer driver is assigned, runs the
 * subclass content routine, and on any exception either rethrows it or prints a fallback block,
 * depending on FallbackOnError. The properties object comes from a cache fed by a virtual
 * initializer and factory. Subclasses widen its type by overriding CreateProperties and add
 * defaults by overriding InitializeProperties and calling the base. PrinterDriver shares its slot
 * with CurrentPrinter, which every line-printing helper writes to, so it must be set before Print.
 */
using System;

using com.aldalin.brasalor.Commons.DataCache;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Localization.Extensions;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents {

	// документ = часть всего документа для печати
	public abstract class AbstractDocumentContentPrinter : AbstractDocumentPrintingContext {

		protected DeviceContext DeviceContext { get; }

		public PrinterDriver PrinterDriver {
			get { return CurrentPrinter; }
			set { CurrentPrinter = value; }
		}

		protected AbstractDocumentContentPrinter(DeviceContext deviceContext) {
			DeviceContext = deviceContext;

			// InitializeProperties is virtual, so the override chain of the concrete class fills
			// the single object that Properties returns.
			PropertiesCache = new DataCache<ADCPProperties>(InitializeProperties);
		}

		private IDataCache<ADCPProperties> PropertiesCache { get; }

		public ADCPProperties Properties {
			get { return PropertiesCache.Value; }
		}

		protected virtual ADCPProperties InitializeProperties() {
			var properties = CreateProperties();

			properties.ContentLanguage = DeviceContext.DocumentLanguage;
			properties.FallbackOnError = true;
			properties.FallbackText = EMPTY;

			return properties;
		}

		protected virtual ADCPProperties CreateProperties() {
			return new ADCPProperties();
		}

		// внешний API - запуск процесса формирования документа для печати
		public void Print() {
			// The check runs outside the try, so a missing driver is not caught by the fallback
			// handling below.
			AssertExecutionContext();

			try {
				ProcessCommonDocumentContent();
			}
			catch (Exception exception) {
				// This is true by default, so errors from the content are logged and replaced by a
				// fallback block instead of reaching the caller.
				if (Properties.FallbackOnError) {
					PerformFallback(exception);
				}
				else {
					throw;
				}
			}
		}

		protected virtual void AssertExecutionContext() {
			ASSERT_PRINTER_DRIVER();
		}

		protected void ASSERT_PRINTER_DRIVER() {
			AssertionHelper
				.AssertIsNotNull(PrinterDriver)
				.Return<AssertionException>("[PrinterDriver] context is not specified", null);
		}


		// выполнить watermark действия, если возникла ошибка печати
		protected virtual void PerformFallback(Exception primaryException) {
			// Errors raised while printing the fallback are logged and swallowed, so once the
			// fallback path is taken, Print returns normally even if nothing reached the paper.
			try {
				Log.Error("При печати содержимого документа ({0}) возникла ошибка, тем не менее мы попытаемся выполнить FALLBACK и завершить операцию:" + Environment.NewLine + "{1}", GetType().Name, primaryException);
				ProcessFallbackDocumentContent(primaryException);
			}
			catch (Exception fallbackActionException) {
				Log.Error("Не удалось выполнить FALLBACK сообщение об ошибке:" + Environment.NewLine + "{0}", fallbackActionException);
			}
		}

		protected abstract void ProcessCommonDocumentContent();

		// попытаться выдать watermark
		protected virtual void ProcessFallbackDocumentContent(Exception sourceException) {
			// Prints a line filled with '*' with the text centred in it, then the wrapped
			// description if there is one.
			PRINT(NORMAL_TEXT, x => x
				.PLACEHOLDER('*')
				.CENTER(" Отказ печати "));

			var additionalErrorDescription = ProvideAdditionalErrorDescription(sourceException);
			if (additionalErrorDescription.IsNotEmpty()) {
				PRINT_WRAPED(NORMAL_TEXT, additionalErrorDescription, ALIGNED_CENTER);
			}
		}

		/// <summary>
		/// By default the exception is ignored and FallbackText is returned; that text is EMPTY
		/// unless changed, so only the marker line prints.
		/// </summary>
		protected virtual string ProvideAdditionalErrorDescription(Exception sourceException) {
			return Properties.FallbackText;
		}

		// локализовать текст на текущий язык контекста печати
		protected string LOCALIZE(string text) {
			return text.Localize(Properties.ContentLanguage);
		}

		// внутреннее хранилище состояния в процессе печати
		public class ADCPProperties {

			// язык, на котором печатается содержимое документа
			public string ContentLanguage { get; set; }

			// в случае возникновения ошибки выдать watermark
			public bool FallbackOnError { get; set; }

			// текст watermark
			public string FallbackText { get; set; }

		}

	}

}
