/*
 * Base of the fixed entry attributes: a code and a name set once in the constructor, with equality
 * and hashing based on the code alone.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries.EntryAttributes
{
    public abstract class EntryAttributeBase
    {
        public string Code { get; private set; }

        public string Name { get; private set; }

        protected EntryAttributeBase(string code, string name)
        {
            Code = code;
            Name = name;
        }

        // Метод.
        // Описание: Сравнивает на равенство "текущий объект" и "obj".
        // Сравнение идет по коду атрибута.
        //
        // Возвращаемые значения: Булевское значение (True|False).

        public override bool Equals(object obj)
        {
            if (obj.IsInstanceOf(typeof(EntryAttributeBase)))
            {
                return Equals((EntryAttributeBase)obj);
            }

            // Any other object is compared with the code, so Service.Equals((object)"SERVICE") is
            // true.
            return Code.Equals(obj);
        }

        /// <summary>
        /// object.Equals tolerates a null code on either side.
        /// </summary>
        public bool Equals(EntryAttributeBase other)
        {
            if (other == null) return false;
            if (System.Object.ReferenceEquals(this, other)) return true;

            // Возвращаем значение, проверяющее равенство кодов.
            return object.Equals(other.Code, Code);
        }

        public override int GetHashCode()
        {
            // A null code hashes to 0; equal codes always give equal hashes.
            return Code != null ? Code.GetHashCode() : 0;
        }
    }
}
