/*
 * Enumerates the simple registers (cash on hand, document and report counters, self-test count and
 * others) as singleton objects with a string code and a display name. Each private constructor
 * call registers the instance in a static code-keyed map during type initialization, so Values and
 * GetByCode see all fifteen entries as soon as the class is first used. Codes mirror the field
 * names.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Тип простого регистра
    /// </summary>
    public sealed class RegisterType
    {
        /// <summary>
        /// Static initializers run top to bottom, so this line has to stay above the first
        /// instance; otherwise the CASH_SUM constructor calls Add on null and type initialization
        /// fails.
        /// </summary>
        private static readonly Dictionary<string, RegisterType> Map = new Dictionary<string, RegisterType>();

        public static readonly RegisterType CASH_SUM = new RegisterType("CASH_SUM", "Накопление наличности в кассе");

        public static readonly RegisterType CONTINUOUS_DOCUMENT_NUMBER = new RegisterType("CONTINUOUS_DOCUMENT_NUMBER", "Сквозной номер документа");

        public static readonly RegisterType X_REPORT_NUMBER = new RegisterType("X_REPORT_NUMBER", "Номер X-отчета");

        public static readonly RegisterType Z_REPORT_NUMBER_BEFORE_FISCALIZATION = new RegisterType("Z_REPORT_NUMBER_BEFORE_FISCALIZATION", "Номер Z-отчета до фискализации");

        public static readonly RegisterType NON_NULLABLE_SUM_BEFORE_FISCALIZATION = new RegisterType("NON_NULLABLE_SUM_BEFORE_FISCALIZATION", "Необнуляемая сумма до фискализации");

        public static readonly RegisterType CANCELLED_DOCUMENTS_COUNT = new RegisterType("CANCELLED_DOCUMENTS_COUNT", "Количество аннулированных документов");

        public static readonly RegisterType OPERATIONAL_REGISTERS_READOUT_NUMBER = new RegisterType("OPERATIONAL_REGISTERS_READOUT_NUMBER", "Номер съема операционных регистров");

        public static readonly RegisterType SECTIONS_REPORT_NUMBER = new RegisterType("SECTIONS_REPORT_NUMBER", "Номер отчета по секциям");

        public static readonly RegisterType TAX_REPORT_NUMBER = new RegisterType("TAX_REPORT_NUMBER", "Номер отчета по налогам");

        public static readonly RegisterType SHORT_FISCAL_REPORT_NUMBER = new RegisterType("SHORT_FISCAL_REPORT_NUMBER", "Номер сокращенного фискального отчета");

        public static readonly RegisterType COMPLETE_FISCAL_REPORT_NUMBER = new RegisterType("COMPLETE_FISCAL_REPORT_NUMBER", "Номер полного фискального отчета");

        public static readonly RegisterType COMPLETE_Z_REPORT_NUMBER = new RegisterType("COMPLETE_Z_REPORT_NUMBER", "Номер полного Z-отчета");

        public static readonly RegisterType TEST_RUN_NUMBER = new RegisterType("TEST_RUN_NUMBER", "Номер тестового прогона");

        public static readonly RegisterType STARTS_OF_SELF_TEST_COUNT = new RegisterType("STARTS_OF_SELF_TEST_COUNT", "Количество запусков самотестирования");

        /// <summary>
        /// UNDEFINED is registered like the rest and is returned for the code "UNDEFINED", whereas
        /// an unknown code yields null.
        /// </summary>
        public static readonly RegisterType UNDEFINED = new RegisterType("UNDEFINED", "Не определено");
        /// <summary>
        ///     Код
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        ///     Наименование
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///    Перечислимая коллекция
        /// </summary>
        public static IEnumerable<RegisterType> Values
        {
            get
            {
                // Returns the dictionary's own value collection, not a snapshot.
                return Map.Values;
            }
        }

        private RegisterType(string code, string name)
        {
            Code = code;
            Name = name;

            // A register whose code is already in use makes Add throw ArgumentException, which
            // surfaces as a TypeInitializationException on first use of the class.
            Map.Add(code, this);
        }

        /// <summary>
        ///     Возвращает значение по коду или null
        /// </summary>
        public static RegisterType GetByCode(string code)
        {
            // ContainsKey would throw on null, so the null test short-circuits it;
            // GetByCode("TAX_REPORT_NUMBER") returns TAX_REPORT_NUMBER, while null or
            // "tax_report_number" returns null.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }
}
