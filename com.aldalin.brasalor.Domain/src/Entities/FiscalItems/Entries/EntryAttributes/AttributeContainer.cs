/*
 * Holds an ordered list of entry attributes and converts it to and from a code string.
 * SetAttributes swaps in a new list and then reuses AddAttributes, so both paths share the same
 * null filtering. ParseStringRepresentation resolves codes through EntryAttributes.GetByCode and
 * then calls SetAttributes.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries.EntryAttributes
{
    public class AttributeContainer
    {
        public List<EntryAttributeBase> AttributeCollection { get; private set; }

        public AttributeContainer()
        {
            AttributeCollection = new List<EntryAttributeBase>();
        }

        /// <summary>
        /// Перезаписать атрибуты записи.
        /// </summary>
        /// <param name="attributes"></param>
        public void SetAttributes(params EntryAttributeBase[] attributes)
        {
            // A new list rather than Clear, so lists handed out earlier keep their old contents.
            AttributeCollection = new List<EntryAttributeBase>();
            AddAttributes(attributes);
        }

        /// <summary>
        /// Добавить к аттрибутам записи.
        /// </summary>
        /// <param name="attributes"></param>
        public void AddAttributes(params EntryAttributeBase[] attributes)
        {
            foreach (EntryAttributeBase attribute in attributes)
            {
                // Nulls are dropped here, including codes that resolved to null during parsing.
                if (attribute != null)
                    AttributeCollection.Add(attribute);
            }
        }

        /// <summary>
        /// Проверить, содержит ли запись комбинацию атрибутов.
        /// </summary>
        /// <param name="attributes">Коллекция атрибутов.</param>
        /// <returns>Возвращает True, если все атрибуты из коллекции 'attributes' содержатся в атрибутах Entry (иначе - возвращает False).</returns>
        public bool HasAttributes(params EntryAttributeBase[] attributes)
        {
            // Every requested attribute needs a code match somewhere in the list; order and
            // repetition are ignored.
            return attributes.All(x => AttributeCollection.Any(attribute => attribute.Equals(x)));
        }

        public string GetStringRepresentation()
        {
            return AttributeCollection.ToString(x => x.Code);
        }

        public void ParseStringRepresentation(string value)
        {
            // Only the exact ", " separator splits, so "SERVICE,REVERSING" stays one piece,
            // matches no code and ends up as a dropped null.
            string[] attributes = value.Split(new[] { ", " }, System.StringSplitOptions.RemoveEmptyEntries);
            EntryAttributeBase[] attributeCollection = attributes.Select(EntryAttributes.GetByCode).ToArray();

            this.SetAttributes(attributeCollection);
        }
    }
}
