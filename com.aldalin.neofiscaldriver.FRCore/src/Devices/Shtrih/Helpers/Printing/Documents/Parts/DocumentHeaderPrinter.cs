/*
 * Prints a header block alone, as a standalone document part. SetData stores the date, title and
 * number, and the content routine passes them into the shared header through the callback,
 * formatting the number as '#' and at least four digits, so 7 becomes "#0007". If SetData is not
 * called before Print, the default date, no title and "#0000" are printed. No cut or duplicate
 * mark is added, because the class derives from the common block printer rather than the document
 * printer.
 */
using System;

using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Parts {
	public sealed class DocumentHeaderPrinter : AbstractCommonBlockPrinter {

		private DateTimeOffset DocumentDateTime { get; set; }

		private string DocumentTitle { get; set; }

		private short DocumentNumber { get; set; }

		public DocumentHeaderPrinter(DeviceContext deviceContext) : base(deviceContext) {
		}

		/// <summary>
		/// Returns this so the call can be chained with Print.
		/// </summary>
		public DocumentHeaderPrinter SetData(DateTimeOffset documentDateTime, string documentTitle, short documentNumber) {
			DocumentDateTime = documentDateTime;
			DocumentTitle = documentTitle;
			DocumentNumber = documentNumber;
			return this;
		}

		protected override void ProcessCommonDocumentContent() {
			PRINT_HEADER(x => {
				x.DocumentDateTime = DocumentDateTime;
				x.DocumentTitle = DocumentTitle;
				x.DocumentNumber = FORMAT(ACCORDING_TO(FOUR_DIGIT_DOCUMENT_NUMBER_FORMAT), DocumentNumber);
			});
		}

	}

}
