/*
 * A registration card records one registration of a KKM: card number, supervising Taxation and tax
 * payer, RNM and addresses, registration and deregistration dates and reasons, who filled and last
 * updated it and when, the work sessions that created and last changed it, registered cashiers and
 * OFD info. Test and actual cards share all of this and differ only by subclass.
 */
using com.aldalin.brasalor.Domain.DRAFTS.Entities;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Info;
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;
using com.aldalin.brasalor.Domain.Entities.Others;
using com.aldalin.brasalor.Domain.Entities.Users;
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards
{
    [Serializable]
    public abstract class AbstractRegistrationCard : AbstractDataObject
    {
        public virtual int Number { get; set; }
        public virtual KKM KKM { get; set; }

        public virtual Taxation SuperviseTaxation { get; set; }
        public virtual TaxPayer TaxPayer { get; set; }

        public virtual string RNM { get; set; }
        public virtual string Address { get; set; }
        /// <summary>Короткое название адреса объекта ККТ</summary>
        public virtual string ShortAddress { get; set; }

        /// <summary>
        /// The registration date is nullable, so a card can exist before a registration date is
        /// known.
        /// </summary>
        public virtual DateTime? DateOfRegistration { get; set; }
        public virtual RegistrationReason RegistrationReason { get; set; }
        public virtual string RegistrationReasonDescription { get; set; }
        /// <summary>
        /// Filling and updating come as user and time pairs; both times are nullable, so a card can
        /// lack either one.
        /// </summary>
        public virtual AbstractAreaUser FilledByUser { get; set; }
        public virtual DateTime? FillingDateTime { get; set; }
        public virtual AbstractAreaUser UpdatedByUser { get; set; }
        public virtual DateTime? UpdatingDateTime { get; set; }

        /// <summary>Дата снятия с учета</summary>
        public virtual DateTime? DateOfDeregistration { get; set; }
        /// <summary>Причина снятия с учета</summary>
        public virtual DeregistrationReason DeregistrationReason { get; set; }
        /// <summary>Описание причины снятия с учета</summary>
        public virtual string DeregistrationReasonDescription { get; set; }

        /// <summary>ссылка на сессию регистрации ККТ, в рамках которой создана актуальная карточка регистрации</summary>
        public virtual WorkSession InitialWorkSession { get; set; }
        /// <summary>Сылка на последнюю сессию изменившую карту регистрации</summary>
        public virtual WorkSession LastWorkSession { get; set; }
        /// <summary>Зарегистрированные кассиры</summary>
        public virtual IList<Cashier> RegistratedCashiers { get; set; }
        public virtual OFDInfo OFDInfo { get; set; }
    }

    /// <summary>
    /// Serializable is repeated on each subclass because SerializableAttribute is not inherited.
    /// </summary>
    [Serializable]
    public class TestRegistrationCard : AbstractRegistrationCard { }

    [Serializable]
    public class ActualRegistrationCard : AbstractRegistrationCard { }
}
