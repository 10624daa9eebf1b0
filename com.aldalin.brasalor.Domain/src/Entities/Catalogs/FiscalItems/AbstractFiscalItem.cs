/*
 * Abstract base for a fiscal document. It links the document to a registration card, work session,
 * domain, cashier window and cashier, and carries numbering, printed content, metadata, a QR code
 * and OFD flags. Line entries are held in a list: SetEntries replaces that list and AddEntries
 * appends to it. The properties BillContent, OFDDocumentNumber, QRCode and IsSynchronizedWithOFD
 * fulfil IFiscalItemOFDPart, so any concrete item can be passed wherever that contract, or
 * IOFDSynchronizable, is expected.
 */
using System;
using System.Collections.Generic;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.FiscalItems.Parts;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD;
using com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Domains;
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;
using com.aldalin.brasalor.Domain.Entities.FiscalItems;
using com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries;
using com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards;

namespace com.aldalin.brasalor.Domain.Entities.Catalogs.FiscalItems {
	/// <summary>
	/// Фискальный объект (документ)
	/// </summary>
	public abstract class AbstractFiscalItem : AbstractDataObject, IAcceptable, IFiscalItemOFDPart, IOFDSynchronizable {
		/// <summary>
		/// Starts with an empty list so AddEntries can append without a null check.
		/// </summary>
		protected AbstractFiscalItem() {
			Entries = new List<Entry>();
		}

		public virtual AbstractRegistrationCard KKMRegistrationCard { get; set; }

		public virtual DRAFTS.Entities.WorkSession WorkSession { get; set; }

		public virtual AbstractDomain Domain { get; set; }

		public virtual DateTime OperationDateTime { get; set; }

		public virtual string DocumentNumber { get; set; }
		
		/// <summary>
		/// ненормированный номер документа. Заполняется только если отклонялся фискальный объект и используется в другом чеке.
		/// </summary>
		public virtual string OFDDocumentNumber { get; set; }

		public virtual byte[] QRCode { get; set; }

		public virtual string NumberInWorkSession { get; set; }

		public virtual string BillContent { get; set; }

		public virtual string BillMetaData { get; set; }

		public virtual string ClientSystemGUID { get; set; }

		public virtual string FiscalisationSystemGUID { get; set; }

		public virtual DateTime RegistrationDateTime { get; set; }

		public virtual string Tag { get; set; }

		#region Associations

		public virtual IList<Entry> Entries { get; set; }

		public virtual bool IsAccepted { get; set; }

		public virtual CashierWindow CashierWindow { get; set; }

		public virtual DRAFTS.Entities.Cashier Cashier { get; set; }

		#endregion

		public virtual bool IsReversed { get; set; }

		public virtual bool IsPrinterAvailable { get; set; }

		public virtual bool IsRegisteredInOFDOffilne { get; set; }

		public virtual bool IsSynchronizedWithOFD { get; set; }

		public virtual string CustomerEmail { get; set; }

		public virtual string CustomerPhone { get; set; }

		public virtual string DocumentLanguage { get; set; }

		#region Helper Methods
		/// <summary>
		/// Assigns a new list instead of clearing the old one, so a list read earlier from Entries
		/// keeps its old contents. Called with no arguments, it leaves Entries empty.
		/// </summary>
		public virtual void SetEntries(params Entry[] entries) {
			Entries = new List<Entry>();
			AddEntries(entries);
		}

		/// <summary>
		/// Appends in argument order and keeps duplicates. Passing an explicit null array makes the
		/// foreach throw.
		/// </summary>
		public virtual void AddEntries(params Entry[] entries) {
			foreach (var entry in entries) {
				Entries.Add(entry);
			}
		}
		#endregion
	}
}
