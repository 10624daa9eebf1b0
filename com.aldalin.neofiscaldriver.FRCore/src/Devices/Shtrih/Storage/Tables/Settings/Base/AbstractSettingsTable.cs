/*
 * Serves as the base for table 1 of device storage, whose settings all live in row 1 and are
 * looked up by string code. Typed properties read the raw byte of a field through the protected
 * indexer and turn it into a number, a flag, a cut mode or a language. A flag counts as set only
 * when its byte equals exactly 1. On read, the indexer hard-wires three codes to 1, while writes
 * to any code go to the stored field.
 */
using com.aldalin.brasalor.Commons.Localization.LocalizationContexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Settings.Base;
using com.aldalin.brasalor.Commons.Localization;
using Languages = com.aldalin.brasalor.Commons.Localization.Languages;
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base
{
    /// <summary>
    /// Таблица "Тип и режим кассы"
    /// </summary>
    public abstract class AbstractSettingsTable : AbstractTable<AbstractSetting>
    {
        /// <summary>
        /// Номер таблицы
        /// </summary>
        public override byte Number
        {
            get { return 1; }
        }

        /// <summary>
        /// Тип и режим кассы
        /// </summary>
        protected AbstractSettingsTable()
            : base("Тип и режим кассы")
        {
        }

        /// <summary>
        /// Возвращает поле по коду
        /// </summary>
        /// <param name="code">Код поля</param>
        /// <returns>Поле таблицы</returns>
        public AbstractTableField GetField(string code)
        {
            // Always reads row 1, so derived tables must provide that row with a field for every
            // code the properties use.
            return Rows[1][code];
        }

        public byte KKMNumber
        {
            get
            {
                return this["KKMNumber"];
            }
        }

        public bool WithdrawalOnWorkSessionClose
        {
            get
            {
                // Like every flag property below, this compares with 1, so a stored 2 reads as
                // false.
                return this["WithdrawalOnWorkSessionClose"] == 1;
            }
        }

        public bool AdvertasingEnabled
        {
            get
            {
                return this["AdvertasingEnabled"] == 1;
            }
        }

        public bool OpenMoneyBoxOnCashPayment
        {
            get
            {
                return this["OpenMoneyBoxOnCashPayment"] == 1;
            }
        }

        public DocumentCutMode DocumentCutMode
        {
            get
            {
                // The byte stored under CutOnEnd is cast to the enum without a check, so a value
                // with no matching member still yields a DocumentCutMode.
                return (DocumentCutMode)this["CutOnEnd"];
            }
        }

        public bool MoneyBoxOpenState
        {
            get
            {
                return this["MoneyBoxOpenState"] == 1;
            }
        }

        public bool MoneyBoxTTLState
        {
            get
            {
                return this["MoneyBoxTTLState"] == 1;
            }
        }

        public byte MoneyBoxOpenImpulsePeriod
        {
            get
            {
                // The impulse period, pause and count come back as raw bytes, with no unit
                // conversion.
                return this["MoneyBoxOpenImpulsePeriod"];
            }
        }

        public byte MoneyBoxOpenImpulsePausePeriod
        {
            get
            {
                return this["MoneyBoxOpenImpulsePausePeriod"];
            }
        }

        public byte MoneyBoxTurnOnImpulseCount
        {
            get
            {
                return this["MoneyBoxTurnOnImpulseCount"];
            }
        }

        public bool TaxOnTicket
        {
            get
            {
                return this["TaxOnTicket"] == 1;
            }
        }

        public bool HeaderAtTheEnd
        {
            get
            {
                // Reads the PrintHeader code, whose name differs from the property's.
                return this["PrintHeader"] == 1;
            }
        }

        public bool PrintSingleQuantity
        {
            get
            {
                return this["PrintSingleQuantity"] == 1;
            }
        }
        public bool SaveStringInBuffer
        {
            get
            {
                return this["SaveStringInBuffer"] == 1;
            }
        }

        public bool PrintOnClose
        {
            get
            {
                return this["PrintOnClose"] == 1;
            }
        }

        public bool FeedBeforeCut
        {
            get
            {
                return this["FeedBeforeCut"] == 1;
            }
        }

        public bool CutPaperWhenTicketIsOpen
        {
            get
            {
                return this["CutPaperWhenTicketIsOpen"] == 1;
            }
        }

        public bool BlockZeroTicket
        {
            get
            {
                return this["BlockZeroTicket"] == 1;
            }
        }

        public bool SaveGraphicInBuffer
        {
            get
            {
                return this["SaveGraphicInBuffer"] == 1;
            }
        }

        public bool ShortZXReport
        {
            get
            {
                return this["ShortZXReport"] == 1;
            }
        }

        public bool ClicheEnabled
        {
            get
            {
                return this["ClicheEnabled"] == 1;
            }
        }

        public string DocumentLanguage
        {
            get
            {
                // 0 and any unlisted value fall back to the application's current language; 1 to 3
                // select Russian, Kazakh and mixed text.
                switch (this["DocumentLanguage"])
                {
                    case 0: return ApplicationLocalizationContext.CurrentLanguage;
                    case 1: return Languages.Russian;
                    case 2: return Languages.Kazakh;
                    case 3: return Languages.Mixed;
                    default: return ApplicationLocalizationContext.CurrentLanguage;
                }
            }
        }

        public bool DocumentFormatDateTimeOffsetEnabled
        {
            get
            {
                // The code contains a dot, so the derived row must register its field under
                // exactly "DocumentFormat.DateTimeOffset".
                return this["DocumentFormat.DateTimeOffset"] == 1;
            }
        }

        protected byte this[string code]
        {
            get
            {
                // SaveStringInBuffer, SaveGraphicInBuffer and PrintOnClose always read as 1
                // without touching storage, so their properties are always true whatever the
                // device row holds.
                if(code == "SaveStringInBuffer")
                {
                    return 1;
                }
                else if (code == "SaveGraphicInBuffer")
                {
                    return 1;
                }
                else if (code == "PrintOnClose")
                {
                    return 1;
                }
                else return ((ByteTableField)GetField(code)).Value;
            }
            // Writes go to the stored field even for the three hard-wired codes, so a value
            // written there is kept but still reads back as 1. Every field reached here must be a
            // ByteTableField, or the cast throws InvalidCastException.
            set { ((ByteTableField)GetField(code)).Value = value; }
        }
    }
}
