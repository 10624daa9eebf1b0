/*
 * Defines the fixed set of user roles, each with a code, a display name and the name of the entity
 * context type it belongs to, registered in a shared map when constructed. Two roles are declared
 * per area context, and EntityContextName holds the simple type name, for example
 * "ClientAreaContext". Lookup, equality, hashing and ToString all go by code, and
 * UserRolesTypeConverter uses GetByCode to turn code lists into roles.
 */
using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalor.Domain.Entities.Users
{
    public sealed class UserRole
    {
        /// <summary>
        /// These initializers run in textual order during type initialization, each constructor
        /// call adding its role to Map.
        /// </summary>
        public static readonly UserRole AdminAreaAdmin = new UserRole("ADMIN_ADMIN_AREA", "Администратор РМАС", typeof(AdminAreaContext).Name);
        public static readonly UserRole AdminAreaOperator = new UserRole("OPERATOR_ADMIN_AREA", "Оператор РМАС", typeof(AdminAreaContext).Name);

        public static readonly UserRole ClientAreaAdmin = new UserRole("ADMIN_CLIENT_AREA", "Администратор РМКС", typeof(ClientAreaContext).Name);
        public static readonly UserRole ClientAreaOperator = new UserRole("OPERATOR_CLIENT_AREA", "Оператор РМКС", typeof(ClientAreaContext).Name);

        public static readonly UserRole TaxationAreaAdmin = new UserRole("ADMIN_TAXATION_AREA", "Администратор РМНИ", typeof(TaxationAreaContext).Name);
        public static readonly UserRole TaxInspector = new UserRole("TAX_INSPECTOR", "Налоговый инспектор", typeof(TaxationAreaContext).Name);

        public static readonly UserRole HelpDeskAreaAdmin = new UserRole("ADMIN_HELP_DESK_AREA", "Администратор РМТС", typeof(HelpDeskAreaContext).Name);
        public static readonly UserRole TechnicalSpecialist = new UserRole("TECHNICAL_SPECIALIST", "Специалист технической поддержки", typeof(HelpDeskAreaContext).Name);

        public string Code { get; private set; }
        public string Name { get; private set; }
        public string EntityContextName { get; private set; }

        /// <summary>
        /// Has no initializer, so it stays null until the first constructor call creates it while
        /// the static roles above are being built.
        /// </summary>
        private static Dictionary<string, UserRole> Map { get; set; }
        public static List<string> Codes { get { return Map.Keys.ToList(); } }
        public static List<UserRole> Values{ get { return Map.Values.ToList(); } }

        private UserRole(String code, String name, String entityContextName)
        {
            if (code == null)
            {
                throw new Exception("Значение поля 'Code' не может быть NULL.");
            }
            if (name == null)
            {
                throw new Exception("Значение поля 'Name' не может быть NULL.");
            }
            if (entityContextName == null)
            {
                throw new Exception("Значение поля 'EntityContextName' не может быть NULL.");
            }

            // The map key is the trimmed code, while GetByCode matches its argument exactly as
            // passed.
            Code = code.Trim();
            Name = name.Trim();
            EntityContextName = entityContextName.Trim();

            if (Map == null)
            {
                Map = new Dictionary<string, UserRole>();
            }

            // A repeated code throws while the type initializes, so the whole class becomes
            // unusable with a TypeInitializationException.
            if (Map.ContainsKey(Code))
            {
                throw new Exception("Значение поля 'Code' должно быть уникальным.");
            }

            Map.Add(Code, this);
        }

        /// <summary>
        /// Returns the registered role for an exact, case-sensitive code match and null for an
        /// unknown code.
        /// </summary>
        public static UserRole GetByCode(string code)
        {
            return Map.ContainsKey(code) ? Map[code] : null;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UserRole);
        }

        public bool Equals(UserRole other)
        {
            if (ReferenceEquals(other, null))
                return false;
            else if (ReferenceEquals(this, other))
                return true;

            if (other.Code == Code)
                return object.Equals(other.Code, Code);
            else
                return false;
        }

        /// <summary>
        /// Returning the code lets a role be written out as the same string that GetByCode accepts.
        /// </summary>
        public override string ToString()
        {
            return Code;
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }

        /// <summary>
        /// Two nulls compare equal and a null against a role compares unequal; otherwise the
        /// comparison goes by code through Equals.
        /// </summary>
        public static bool operator ==(UserRole x, UserRole y)
        {
            if (ReferenceEquals(x, null))
            {
                return ReferenceEquals(y, null);
            }

            return x.Equals(y);
        }

        public static bool operator !=(UserRole x, UserRole y)
        {
            return !(x == y);
        }
    }
}
