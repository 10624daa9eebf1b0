/*
 * Z-report for one work session on one registration card, built on PeriodReport. Beside the
 * bonus-point totals it keeps the report data as XML bytes, a checksum and the document language.
 * It also owns a list of Accumulation rows, each pointing back to it through Accumulation.ZReport.
 */
using System.Collections.Generic;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport.Accumulations;
using com.aldalin.brasalor.Domain.Entities.Reports;
using com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport {
	/// <summary>
	/// Z-отчет
	/// </summary>
	public class ZReport : PeriodReport {

		public virtual AbstractRegistrationCard KKMRegistrationCard { get; set; }

		/// <summary>
		/// Resolves to the DRAFTS.Entities WorkSession, because this namespace is nested inside
		/// that one.
		/// </summary>
		public virtual WorkSession WorkSession { get; set; }

		/// <summary>
		/// Total Бонусных баллов
		/// </summary>
		public virtual decimal TotalEnc { get; set; }

		/// <summary>
		/// Внесения За смену Бонусных баллов
		/// </summary>
		public virtual decimal RevenueEnc { get; set; }

		/// <summary>
		/// Накопленный с момента последней ФП Бонусных баллов
		/// </summary>
		public virtual decimal AccumulatedTotalEnc { get; set; }

		/// <summary>
		/// Остаток Бонусных баллов
		/// </summary>
		public virtual decimal BalanceEnc { get; set; }

		public virtual byte[] ReportDataXml { get; set; }

		public virtual long CheckSum { get; set; }

		#region Associations

		/// <summary>
		/// Not created in this class, so it is null until assigned; rows of any Accumulation
		/// subtype can share the list.
		/// </summary>
		public virtual IList<Accumulation> Accumulations { get; set; }
		#endregion

		public virtual string DocumentLanguage { get; set; }
	}
}
