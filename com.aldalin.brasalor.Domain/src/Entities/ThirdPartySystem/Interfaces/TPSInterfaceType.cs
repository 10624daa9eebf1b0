/*
 * Fixed set of third-party interface types, each one a constant with a code, a description and the
 * short class name of the interface it stands for. The two static instances add themselves to a
 * shared dictionary keyed by code as they are built. GetByCode, GetByTypeName, Codes and Values
 * all read that dictionary, and Codes and Values hand out fresh copies. Equality and hashing use
 * Code only. The == and != operators route through Equals, so two references compare equal when
 * their codes match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalor.Domain.Entities.ThirdPartySystem.Interfaces
{
    /// <summary>
    /// Тип внешнего интерфейса.
    /// </summary>
    public sealed class TPSInterfaceType
    {
        /// <summary>
        /// Сервис потоковой выгрузки данных.
        /// </summary>
        public static readonly TPSInterfaceType DATA_STREAMING = new TPSInterfaceType("DATA_STREAMING", "Сервис потоковой выгрузки данных", typeof(TPSDataStreamingInterface).Name);

        /// <summary>
        /// Сервис детальной информации об операции.
        /// </summary>
        public static readonly TPSInterfaceType OPERATION_DETAILS = new TPSInterfaceType("OPERATION_DETAILS", "Сервис детальной информации об операции", typeof(TPSOperationDetailsInterface).Name);

        /// <summary>
        /// Диционарий.
        /// </summary>
        private static Dictionary<string, TPSInterfaceType> map;

        /// <summary>
        /// Код внешнего интерфейса.
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// Описание внешнего интерфейса.
        /// </summary>
        public string Description { get; private set; }
      
        /// <summary>
        /// Имя класса.
        /// </summary>
        public string TypeName { get; private set; }

        /// <summary>
        /// Получить значения из словаря.
        /// </summary>
        public static List<string> Codes { get { return map.Keys.ToList(); } }

        /// <summary>
        /// Получить значения из словаря.
        /// </summary>
        public static List<TPSInterfaceType> Values { get { return map.Values.ToList(); } }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="code">Код внешнего интерфейса.</param>
        /// <param name="description">Описание внешнего интерфейса.</param>
        /// <param name="typeName">Имя класса.</param>
        private TPSInterfaceType(string code, string description, string typeName)
        {
            //// Проверка входных параметров
            if (code == null) throw new Exception("Значение поля 'Code' не может быть NULL.");
            // All three null checks run before any property is set or map is touched, so a
            // rejected call registers nothing.
            if (description == null) throw new Exception("Значение поля 'Description' не может быть NULL.");
            if (typeName == null) throw new Exception("Значение поля 'TypeName' не может быть NULL.");

            //// Присвоение входных параметров переменным
            Code = code;
            Description = description;
            TypeName = typeName;

            //// Заполнение словаря
            if (map == null) map = new Dictionary<string, TPSInterfaceType>();
            // map is declared after the two instances, so an initializer on it would run after
            // they registered and replace the filled dictionary; it is created on the first
            // constructor call instead. A repeated code throws here, before Add, so each code maps
            // to one instance.
            if (map.ContainsKey(Code)) { throw new Exception("Значение поля 'Code' должно быть уникальным."); }
            // The constructor is private and is called only by the two static fields, so map ends
            // up holding exactly DATA_STREAMING and OPERATION_DETAILS.
            map.Add(code, this);
        }

        /// <summary>
        /// Получить значения из словаря по коду.
        /// </summary>
        /// <param name="code">Код внешнего интерфейса.</param>
        /// <returns>Внешний интерфейс по коду.</returns>
        public static TPSInterfaceType GetByCode(string code)
        {
            // An unknown code gives null, while a null code makes Dictionary.ContainsKey throw
            // ArgumentNullException.
            return map.ContainsKey(code) ? map[code] : null;
        }

        /// <summary>
        /// Получить значения из словаря по имени класса.
        /// </summary>
        /// <param name="typeName">Имя класса.</param>
        /// <returns>Внешний интерфейс по имени класса.</returns>
        public static TPSInterfaceType GetByTypeName(string typeName)
        {
            // Linear scan over the copy made by Values, matching the exact, case-sensitive short
            // class name: "TPSDataStreamingInterface" returns DATA_STREAMING.
            foreach (var tpsInterfaceType in Values)
            {
                if (tpsInterfaceType.TypeName == typeName) { return tpsInterfaceType; }
            }

            // Reached when no name matches, which includes a null argument, since every stored
            // TypeName is non-null.
            return null;
        }

        /// <summary>
        /// Процесс сравнения двух типов внешнего интерфейса.
        /// </summary>
        /// <param name="obj">Объект для сравнения.</param>
        /// <returns>True - объекты совпадают,False - объекты не совпадают.</returns>
        public override bool Equals(object obj)
        {
            //// Сравнение типов
            return this.Equals(obj as TPSInterfaceType);
        }

        /// <summary>
        /// Процесс сравнения двух типов внешнего интерфейса.
        /// </summary>
        /// <param name="other">Объект для сравнения.</param>
        /// <returns>True - объекты совпадают,False - объекты не совпадают.</returns>
        public bool Equals(TPSInterfaceType other)
        {
            //// Проверка входных параметров
            if (other == null) return false;
            if (object.ReferenceEquals(this, other)) return true;

            //// Сравнение типов
            if (other.Code == this.Code) return object.Equals(other.Code, this.Code);

            return false;
        }

        /// <summary>
        /// Получить Hach-код.
        /// </summary>
        /// <returns>Хач-код объекта.</returns>
        public override int GetHashCode()
        {
            // Hash of Code, consistent with Equals; Code is never null because the constructor
            // rejects null.
            return this.Code.GetHashCode();
        }

        public static bool operator ==(TPSInterfaceType x, TPSInterfaceType y)
        {
            // The cast to object makes this a reference null check instead of a recursive call
            // into this operator.
            if ((object)x == null)
            {
                return (object)y == null;
            }
           // x is non-null here, and Equals(TPSInterfaceType) returns false for a null y.
           return x.Equals(y);
        }

        public static bool operator !=(TPSInterfaceType x, TPSInterfaceType y)
        {
            return !(x == y);
        }
    }
}
