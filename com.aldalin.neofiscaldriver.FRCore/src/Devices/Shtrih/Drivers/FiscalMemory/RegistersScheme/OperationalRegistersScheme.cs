/*
 * Builds, at construction, the ordered list of operational register entries, where each entry's
 * position in Scheme comes only from the order of the append calls. The list has two blocks:
 * described registers padded with UNDEFINED fillers up to 250 entries, then high words, request
 * modifier, payment type and flag entries padded with ABSOLUTE fillers up to 512. Once every entry
 * exists, per-ticket section, modifier and payment type entries are linked to their per-session
 * counterparts. Adding or removing any call before the 250 padding shifts every later entry in the
 * first block.
 */
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Modifiers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme
{
    /// <summary>
    /// Содержит описание регистров
    /// в пределах ОРВР.
    /// </summary>
    public class OperationalRegistersScheme : AbstractRegistersScheme
    {
        /// <summary>
        /// Each of sections and paymentTypes is used twice, once for the ticket place and once for
        /// the session place.
        /// </summary>
        public OperationalRegistersScheme(IList<Section> sections, IList<PaymentType> paymentTypes)
        {
            #region Регистры (Ру)

            // Ticket-level entries come first and session-level ones follow. LinkItems at the end
            // is given these two groups.
            AppendSectionRegisters(RegisterPlace.IN_TICKET, sections);
            AppendModifierRegisters(RegisterPlace.IN_TICKET);
            AppendSectionRegisters(RegisterPlace.IN_SESSION, sections);
            AppendModifierRegisters(RegisterPlace.IN_SESSION);
            AppendTicketCountRegisters(RegisterPlace.IN_SESSION);
            // Only the Low word of ticket numbers and money placement numbers belongs to the first
            // block. The High words are appended right after position 250.
            AppendTicketNumberRegisters(RegisterPlace.ABSOLUTE, WordType.Low);
            AppendSimpleRegister(RegisterType.CONTINUOUS_DOCUMENT_NUMBER, RegisterPlace.ABSOLUTE);
            AppendMoneyPlacementRegisters(RegisterPlace.IN_SESSION);
            AppendMoneyPlacementNumberRegisters(RegisterPlace.ABSOLUTE, WordType.Low);
            AppendSimpleRegister(RegisterType.CANCELLED_DOCUMENTS_COUNT, RegisterPlace.IN_SESSION);
            AppendSimpleRegister(RegisterType.X_REPORT_NUMBER, RegisterPlace.ABSOLUTE);
            AppendSimpleRegister(RegisterType.Z_REPORT_NUMBER_BEFORE_FISCALIZATION, RegisterPlace.ABSOLUTE);
            AppendSimpleRegister(RegisterType.COMPLETE_Z_REPORT_NUMBER, RegisterPlace.ABSOLUTE);
            AppendSimpleRegister(RegisterType.COMPLETE_FISCAL_REPORT_NUMBER, RegisterPlace.ABSOLUTE);
            AppendSimpleRegister(RegisterType.SHORT_FISCAL_REPORT_NUMBER, RegisterPlace.ABSOLUTE);
            AppendSimpleRegister(RegisterType.TEST_RUN_NUMBER, RegisterPlace.ABSOLUTE);
            AppendSimpleRegister(RegisterType.OPERATIONAL_REGISTERS_READOUT_NUMBER, RegisterPlace.ABSOLUTE);
            AppendSimpleRegister(RegisterType.SECTIONS_REPORT_NUMBER, RegisterPlace.ABSOLUTE);
            // CANCELLED_DOCUMENTS_COUNT appears twice, once in session and once absolute, and the
            // two are told apart only by place.
            AppendSimpleRegister(RegisterType.CANCELLED_DOCUMENTS_COUNT, RegisterPlace.ABSOLUTE);
            AppendSimpleRegister(RegisterType.STARTS_OF_SELF_TEST_COUNT, RegisterPlace.ABSOLUTE);

            // These nine fillers hold positions for undescribed registers, so TAX_REPORT_NUMBER
            // lands after them in the sequence.
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);

            AppendSimpleRegister(RegisterType.TAX_REPORT_NUMBER, RegisterPlace.ABSOLUTE);
            // The cancelled-operation entries follow the tax report number, then eight more
            // fillers take up positions.
            AppendCancelledRegisters(RegisterPlace.IN_SESSION);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);

            // Pads with UNDEFINED entries until the list holds 250, so the second block starts at
            // zero-based position 250. If the first block already has 250 or more entries, nothing
            // is added and the second block starts later.
            while (Scheme.Count < 250)
            {
                // нереализованные или неописанные регистры
                AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.UNDEFINED);
            }

            // The second block opens with the High words, matching the Low-word entries placed in
            // the first block.
            AppendTicketNumberRegisters(RegisterPlace.ABSOLUTE, WordType.High);
            AppendMoneyPlacementNumberRegisters(RegisterPlace.ABSOLUTE, WordType.High);
            AppendRequestItemModifierRegisters(RegisterPlace.IN_SESSION);
            AppendRequestModifierRegisters(RegisterPlace.IN_SESSION);
            // Payment type entries are appended ticket first, then session, and that pair is
            // linked below.
            AppendPaymentTypeRegisters(RegisterPlace.IN_TICKET, paymentTypes);
            AppendPaymentTypeRegisters(RegisterPlace.IN_SESSION, paymentTypes);
            AppendRequestHasModifiersRegisters(RegisterPlace.IN_SESSION);

            // Linking waits until both groups of each kind exist, so both can be selected by type
            // and place. Only sections, plain modifiers and payment types are linked; request
            // modifier entries are not.
            LinkItems(
                Scheme.OfType<SectionRegisterSchemeItem>().Where(x => x.Place == RegisterPlace.IN_TICKET), 
                Scheme.OfType<SectionRegisterSchemeItem>().Where(x => x.Place == RegisterPlace.IN_SESSION));
            LinkItems(
                Scheme.OfType<ModifierRegisterSchemeItem>().Where(x => x.Place == RegisterPlace.IN_TICKET),
                Scheme.OfType<ModifierRegisterSchemeItem>().Where(x => x.Place == RegisterPlace.IN_SESSION));
            LinkItems(
                Scheme.OfType<PaymentTypeRegisterSchemeItem>().Where(x => x.Place == RegisterPlace.IN_TICKET),
                Scheme.OfType<PaymentTypeRegisterSchemeItem>().Where(x => x.Place == RegisterPlace.IN_SESSION));

            #endregion

            // The tail is padded to 512 entries with ABSOLUTE place, unlike the UNDEFINED-place
            // fillers of the first block. If the list already holds 512 or more, nothing is added.
            while (Scheme.Count < 512)
            {
                // нереализованные или неописанные регистры
                AppendSimpleRegister(RegisterType.UNDEFINED, RegisterPlace.ABSOLUTE);
            }
        }
    }
}
