/*
 * Turns pipe-separated text table lines into measure units. It drops the first three lines as
 * header and the last line as footer. It then splits each remaining line on '|', trims the pieces
 * and reads columns 1 to 3 as code, name and Kazakh name. Blank values become null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF.MeasureUnits {
	public abstract class AbstractTableBasedISESFMeasureUnitParser {
		protected const int HEADER_ROWS_COUNT = 3;
		protected const int FOOTER_ROWS_COUNT = 1;
		protected IEnumerable<ISESFMeasureUnit> PARSE_TABLE(string[] contents) {
			return DATA_ROWS(contents).Select(PARSE_ROW);
		}
		protected IEnumerable<string> DATA_ROWS(string[] contents) {
			// With fewer than four lines rowsCount is negative, and Take then yields nothing.
			int rowsCount = contents.Length - HEADER_ROWS_COUNT - FOOTER_ROWS_COUNT;
			return contents.Skip(HEADER_ROWS_COUNT).Take(rowsCount);
		}
		private ISESFMeasureUnit PARSE_ROW(string entryDescription) {
			const int CODE_INDEX = 1;
			const int NAME_INDEX = 2;
			const int KAZAKH_NAME_INDEX = 3;
			string[] columns = SPLIT_ON_COLUMNS(entryDescription);
			return new ISESFMeasureUnit {
				Code = NORMALIZE_STRING(columns[CODE_INDEX]),
				Name = NORMALIZE_STRING(columns[NAME_INDEX]),
				KazakhName = NORMALIZE_STRING(columns[KAZAKH_NAME_INDEX])
			};
		}
		private static String[] SPLIT_ON_COLUMNS(string entryDescription) {
			string entryData = entryDescription.Trim();
			// For "| 5 | X | Y | Z |" the empty outer pieces are dropped, leaving 5, X, Y and Z,
			// so column 1 is X. An empty cell such as "||" also vanishes and shifts the later
			// columns left.
			string[] columns = entryData.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			string[] trimmedColumns = new string[columns.Length];
			for (int i = 0; i < columns.Length; i++) {
				trimmedColumns[i] = columns[i].Trim();
			}
			return trimmedColumns;
		}
		private static string NORMALIZE_STRING(string source) {
			return (!string.IsNullOrEmpty(source)) ? source : null;
		}
	}
}
