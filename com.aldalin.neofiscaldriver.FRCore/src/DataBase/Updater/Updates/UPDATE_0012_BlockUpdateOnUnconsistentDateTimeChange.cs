/*
 * Reads every non-NULL stored date-time from six columns in five tables and throws from PreApply
 * once one lies later than the current time. Values equal to default(DateTime) are skipped, and
 * nothing is written.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Common;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Updates
{
    [DbUpdateInfo(12, "Проверка возможности обновления: имеющиеся в локальном хранилище данные о дате и времени не должны противоречить текущему системному времени")]
    public class UPDATE_0012_BlockUpdateOnUnconsistentDateTimeChange : CommonDbUpdate
    {
        protected override void PreApply()
        {
            // NULLs are filtered in SQL, so the check gets only real values; ASSERT_READED_DATA is
            // handed to Each for the rows each query returns.
            this.Connection.ExecuteDataRecords<DateTime>("SELECT DateTimeValue FROM Counter WHERE DateTimeValue IS NOT NULL").Each(ASSERT_READED_DATA);

            this.Connection.ExecuteDataRecords<DateTime>("SELECT ModeChangedDateTime FROM KKMInfo WHERE ModeChangedDateTime IS NOT NULL").Each(ASSERT_READED_DATA);

            this.Connection.ExecuteDataRecords<DateTime>("SELECT DateTime FROM Operation WHERE DateTime IS NOT NULL").Each(ASSERT_READED_DATA);

            this.Connection.ExecuteDataRecords<DateTime>("SELECT CreationDateTime FROM SyncQueueItem WHERE CreationDateTime IS NOT NULL").Each(ASSERT_READED_DATA);

            // WorkSession needs two queries, one per column, so both opening and closure times are
            // checked.
            this.Connection.ExecuteDataRecords<DateTime>("SELECT OpeningDateTime FROM WorkSession WHERE OpeningDateTime IS NOT NULL").Each(ASSERT_READED_DATA);
            this.Connection.ExecuteDataRecords<DateTime>("SELECT ClosureDateTime FROM WorkSession WHERE ClosureDateTime IS NOT NULL").Each(ASSERT_READED_DATA);
        }

        private static void ASSERT_READED_DATA(DateTime value)
        {
            DateTime DateTime_Min = default(DateTime);

            // The skip is required. The comparison converts the DateTime to DateTimeOffset, and in
            // a zone east of UTC that conversion of the minimum value throws, because its UTC time
            // would fall before DateTimeOffset.MinValue.
            if (value == DateTime_Min)
            {
                // skip
            }
            else if (value > DateTimeOffset.Now)
            {
                // The conversion applies the local offset unless the value's Kind is Utc, and the
                // comparison is made on UTC instants. At +06:00, a stored 12:00 checked at 11:00
                // local time is later and blocks; an equal value passes.
                BLOCK_UPDATE();
            }
        }

        private static void BLOCK_UPDATE()
        {
            throw new Exception("Не возможно произвести обновление версии приложения: сохраненные данные о дате и времени противоречат показаниям системного времени в контексте текущего установленого часового пояса (скорее всего эти данные были сформированы в другом часовом поясе)");
        }
    }
}
