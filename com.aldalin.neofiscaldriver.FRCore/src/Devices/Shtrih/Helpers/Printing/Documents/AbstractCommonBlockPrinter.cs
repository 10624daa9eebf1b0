/*
 * Builds the shared blocks of a printed fiscal document on top of the line-printing helpers:
 * advertising and cliche lines from the bill-texts table, a header with taxpayer and device data,
 * separator lines and date formatting. A subclass prints the header by calling PRINT_HEADER with a
 * callback. PREPARE_HEADER_DESCRIPTION first fills the common fields from fiscal memory info and
 * the current user, then the callback sets the document-specific fields, and then the header
 * prints the cliche, the device info and the requisites in that order. Settings and bill texts are
 * read through the TablesManager taken from the device context in the constructor. The properties
 * add a DocumentFormat, which starts as DEFAULT and decides whether printed dates carry their
 * offset.
 */
using System;
using System.Linq;

using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Format;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents {

	public abstract class AbstractCommonBlockPrinter : AbstractDocumentContentPrinter {

		protected const string INDENT = " ";

		/// <summary>
		/// Bill-text rows are split by position after sorting by Number: the first
		/// ADVERTASINGS_DATA rows are advertising and the next CLICHE_DATA rows are the cliche, so
		/// rows after the ninth are used by neither.
		/// </summary>
		protected const int ADVERTASINGS_DATA = 3;
		protected const int CLICHE_DATA = 6;

		/// <summary>
		/// Both patterns go through FORMAT with invariant culture; the four-digit one turns 42 into
		/// "#0042" and prints 12345 in full as "#12345", because the 0000 pattern only pads and
		/// never truncates.
		/// </summary>
		protected const string FOUR_DIGIT_DOCUMENT_NUMBER_FORMAT = "#{0:0000}";
		protected const string COMMON_DOCUMENT_NUMBER_FORMAT = "#{0}";

		protected TablesManager TablesManager { get; }

		protected AbstractSettingsTable SettingsTable {
			get { return TablesManager.SettingsTable; }
		}

		protected BillTextsTable BillTextsTable {
			get { return TablesManager.BillTextsTable; }
		}


		protected AbstractCommonBlockPrinter(DeviceContext deviceContext) : base(deviceContext) {
			TablesManager = DeviceContext.TablesManager;
		}

		/// <summary>
		/// Hides the base property with a narrower type. The cast holds because CreateProperties is
		/// overridden to build ACBPProperties, and the cached object comes from that factory. A
		/// subclass whose CreateProperties returned a type not derived from ACBPProperties would
		/// make this cast throw.
		/// </summary>
		public new ACBPProperties Properties {
			get { return (ACBPProperties) base.Properties; }
		}

		/// <summary>
		/// Part of the virtual initializer chain behind the properties cache. The base fills the
		/// language and fallback fields, and this level adds the format default, which callers may
		/// change afterwards through the setter.
		/// </summary>
		protected override ADCPProperties InitializeProperties() {
			var properties = (ACBPProperties) base.InitializeProperties();

			properties.DocumentFormat = DocumentFormat.DEFAULT;

			return properties;
		}

		protected override ADCPProperties CreateProperties() {
			return new ACBPProperties();
		}

		public class ACBPProperties : ADCPProperties {

			public DocumentFormat DocumentFormat { get; set; }

		}


		/// <summary>
		/// Fills a whole line with one character. Without a width it uses the NORMAL_TEXT line
		/// length reported by the printer, so on a 32-character line '*' gives 32 asterisks.
		/// </summary>
		protected void PRINT_SEPARATOR_BLOCK(char placeholder, int? blockWidth = null) {
			PRINT(NORMAL_TEXT, new string(placeholder, blockWidth ?? FONT_LINE_LENGTH(NORMAL_TEXT)));
		}

		/// <summary>
		/// Sorting by Number makes array positions follow row numbers whatever order the table
		/// enumerates in.
		/// </summary>
		protected string[] BILL_TEXTS() {
			return BillTextsTable
				.OrderBy(x => x.Number)
				.Select(x => x.Value)
				.ToArray();
		}

		// возвращает массив ТК 18.1 ... 18.3
		protected string[] ADVERTASINGS() {
			// Blank entries are dropped only after the positional slice is taken, so filtering
			// never moves a row from advertising into the cliche or back.
			return BILL_TEXTS()
				.Take(ADVERTASINGS_DATA)
				.NotEmpty()
				.ToArray();
		}

		// возвращает массив ТК 18.4 ... 18.9
		protected string[] CLICHE() {
			// Skip then Take by position: with twelve rows, the cliche is rows four to nine of the
			// sorted list.
			return BILL_TEXTS()
				.Skip(ADVERTASINGS_DATA)
				.Take(CLICHE_DATA)
				.NotEmpty()
				.ToArray();
		}


		// вывести рекламу, если рег.параметр Advertasing = true
		protected void PRINT_ADVERTASINGS() {
			// Each advertising entry becomes its own left-aligned NORMAL_TEXT line; when the
			// setting is off, nothing is printed.
			if (SettingsTable.AdvertasingEnabled) {
				PRINT(NORMAL_TEXT, ADVERTASINGS(), ALIGNED_LEFT);
			}
		}

		// вывести клише, если оно включено в настройках
		protected void PRINT_CLICHE() {
			if (SettingsTable.ClicheEnabled) {
				PRINT(NORMAL_TEXT, CLICHE(), ALIGNED_LEFT);
			}
		}


		protected bool HEADER_AT_THE_END {
			get { return SettingsTable.HeaderAtTheEnd; }
		}


		/// <summary>
		/// Carries the header data from preparation through the caller's callback into printing.
		/// Preparation leaves DocumentDateTime, DocumentTitle and DocumentNumber unset for callers
		/// to fill.
		/// </summary>
		protected class HeaderDescription {

			public string TaxPayerBIN { get; set; }

			public string TaxPayerName { get; set; }

			public string RNM { get; set; }

			public string SerialNumber { get; set; }

			public string Address { get; set; }

			public DateTimeOffset? DocumentDateTime { get; set; }

			public string DocumentAuthorDescription { get; set; }

			public string DocumentTitle { get; set; }

			public string DocumentNumber { get; set; }

		}

		// подготовить общую информацию о документе
		protected virtual HeaderDescription PREPARE_HEADER_DESCRIPTION() {
			var infoPart = DeviceContext.FiscalMemory.Info;
			// Requisites are read with a null-conditional, so with no current user the author
			// stays null, and PRINT_DOCUMENT_REQUISITES treats null as empty.
			var currentUser = DeviceContext.GetCurrentUser();

			// Created through a virtual factory, so a subclass can return a derived description
			// and still reuse this filling logic.
			var description = CREATE_HEADER_DESCRIPTION();

			description.TaxPayerBIN = infoPart.BIN;
			description.TaxPayerName = infoPart.TaxPayer;
			description.RNM = infoPart.RNM;
			description.SerialNumber = infoPart.SerialNumber;

			description.Address = infoPart.PrintAddress(DeviceContext.PrintAddressType);
			description.DocumentAuthorDescription = currentUser?.Requisites;

			return description;
		}

		protected virtual HeaderDescription CREATE_HEADER_DESCRIPTION() {
			return new HeaderDescription();
		}

		/// <summary>
		/// The callback runs after the common fields are filled, so it can overwrite any of them
		/// and not only the document-specific ones.
		/// </summary>
		protected void PRINT_HEADER(Action<HeaderDescription> additionalPrepareAction) {
			var description = PREPARE_HEADER_DESCRIPTION();

			additionalPrepareAction(description);

			PRINT_HEADER(description);
		}

		// вывести общую информацию о документе в заголовке
		protected virtual void PRINT_HEADER(HeaderDescription headerDescription) {
			// This order fixes the printed layout: cliche, then taxpayer and device lines, then
			// the date/author row and the title/number row.
			PRINT_CLICHE();

			PRINT_KKM_INFO(headerDescription);
			PRINT_DOCUMENT_REQUISITES(headerDescription);
		}

		// вывести информацию о ККМ
		protected void PRINT_KKM_INFO(HeaderDescription headerDescription) {
			// Name and address are wrapped to the font width and each piece is centred; the
			// address block is left out when it is empty.
			PRINT_WRAPED(NORMAL_TEXT, headerDescription.TaxPayerName, ALIGNED_CENTER);

			if (headerDescription.Address.IsNotEmpty()) {
				PRINT_WRAPED(NORMAL_TEXT, headerDescription.Address, ALIGNED_CENTER);
			}

			// Each identifier row puts the localized label at the left edge and the value at the
			// right edge of one line.
			PRINT(NORMAL_TEXT, x => x
				.LEFT(LOCALIZE("ИИН(БИН)"))
				.RIGHT(headerDescription.TaxPayerBIN));

			PRINT(NORMAL_TEXT, x => x
				.LEFT(LOCALIZE("ЗНМ"))
				.RIGHT(headerDescription.SerialNumber));

			PRINT(NORMAL_TEXT, x => x
				.LEFT(LOCALIZE("РНМ"))
				.RIGHT(headerDescription.RNM));
		}

		// вывести основную информацию о документе в заголовке
		protected virtual void PRINT_DOCUMENT_REQUISITES(HeaderDescription headerDescription) {
			// A row prints when either side has content, and the missing side becomes EMPTY. A
			// header with only a date prints the date at the left and a blank at the right. The
			// title/number row follows the same rule.
			if (headerDescription.DocumentDateTime.HasValue || headerDescription.DocumentAuthorDescription.IsNotEmpty()) {
				PRINT(NORMAL_TEXT, x => x
					.LEFT(FORMAT(headerDescription.DocumentDateTime) ?? EMPTY)
					.RIGHT(headerDescription.DocumentAuthorDescription ?? EMPTY));
			}

			if (headerDescription.DocumentTitle.IsNotEmpty() || headerDescription.DocumentNumber.IsNotEmpty()) {
				PRINT(NORMAL_TEXT, x => x
					.LEFT(headerDescription.DocumentTitle ?? EMPTY)
					.RIGHT(headerDescription.DocumentNumber ?? EMPTY));
			}
		}

		/// <summary>
		/// Read from the cached properties on each call, so changing DocumentFormat before printing
		/// changes every date printed afterwards.
		/// </summary>
		protected bool SHOULD_USE_DATETIME_OFFSET_FORMAT {
			get { return Properties.DocumentFormat.HasFlag(DocumentFormat.PRINT_DATETIME_OFFSET); }
		}

		/// <summary>
		/// Chooses the SHORT or SHORT_WITH_OFFSET pattern on each call, according to the current
		/// format flag.
		/// </summary>
		protected string FORMAT(DateTimeOffset value) {
			return value.ToString(x => (SHOULD_USE_DATETIME_OFFSET_FORMAT ? x.SHORT_WITH_OFFSET : x.SHORT));
		}

		protected string FORMAT(DateTimeOffset? value) {
			// Null in, null out, so callers can fall back with ?? EMPTY.
			return value.HasValue ? FORMAT(value.Value) : null;
		}

	}

}
