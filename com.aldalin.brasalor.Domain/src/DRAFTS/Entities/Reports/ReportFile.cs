/*
 * Plain container for a generated report file: currency code, report number, RNM, file name,
 * creation time and raw bytes.
 */
using System;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports {
	/// <summary>
	/// Файл отчета
	/// </summary>
	public class ReportFile {
		public string CurrencyCode { get; set; }
		public int ReportNumber { get; set; }
		public string RNM { get; set; }
		public string FileName { get; set; }
		public DateTime CreationDateTime { get; set; }
		public byte[] Data { get; set; }
	}
}
