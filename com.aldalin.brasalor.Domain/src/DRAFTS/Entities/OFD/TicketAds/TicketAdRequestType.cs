/*
 * Closed set of request types for which an advertising text was received. It is a class with fixed
 * instances, not an enum, so each value carries a code and a display name. Every instance
 * registers itself in a static map, keyed by its trimmed code, while the static fields initialise.
 * GetByCode, Codes and Values all read that map, and equality rests on the code alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.TicketAds {
	/// <summary>
	/// Тип запроса, в ответ на который получен рекламный текст
	/// </summary>
	public sealed class TicketAdRequestType {
		/// <summary>
		/// Static fields initialise in textual order, and each one runs the private constructor, so
		/// all thirteen instances are registered before Map is first read.
		/// </summary>
		public static readonly TicketAdRequestType SYSTEM = new TicketAdRequestType("SYSTEM", "Служебный пакет");
		public static readonly TicketAdRequestType OPERATION_BUY = new TicketAdRequestType("OPERATION_BUY", "Регистрация покупки");
		public static readonly TicketAdRequestType OPERATION_SELL = new TicketAdRequestType("OPERATION_SELL", "Регистрация продажи");
		public static readonly TicketAdRequestType OPERATION_BUY_RETURN = new TicketAdRequestType("OPERATION_BUY_RETURN", "Регистрация возврата покупки");
		public static readonly TicketAdRequestType OPERATION_SELL_RETURN = new TicketAdRequestType("OPERATION_SELL_RETURN", "Регистрация возврата продажи");
		public static readonly TicketAdRequestType CLOSE_SHIFT = new TicketAdRequestType("CLOSE_SHIFT", "Закрытие смены");
		public static readonly TicketAdRequestType REPORT_X = new TicketAdRequestType("REPORT_X", "Получение X-отчета");
		public static readonly TicketAdRequestType REPORT_Z = new TicketAdRequestType("REPORT_Z", "Получение Z-отчета");
		public static readonly TicketAdRequestType NOMENCLATURE = new TicketAdRequestType("NOMENCLATURE", "Получение номенклатуры");
		public static readonly TicketAdRequestType INFO = new TicketAdRequestType("INFO", "Информация о кассе");
		public static readonly TicketAdRequestType MONEY_PLACEMENT_DEPOSIT = new TicketAdRequestType("MONEY_PLACEMENT_DEPOSIT", "Внесение денежных средств");
		public static readonly TicketAdRequestType MONEY_PLACEMENT_WITHDRAWAL = new TicketAdRequestType("MONEY_PLACEMENT_WITHDRAWAL", "Выплата денежных средств");
		public static readonly TicketAdRequestType AUTH = new TicketAdRequestType("AUTH", "Авторизация в системе");

		/// <summary>
		/// Stays null until the first constructor call creates it. Because it is created there and
		/// not by an initializer, field order cannot replace it after instances have registered.
		/// </summary>
		private static Dictionary<string, TicketAdRequestType> Map { get; set; }

		public string Code { get; private set; }

		public string Name { get; private set; }

		/// <summary>
		/// Builds a new list on every call, so callers may change the list without touching Map.
		/// </summary>
		public static List<string> Codes {
			get { return Map.Keys.ToList(); }
		}

		public static List<TicketAdRequestType> Values {
			get { return Map.Values.ToList(); }
		}

		private TicketAdRequestType(string code, string name) {
			// A null code or name throws a plain Exception. Surrounding spaces are trimmed, so a
			// code given as " AUTH " would be stored as "AUTH".
			if (code == null) {
				throw new Exception("Значение поля 'Code' не может быть NULL.");
			}
			if (name == null) {
				throw new Exception("Значение поля 'Name' не может быть NULL.");
			}

			Code = code.Trim();
			Name = name.Trim();

			if (Map == null) {
				Map = new Dictionary<string, TicketAdRequestType>();
			}
			// A second instance with the same trimmed code throws, which fails the type's static
			// initialisation.
			if (Map.ContainsKey(Code)) {
				throw new Exception("Значение поля 'Code' должно быть уникальным.");
			}
			Map.Add(Code, this);
		}

		/// <summary>
		/// Exact, case-sensitive lookup on an untrimmed argument, so "auth" or " AUTH" return null,
		/// as does any unknown code. A null code makes the dictionary throw.
		/// </summary>
		public static TicketAdRequestType GetByCode(string code) {
			TicketAdRequestType result;
			return Map.TryGetValue(code, out result) ? result : null;
		}

		/// <summary>
		/// Returns Code, so formatting or logging a value shows its code rather than its name.
		/// </summary>
		public override string ToString() {
			return Code;
		}

		public override bool Equals(object obj) {
			return Equals(obj as TicketAdRequestType);
		}

		/// <summary>
		/// Compares codes. Since the constructor is private and refuses duplicate codes, equal
		/// codes only ever occur on the same instance.
		/// </summary>
		public bool Equals(TicketAdRequestType other) {
			if (ReferenceEquals(other, null)) {
				return false;
			}
			if (ReferenceEquals(this, other)) {
				return true;
			}
			return other.Code == Code;
		}

		/// <summary>
		/// Hashes the code so that hashing agrees with Equals.
		/// </summary>
		public override int GetHashCode() {
			return Code.GetHashCode();
		}

		/// <summary>
		/// Two nulls are equal, and a null never equals an instance. ReferenceEquals is used so the
		/// check does not recurse into this operator.
		/// </summary>
		public static bool operator ==(TicketAdRequestType x, TicketAdRequestType y) {
			if (ReferenceEquals(x, null)) {
				return ReferenceEquals(y, null);
			}
			return x.Equals(y);
		}

		public static bool operator !=(TicketAdRequestType x, TicketAdRequestType y) {
			return !(x == y);
		}
	}
}
