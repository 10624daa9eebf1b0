/*
 * Answers command 0x1B, which asks for one operational register by number and returns its 16-bit
 * value. After the base fields are read, the handler reads the register number. When validation
 * succeeds, it picks the value from the fiscal memory registers, from the fiscalization counters,
 * or from a sum of both, depending on the number. The chosen value is kept in Value until the
 * success reply writes it after the error code and the user number.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers
{
    [Command(0x1B, "Запрос операционного регистра", "DEFAULT")]
    public class OperationalRegisterMessageHandler : PasswordRequiredMessageHandler<Operator>
    {
        public byte Number { get; set; }
        public ushort Value { get; set; }

        public OperationalRegisterMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            WorkModes.AddItems(Mode.Values);
        }

        protected override void FetchData()
        {
            base.FetchData();
            Number = ParametersReader.ReadByte();
        }

        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();
            // In counter mode, registers 148–151 and 155–156 all return the same low 16 bits of
            // the document-number counter. Registers 250–255 return the high 16 bits instead. In
            // register mode, each number is read from its own register.
            if (Number >= 148 && Number <= 151 || Number >= 155 && Number <= 156)
            {
                Value = ShouldFetchDocumentNumberFromRegister() ? FetchFromRegister(Number) : (ushort)FetchFromCounter<IntegerCounter>(x => x.DocumentNumber, WordType.Low);
            }
            else if (Number == 152)
            {
                // Register 152 is a running total of four values. Each addition is a ushort
                // compound assignment, so the sum wraps modulo 65536. For example, 65000 + 1000
                // gives 464.
                Value = FetchFromRegister(x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CONTINUOUS_DOCUMENT_NUMBER));
                Value += FetchFromRegister(x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.X_REPORT_NUMBER));
                // The int counters are cast to ushort, which keeps only their low 16 bits. For
                // example, 70000 becomes 4464.
                Value += (ushort)FetchFromCounter<IntegerCounter>(x => x.ZReportNumber);
                Value += (ushort)FetchFromCounter<IntegerCounter>(x => x.DocumentNumber);
            }
            else if (Number >= 250 && Number <= 255)
            {
                Value = ShouldFetchDocumentNumberFromRegister() ? FetchFromRegister(Number) : (ushort)FetchFromCounter<IntegerCounter>(x => x.DocumentNumber, WordType.High);
            }
            else
            {
                // Any other number, including numbers with no meaning here, is read directly from
                // the operational register of the same number.
                Value = FetchFromRegister(Number);
            }
            return;
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // The reply is laid out as one error byte, one user-number byte and the 16-bit Value.
            return new CommonMessage(ReceivedMessage.Code, ParametersWriter.WriteByte(Error.ERR_00H.Code).WriteByte(User.Number).WriteUInt16(Value).ToArray());
        }

        private bool ShouldFetchDocumentNumberFromRegister()
        {
            // The configured document-number source decides between REGISTER and COUNTER. Any
            // other source throws NotImplementedException instead of returning.
            if (Context.FiscalizationConfiguration.DocumentNumberSource == DocumentNumberSource.REGISTER)
            {
                return true;
            }
            if (Context.FiscalizationConfiguration.DocumentNumberSource == DocumentNumberSource.COUNTER)
            {
                return false;
            }
            throw new NotImplementedException();
        }

        private ushort FetchFromRegister(byte number)
        {
            return Context.FiscalMemory.Registers.Operational(number).Value;
        }

        private ushort FetchFromRegister(Func<OperationalRegistersScheme, AbstractRegisterSchemeItem> predicate)
        {
            return Context.FiscalMemory.Registers.Operational(predicate).Value;
        }

        /// <summary>
        /// With no wordType, the whole counter value is returned. With a wordType, the counter is
        /// turned into bytes and the 16-bit word is read from byte offset 0 for Low or offset 2 for
        /// any other word type.
        /// </summary>
        private int FetchFromCounter<T>(Func<CountersManager, CounterManager<int, T>> counterProvider, WordType wordType = null) where T : AbstractCounter<int>, new()
        {
            var baseValue = counterProvider(Context.FiscalMemory.FiscalizationManager.CountersManager).Value;
            return wordType == null ? baseValue : baseValue.ToBytes().ToUInt16(wordType == WordType.Low ? 0 : 2);
        }
    }
}
