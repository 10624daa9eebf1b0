/*
 * Abstract fiscal receipt entry that links to its receipt, registration card, work session,
 * cashier and window, and holds its amounts, payments, taxes and commodity lines. Its attributes
 * live in a private AttributeContainer and are reached two ways: the Attributes string property
 * round-trips through the container's parse and string methods, and SetAttributes, AddAttributes,
 * HasAttributes and GetAttributes work on attribute objects directly. Subclasses supply
 * AffectingAmount, the entry's signed effect, and ReversingEntryType, the entry class that
 * reverses it.
 */
using System;
using System.Collections.Generic;
using com.aldalin.brasalor.Domain.DRAFTS.Entities;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Domains;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Items;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Payments;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Taxes;
using com.aldalin.brasalor.Domain.Entities.Catalogs.FiscalItems;
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;
using com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries.EntryAttributes;
using com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards;
using com.aldalin.brasalor.Domain.Entities.Others;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries
{
    /// <summary>
    /// Абстрактная запись фискального чека.
    /// </summary>
    /// <seealso cref="AbstractDataObject"/>
    /// <seealso cref="IAcceptable"/>
    public abstract class Entry : AbstractDataObject, IAcceptable
    {
        /// <summary>
        /// Created per instance, so entries never share attributes; the list starts empty.
        /// </summary>
        private AttributeContainer attributeContainer = new AttributeContainer();

        /// <summary>
        /// Фискальный чек.
        /// </summary>
        public virtual AbstractFiscalItem FiscalItem { get; set; }

        /// <summary>
        /// Карта регистрации ККМ.
        /// </summary>
        public virtual AbstractRegistrationCard KKMRegistrationCard { get; set; }

        /// <summary>
        /// Рабочая  сессия.
        /// </summary>
        public virtual WorkSession WorkSession { get; set; }

        /// <summary>
        /// Время создания записи
        /// </summary>
        public virtual DateTime OperationDateTime { get; set; }

        /// <summary>
        /// Валюта.
        /// </summary>
        public virtual Currency Currency { get; set; }

        /// <summary>
        /// Сумма к оплате.
        /// </summary>
        public virtual decimal TotalAmount { get; set; }

        /// <summary>
        /// Сумма полученная.
        /// </summary>
        public virtual decimal TakenAmount { get; set; }

        /// <summary>
        /// Сумма сдачи.
        /// </summary>
        public virtual decimal ChangeAmount { get; set; }

        /// <summary>
        /// Модификатор чека.
        /// </summary>
        public virtual AbstractModifier Modifier { get; set; }

        /// <summary>
        /// Суммы платежей.
        /// </summary>
        public virtual IList<AbstractPayment> Payments { get; set; }

        /// <summary>
        /// Суммы налогов.
        /// </summary>
        public virtual IList<EntryTax> Taxes { get; set; }

        /// <summary>
        /// Товарные строки чека.
        /// </summary>
        public virtual IList<Commodity> Items { get; set; }

        /// <summary>
        /// Состояние аппарата.
        /// </summary>
        public virtual AbstractDomain Domain { get; set; }

        /// <summary>
        /// Признак возможности использования печатающего устройства.
        /// </summary>
        /// <remarks> Это переменная не сохраняется в базе данных.</remarks>
        public virtual bool IsPrinterAvailable { get; set; }

        /// <summary>
        /// Номер документа.
        /// </summary>
        public virtual string DocumentNumber { get; set; }

        /// <summary>
        /// Номер чека в смене.
        /// </summary>
        public virtual string NumberInWorkSession { get; set; }

        /// <summary>
        /// Атрибуты короткой записи.
        /// </summary>
        /// <remarks>Атрибуты записываются в столбец через ', ' в формате '(код){', '(код)}', пример "SERVICE, REVERSING"</remarks>
        public virtual string Attributes
        {
            // Rebuilt from the current codes on every read, so changes made through SetAttributes
            // or AddAttributes show up here.
            get { return attributeContainer.GetStringRepresentation(); }
            // Replaces all attributes: "SERVICE, REVERSING" yields Service and Reversing, while an
            // unknown code is dropped without error. A null value throws, because the container
            // calls Split on it.
            set { attributeContainer.ParseStringRepresentation(value); }
        }

        /// <summary>
        /// Признак аннулирования записи.
        /// </summary>
        public virtual bool IsReversed { get; set; }

        /// <summary>
        /// Признак подтверждения получения товара\услуги в фискальном чеке.
        /// </summary>
        public virtual bool IsAccepted { get; set; }

        /// <summary>
        /// Кассовое окно.
        /// </summary>
        public virtual CashierWindow CashierWindow { get; set; }

        /// <summary>
        /// Кассир .
        /// </summary>
        public virtual Cashier Cashier { get; set; }

        /// <summary>
        /// Контрольная сумма.
        /// </summary>
        public virtual long CheckSum { get; set; }

        /// <summary>
        /// Перезаписать атрибуты записи.
        /// </summary>
        /// <param name="attributes"></param>
        public virtual void SetAttributes(params EntryAttributeBase[] attributes)
        {
            // Null arguments such as EntryAttributes.None are skipped, so
            // SetAttributes(EntryAttributes.None) leaves the entry with no attributes.
            attributeContainer.SetAttributes(attributes);
        }

        /// <summary>
        /// Добавить к аттрибутам записи.
        /// </summary>
        /// <param name="attributes"></param>
        public virtual void AddAttributes(params EntryAttributeBase[] attributes)
        {
            // There is no duplicate check: adding Service to an entry that already has it stores
            // it twice.
            attributeContainer.AddAttributes(attributes);
        }

        public virtual List<EntryAttributeBase> GetAttributes()
        {
            // Returns the container's live list, so editing it changes the entry. After a later
            // SetAttributes or Attributes assignment the container holds a new list, and a list
            // returned earlier no longer tracks the entry.
            return attributeContainer.AttributeCollection;
        }

        /// <summary>
        /// Проверить, содержит ли запись комбинацию атрибутов.
        /// </summary>
        /// <param name="attributes">Коллекция атрибутов.</param>
        /// <returns>Возвращает True, если все атрибуты из коллекции 'attributes' содержатся в атрибутах Entry (иначе - возвращает False).</returns>
        public virtual bool HasAttributes(params EntryAttributeBase[] attributes)
        {
            // Matches by code. With no arguments the result is true; a null argument such as
            // EntryAttributes.None never matches, so the result is false.
            return attributeContainer.HasAttributes(attributes);
        }

        /// <summary>
        /// Signed effect derived from TotalAmount: positive in IncomeEntry, negated in
        /// OutgoingEntry.
        /// </summary>
        public abstract decimal AffectingAmount { get; }
        /// <summary>
        /// IncomeEntry and OutgoingEntry name each other here.
        /// </summary>
        public abstract Type ReversingEntryType { get; }
    }
}
