/*
 * Answers command 0x1E by writing raw bytes into one table field. The command is refused in modes
 * 1 and 8.0–8.3, and in submodes 1–3 each submode returns its own error before any parameters are
 * read. Validation compares the new bytes with the stored ones and allows a real change to tables
 * 5, 6 or 7 only in mode 4. On success, the field is written only when the value differs. For
 * settings tables, the field is also passed to the money box settings when a SHTRIH cash drawer
 * adapter is attached.
 */
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TableOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TableOperations
{
    [Command(0x1E, "Запись таблицы", "DEFAULT")]
    public class WriteTableMessageHandler : BaseIOTableOperationMessageHandler
    {
        public byte[] Value { get; private set; }
        public bool ShouldRewrite { get; private set; }

        public WriteTableMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
		{
		    // These modes are removed from the set built by the base constructor, so writes are
		    // not accepted in them.
		    WorkModes.Remove(Mode.MODE_1);
            WorkModes.Remove(Mode.MODE_8_0);
            WorkModes.Remove(Mode.MODE_8_1);
            WorkModes.Remove(Mode.MODE_8_2);
            WorkModes.Remove(Mode.MODE_8_3);
		}

        protected override void BeforeFetchData()
        {
            base.BeforeFetchData();
            if (Context.SubMode == SubMode.SUBMODE_1) Return(Error.ERR_72H);
            if (Context.SubMode == SubMode.SUBMODE_2) Return(Error.ERR_50H);
            if (Context.SubMode == SubMode.SUBMODE_3) Return(Error.ERR_58H);
        }

        protected override void FetchData()
        {
            base.FetchData();
            // The value is the rest of the message, so its length depends on the field and may be
            // zero bytes.
            Value = ParametersReader.ReadBytesToEnd();
        }

        protected override void Validate()
        {
            base.Validate();
            var table = Context.TablesManager[TableNumber];
            var field = table.GetField(RowNumber, FieldNumber);
            byte[] currValue = field.ReadValue();
            // For string fields, both values are cut at their first zero byte before comparing.
            // For example, incoming 41 42 00 00 against stored 41 42 00 compares 41 42 with 41 42,
            // so nothing is rewritten. The trimmed Value is also what gets written.
            if (field is Storage.Tables.Fields.StringTableField)
            {
                Value = Value.TakeWhile(x => x != 0x00).ToArray();
                currValue = currValue.TakeWhile(x => x != 0x00).ToArray();
            }
            ShouldRewrite = !Value.IsEqual(currValue);
            // Writing an unchanged value to tables 5–7 passes in any allowed mode. Only an actual
            // change outside mode 4 fails with ERR_73H. The message lists the bytes as hex joined
            // by '|', for example 0A|FF.
            if (Context.Mode != Mode.MODE_4 && (TableNumber == 5 || TableNumber == 6 || TableNumber == 7))
            {
                if (ShouldRewrite)
                {
                    Return(Error.ERR_73H, "Изменение таблицы {0}, строки {1}, поля {2}, значение [{3}] невозможно, необходимо перевести ККМ в режим: (4) Закрытая смена".FillWith(
						TableNumber,
						RowNumber,
						FieldNumber,
						string.Join("|", Value.Select(x => x.ToString("X2")))
					));
                }
            }
        }

        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();
            if (ShouldRewrite)
            {
                Field.WriteValue(Value);
            }
            // The money box setting is overwritten even when ShouldRewrite is false.
            if (Table is AbstractSettingsTable)
            {
                if (Context.MoneyBox is SHTRIHCashDrawerAdapter)
                {
                    DefaultDriverSettingsManager.OverwriteMoneyBoxSetting(Field);
                }
            }
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            return new CommonMessage(ReceivedMessage, Error.ERR_00H);
        }
    }
}
