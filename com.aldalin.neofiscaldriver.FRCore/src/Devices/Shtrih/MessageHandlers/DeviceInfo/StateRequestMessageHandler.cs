/*
 * Builds the full state reply for an operator-password request. Before writing anything it
 * computes the application build number, a document index from the work session, an identifier
 * derived from the fiscal memory serial number, and a continuous document number summed from
 * configured counters. The writer chain then lays these out with fixed version fields, the current
 * local date and time, capability flags and the BIN. The BIN is parsed as a long, with 0 used when
 * parsing gives no value.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Reflections.Assemblies;
using com.aldalin.neofiscaldriver.ApplicationCommons.Application;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Models;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.DeviceInfo
{
    [Command(0x11, "Запрос состояния ФР", "DEFAULT")]
    public class StateRequestMessageHandler : PasswordRequiredMessageHandler<Operator>
    {
        #region Конструкторы

        public StateRequestMessageHandler(DeviceContext context, CommonMessage receivedMessage) 
            : base(context, receivedMessage)
        {
            WorkModes.AddItems(Mode.Values);

            // Every mode except MODE_1 accepts this query.
            WorkModes.Remove(Mode.MODE_1);
        }

        #endregion

        #region Методы

        protected override CommonMessage ReturnSuccessMessage()
        {
            AssemblyVersionDescription assemblyVersionDescription =
                AssemblyHelper.FetchVersionDescription(ApplicationInfo<SHTRIH_FR_F_KZ>.ApplicationAssembly);
            ushort buildNumber;
            // A build string that is not a number in ushort range leaves buildNumber at 0; "1234"
            // gives 1234.
            ushort.TryParse(assemblyVersionDescription.Build, out buildNumber);

            // Counts session documents as the session number, less one while that session is not
            // closed, and clamped at zero. An open session 5 gives 4, a closed session 5 gives 5,
            // and an open session 0 gives 0.
            int documentsIndex = Context.FiscalMemory.WorkSession.Number;
            if (!Context.FiscalMemory.WorkSession.IsClosed)
                documentsIndex--;
            if (documentsIndex < 0)
                documentsIndex = 0;

            string serialNumber = Context.FiscalMemory.Info.SerialNumber;
            // A serial-number type set in the fiscalization configuration overrides the one stored
            // in fiscal memory.
            SerialNumberType serialNumberType = Context.FiscalizationConfiguration.SerialNumberType ?? Context.FiscalMemory.Info.SerialNumberType;

            byte[] ofdNumber = null;
            if (serialNumberType == SerialNumberType.NUMBER)
            {
                // Accepts only plain digit strings without a leading zero, such as "0" or "120";
                // "007" and "12a" fail and go to the character path below.
                Regex unsignedIntRegex = new Regex("^([0-9]|[1-9][0-9]+)$");
                bool isUnsignedInteger = unsignedIntRegex.IsMatch(serialNumber);
                if (isUnsignedInteger)
                {
                    // If parsing gives no value, ofdNumber stays null and the character path is
                    // used instead.
                    int? result = serialNumber.SafelyParseInt();
                    if (result != null)
                    {
                        ofdNumber = result.Value.ToBytes();
                    }
                }

            }

            if (ofdNumber == null)
            {
                // Fallback for other serials: keep the last four characters, so "AB12345" becomes
                // "2345", and turn each character into its code, '2' giving 50.
                char[] serialNumberSymbols = serialNumber.ToArray();

                if (serialNumberSymbols.Length > 4)
                {
                    serialNumberSymbols = serialNumber.Skip(serialNumber.Length - 4).Take(4).ToArray();
                }

                // The character codes pass through ExpandOrCollapse with length 4 and filler byte
                // 0, so serials of three characters or fewer also reach this step.
                ofdNumber = serialNumberSymbols.Select(Convert.ToByte)
                    .ExpandOrCollapse((uint) 4, (byte) 0)
                    .ToArray();
            }

            // The continuous document number is the sum of each part listed in the configuration.
            // Contains means a part listed twice still counts once, and compound assignment keeps
            // the total a ushort, so it wraps past 65535 in the default unchecked context. With
            // the X and Z report parts and counters 3 and 10, the result is 13.
            ushort documentNumber = 0;

            ContinuousDocumentNumberPart[] constructionParts = Context.FiscalizationConfiguration.ContinuousDocumentNumberParts;
            if (constructionParts.Contains(ContinuousDocumentNumberPart.CUSTOM_DOCUMENT_NUMBER))
                documentNumber +=
                    Context.FiscalMemory.Registers.Operational(
                        x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CONTINUOUS_DOCUMENT_NUMBER))
                        .Value;
            if (constructionParts.Contains(ContinuousDocumentNumberPart.X_REPORT_NUMBER))
                documentNumber +=
                    Context.FiscalMemory.Registers.Operational(
                        x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.X_REPORT_NUMBER))
                        .Value;
            if (constructionParts.Contains(ContinuousDocumentNumberPart.Z_REPORT_NUMBER))
                documentNumber +=
                    (ushort)Context.FiscalMemory.FiscalizationManager.CountersManager.ZReportNumber.Value;
            if (constructionParts.Contains(ContinuousDocumentNumberPart.DOCUMENT_NUMBER))
                documentNumber +=
                    (ushort)Context.FiscalMemory.FiscalizationManager.CountersManager.DocumentNumber.Value;


            // Host local time is sent; the year goes out modulo 100, so only its last two digits
            // are written.
            DateTimeOffset date = DateTimeOffset.Now;

            return new CommonMessage(ReceivedMessage.Code,
                ParametersWriter
                    .WriteByte(Error.ERR_00H.Code)
                    .WriteByte(User.Number)
                    // Версия ПО ФР (6 байт)
                    .WriteBytes(Context.Encoding.GetBytes(new[]
                    {
                        assemblyVersionDescription.ProductVersion.Substring(2, 1)[0], // Major
                        assemblyVersionDescription.ProductVersion.Substring(4, 1)[0], // Minor
                    }))
                    .WriteBytes(BitConverter.GetBytes(buildNumber))
                    .WriteBytes(new byte[]
                    {
                        0x16, // Day
                        0x0b, // Month
                        0x10 // Year
                    })
                    .WriteByte(Context.TablesManager.SettingsTable.KKMNumber)
                    .WriteUInt16(documentNumber)
                    .WriteBitArray(Context.FRFlags)
                    .WriteByte(Context.Mode.Value)
                    .WriteByte(Context.SubMode.Number)
                    .WriteByte(0)
                    // Версия ФФД (2 байт)
                    .WriteBytes(Context.Encoding.GetBytes(new[]
                    {
                        '0', // Major
                        '1', // Minor
                    }))
                    .WriteBytes(BitConverter.GetBytes((short)301))
                    .WriteBytes(new byte[]
                    {
                        0x01, // Day
                        0x01, // Month
                        0x10 // Year
                    })
                    // Текущая дата и время
                    .WriteBytes(new[]
                    {
                        (byte) date.Day,
                        (byte) date.Month,
                        (byte) (date.Year%100)
                    })
                    .WriteBytes(new[]
                    {
                        (byte) date.Hour,
                        (byte) date.Minute,
                        (byte) date.Second
                    })

                    .WriteBitArray(new[]
                    {
                        true,  // Фискальник
                        true,  // По умолчанию фискальник
                        false, // Печать заглавия документа
                        false, // Печатать "спасибо" в конце документа
                        false, // Имеет исходящие платежи
                        true, // Имеет фискальную память
                        Context.FiscalMemory.WorkSession.IsOpen, // Смена открыта
                        Context.FiscalMemory.WorkSession.IsExpired, // Ожидается закрытие смены
                    })

                    .WriteBytes(ofdNumber)
                    .WriteUInt16((ushort)documentsIndex)
                    // Номер шаблона печати
                    .WriteUInt16(0x834)
                    // Код страны
                    .WriteByte(0x00)
                    .WriteByte(0x10)
                    .WriteUInteger((ulong)Context.FiscalMemory.Info.BIN.SafelyParseLong().GetValueOrDefault(0), 6)
                    .ToArray());
        }

        #endregion
    }
}
