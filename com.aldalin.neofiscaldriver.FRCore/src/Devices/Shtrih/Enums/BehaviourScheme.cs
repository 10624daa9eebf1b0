/*
 * Defines a closed set of driver behaviour schemes as singleton instances, one per code in
 * Schemes. Each instance registers itself in a static dictionary from its constructor, so Values
 * and GetByCode can find it. IsDefault and Is compare identity, which works because the private
 * constructor allows no other instances. Schemes and Model repeat the codes as constants, because
 * attribute arguments accept constants but not static readonly instances.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Схема поведения драйвера (под конкретную кассовую программу)
    /// </summary>
    public sealed class BehaviourScheme
    {
        /// <summary>
        /// Must be declared above the instance fields: static initializers run in textual order,
        /// and if it came after them, Map would still be null when the constructors call Add.
        /// </summary>
        private static readonly Dictionary<string, BehaviourScheme> Map = new Dictionary<string, BehaviourScheme>();

        public static readonly BehaviourScheme DEFAULT = new BehaviourScheme(Schemes.DEFAULT);

        public static readonly BehaviourScheme ADK = new BehaviourScheme(Schemes.ADK);

        public static readonly BehaviourScheme AURIKA = new BehaviourScheme(Schemes.AURIKA);

        public static readonly BehaviourScheme BELNETOR = new BehaviourScheme(Schemes.BELNETOR);

        public static readonly BehaviourScheme FRONTOL_v4 = new BehaviourScheme(Schemes.FRONTOL_v4);

        public static readonly BehaviourScheme HELIOS = new BehaviourScheme(Schemes.HELIOS);

        public static readonly BehaviourScheme MARASH = new BehaviourScheme(Schemes.MARASH);

        public static readonly BehaviourScheme MPOS2 = new BehaviourScheme(Schemes.MPOS2);

        public static readonly BehaviourScheme PRIVOTO = new BehaviourScheme(Schemes.PRIVOTO);

        public static readonly BehaviourScheme QUANERIA = new BehaviourScheme(Schemes.QUANERIA);

        /// <summary>
        ///     Код схемы
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        ///     Схема по умолчанию
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return this == DEFAULT;
            }
        }

        /// <summary>
        ///    Перечислимая коллекция
        /// </summary>
        public static IEnumerable<BehaviourScheme> Values
        {
            get
            {
                return Map.Values;
            }
        }

        private BehaviourScheme(string code)
        {
            Code = code;

            // A duplicate code makes Add throw during type initialization, which leaves the whole
            // type unusable.
            Map.Add(code, this);
        }

        /// <summary>
        ///     Совпадает ли схема с указанной
        /// </summary>
        public bool Is(BehaviourScheme scheme)
        {
            return this == scheme;
        }

        /// <summary>
        ///     Возвращает схему по коду или null
        /// </summary>
        public static BehaviourScheme GetByCode(string code)
        {
            // Matching is case-sensitive, so "frontol_v4" returns null. A null code also returns
            // null instead of reaching the dictionary, which would throw.
            return code != null && Map.ContainsKey(code) ? Map[code] : null;
        }
    }

    /// <summary>
    ///     Коды схем поведения (для атрибутов)
    /// </summary>
    public static class Schemes
    {
        public const string DEFAULT = "DEFAULT";
        public const string ADK = "ADK";
        public const string AURIKA = "AURIKA";
        public const string BELNETOR = "BELNETOR";
        public const string FRONTOL_v4 = "FRONTOL_v4";
        public const string HELIOS = "HELIOS";
        public const string MARASH = "MARASH";
        public const string MPOS2 = "MPOS2";
        public const string PRIVOTO = "PRIVOTO";
        public const string QUANERIA = "QUANERIA";
    }

    /// <summary>
    ///     Модель поведения по умолчанию (для атрибутов)
    /// </summary>
    public static class Model
    {
        public const string DEFAULT = Schemes.DEFAULT;
    }
}
