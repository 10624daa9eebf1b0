/*
 * Closed set of advertising text kinds, each with a code and a display name. It follows the same
 * self-registering pattern as TicketAdRequestType: the five static instances add themselves to Map
 * by trimmed code as they initialise, and lookups, lists and equality all go through the code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.TicketAds {
	/// <summary>
	/// Тип рекламного текста
	/// </summary>
	public sealed class TicketAdType {
		public static readonly TicketAdType TICKET_AD_OFD = new TicketAdType("TICKET_AD_OFD", "Текст ОФД");
		public static readonly TicketAdType TICKET_AD_ORG = new TicketAdType("TICKET_AD_ORG", "Текст организации");
		public static readonly TicketAdType TICKET_AD_POS = new TicketAdType("TICKET_AD_POS", "Текст точки продажи");
		public static readonly TicketAdType TICKET_AD_KKM = new TicketAdType("TICKET_AD_KKM", "Текст ККМ");
		public static readonly TicketAdType TICKET_AD_INFO = new TicketAdType("TICKET_AD_INFO", "Информационное сообщение");

		/// <summary>
		/// Created by the first constructor call, so field order cannot reset it.
		/// </summary>
		private static Dictionary<string, TicketAdType> Map { get; set; }

		public string Code { get; private set; }

		public string Name { get; private set; }

		public static List<string> Codes {
			get { return Map.Keys.ToList(); }
		}

		public static List<TicketAdType> Values {
			get { return Map.Values.ToList(); }
		}

		/// <summary>
		/// A null code or name, or a repeated trimmed code, throws and fails type initialisation.
		/// </summary>
		private TicketAdType(string code, string name) {
			if (code == null) {
				throw new Exception("Значение поля 'Code' не может быть NULL.");
			}
			if (name == null) {
				throw new Exception("Значение поля 'Name' не может быть NULL.");
			}

			Code = code.Trim();
			Name = name.Trim();

			if (Map == null) {
				Map = new Dictionary<string, TicketAdType>();
			}
			if (Map.ContainsKey(Code)) {
				throw new Exception("Значение поля 'Code' должно быть уникальным.");
			}
			Map.Add(Code, this);
		}

		/// <summary>
		/// Exact, case-sensitive lookup that returns null for unknown codes; a null code throws
		/// from the dictionary.
		/// </summary>
		public static TicketAdType GetByCode(string code) {
			TicketAdType result;
			return Map.TryGetValue(code, out result) ? result : null;
		}

		public override string ToString() {
			return Code;
		}

		public override bool Equals(object obj) {
			return Equals(obj as TicketAdType);
		}

		public bool Equals(TicketAdType other) {
			if (ReferenceEquals(other, null)) {
				return false;
			}
			if (ReferenceEquals(this, other)) {
				return true;
			}
			return other.Code == Code;
		}

		public override int GetHashCode() {
			return Code.GetHashCode();
		}

		/// <summary>
		/// Two nulls are equal; otherwise the comparison defers to the code check in Equals.
		/// </summary>
		public static bool operator ==(TicketAdType x, TicketAdType y) {
			if (ReferenceEquals(x, null)) {
				return ReferenceEquals(y, null);
			}
			return x.Equals(y);
		}

		public static bool operator !=(TicketAdType x, TicketAdType y) {
			return !(x == y);
		}
	}
}
