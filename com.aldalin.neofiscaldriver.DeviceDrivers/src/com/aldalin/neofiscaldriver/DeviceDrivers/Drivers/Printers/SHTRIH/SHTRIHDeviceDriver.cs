/*
 * Sends SHTRIH commands through a protocol implementation and decodes the replies. Each public
 * method supplies a one-byte command code, an action that writes the parameters with a
 * ByteArrayWriter (the 4-byte access password first, for every command except FCh), and a resolver
 * that reads the reply body with SHTRIHByteArrayReader. All SendCommandInternal overloads end in
 * the three-argument one. It checks that the reply has at least two bytes, that the first byte
 * echoes the command code and that the second is a zero error code. It then runs the resolver and
 * requires every byte to have been consumed, reporting any failed check through AssertionHelper as
 * SHTRIHDriverException.
 */
using System;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers.ByteArray;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Enums;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Exceptions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Helpers;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Responses;
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers.Encodings;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH
{
    public class SHTRIHDeviceDriver
    {
        /// <summary>
        /// Station flag used by the overloads that take no station argument.
        /// </summary>
        protected SHTRIHPrintingStation DEFAULT_PRINTING_STATION
        {
            get { return SHTRIHPrintingStation.CheckTape; }
        }

        public SHTRIHDeviceDriver(SHTRIHProtocolImplementation protocolImplementation, int equipmentAccessPassword)
        {
            this.ProtocolImplementation = protocolImplementation;
            this.EquipmentAccessPassword = equipmentAccessPassword;
            // Starts as STRK1048Encoding. The setter is protected, so a subclass can replace the
            // encoding, and the replacement then applies to parameter writers, reply readers and
            // text conversion in later calls.
            this.Encoding = new STRK1048Encoding();
        }

        protected SHTRIHProtocolImplementation ProtocolImplementation { get; private set; }
        protected int EquipmentAccessPassword { get; private set; }
        protected Encoding Encoding { get; set; }

        /// <summary>
        /// Command 10h. The object initializer runs in textual order, so the property order here is
        /// the reply's byte order: 14 body bytes, with the two operation-count bytes separated by
        /// other fields. One extra byte would fail the leftover check.
        /// </summary>
        public SHTRIHShortState PerformShortStateRequest()
        {
            return this.SendCommandInternal(
                0x10,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                },
                x =>
                {
                    return new SHTRIHShortState
                    {
                        OperatorNumber = x.ReadByte(),
                        FRStateFlags = SHTRIHFRStateFlagsHelper.ParseFRStateFlags(x.ReadBytes(2)),
                        FRMode = SHTRIHModeSubModeHelper.ParseFRMode(x.ReadByte()),
                        FRSubMode = SHTRIHModeSubModeHelper.ParseFRSubMode(x.ReadByte()),
                        BillOperationsCountLB = x.ReadByte(),
                        BatteryVoltage = x.ReadByte(),
                        PowerSupplyVoltage = x.ReadByte(),
                        FPErrorCode = x.ReadByte(),
                        EKLZErrorCode = x.ReadByte(),
                        BillOperationsCountHB = x.ReadByte(),
                        ReservedBytes = x.ReadBytes(3)
                    };
                }
            );
        }

        /// <summary>
        /// Command 11h. As with the short state, reordering these properties would misparse the
        /// reply; a null INN is replaced by a fixed text.
        /// </summary>
        public SHTRIHFullState PerformFullStateRequest()
        {
            return this.SendCommandInternal(
                0x11,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                },
                x =>
                {
                    return new SHTRIHFullState
                    {
                        OperatorNumber = x.ReadByte(),
                        FRProgramVersion = x.ReadVersion(),
                        FRAssembly = x.ReadInt16(2),
                        FRProgramDate = x.ReadDate(),
                        NumberInHall = x.ReadByte(),
                        DocumentNumber = x.ReadInt16(2),
                        FRStateFlags = SHTRIHFRStateFlagsHelper.ParseFRStateFlags(x.ReadBytes(2)),
                        FRMode = SHTRIHModeSubModeHelper.ParseFRMode(x.ReadByte()),
                        FRSubMode = SHTRIHModeSubModeHelper.ParseFRSubMode(x.ReadByte()),
                        FRPort = x.ReadByte(),
                        FPProgramVersion = x.ReadVersion(),
                        FPAssembly = x.ReadInt16(2),
                        FPProgramDate = x.ReadDate(),
                        CurrentDate = x.ReadDate(),
                        CurrentTime = x.ReadTime(),
                        FPFlags = x.ReadByte(),
                        FactoryNumber = x.ReadInt32(4),
                        LastClosedWorksession = x.ReadInt16(2),
                        FPFreeCountRecords = x.ReadInt16(2),
                        RegistrationCount = x.ReadByte(),
                        RemainingRegistrationCount = x.ReadByte(),
                        INN = x.ReadINN() ?? "ИНН не введен"
                    };
                }
            );
        }

        public void PrintBoldString(string text)
        {
            this.PrintBoldString(DEFAULT_PRINTING_STATION, text);
        }
        
        /// <summary>
        /// Command 12h. The encoded text goes through Expand with a 20-byte field, half of the 40
        /// that PrintString uses. The single reply byte is read only to satisfy the leftover check
        /// and is then discarded.
        /// </summary>
        public void PrintBoldString(SHTRIHPrintingStation printingStation, string text)
        {
            this.SendCommandInternal(
                0x12,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte((byte)printingStation);
                    x.WriteBytes(text.GetBytes(this.Encoding).Expand(20, 0));
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        public void PrintString(string text)
        {
            this.PrintString(DEFAULT_PRINTING_STATION, text);
        }
        
        /// <summary>
        /// Command 17h; same layout as the bold string, but with a 40-byte text field.
        /// </summary>
        public void PrintString(SHTRIHPrintingStation printingStation, string text)
        {
            this.SendCommandInternal(
                0x17,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte((byte)printingStation);
                    x.WriteBytes(text.GetBytes(this.Encoding).Expand(40, 0));
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        /// <summary>
        /// Command 1Eh. It uses the overload without a resolver, so the reply must end right after
        /// the command and error bytes. The value bytes are sent as given, with no padding or
        /// length check here.
        /// </summary>
        public void WriteTableValue(byte tableNumber, ushort tableRow, byte tableField, byte[] value)
        {
            this.SendCommandInternal(
                0x1E,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte(tableNumber);
                    x.WriteUInt16(tableRow);
                    x.WriteByte(tableField);
                    x.WriteBytes(value);
                }
            );
        }

        /// <summary>
        /// Command 1Fh. Returns every byte after the header, so the field length comes from the
        /// reply.
        /// </summary>
        public byte[] ReadTableValue(byte tableNumber, ushort tableRow, byte tableField)
        {
            return this.SendCommandInternal(
                0x1F,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte(tableNumber);
                    x.WriteUInt16(tableRow);
                    x.WriteByte(tableField);
                },
                x =>
                {
                    return x.ReadBytesToEnd();
                }
            );
        }

        /// <summary>
        /// Command 25h. The cut type is a byte enum and goes out as one byte: 0 for a full cut, 1
        /// for a partial cut.
        /// </summary>
        public void PerformKnifeCut(SHTRIHCutType cutType)
        {
            this.SendCommandInternal(
                0x25,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte((byte)cutType);
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        /// <summary>
        /// Command 26h. The reply body must be exactly 5 bytes: a 2-byte printable width, then
        /// character width, character height and font count.
        /// </summary>
        public SHTRIHFontSettings ReadFontSettings(byte fontNumber)
        {
            return this.SendCommandInternal(
                0x26,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte(fontNumber);
                },
                x =>
                {
                    return new SHTRIHFontSettings
                    {
                        PrintableAreaWidth = x.ReadUInt16(2),
                        CharacterWidth = x.ReadByte(),
                        CharacterHeight = x.ReadByte(),
                        TotalFontsCount = x.ReadByte()
                    };
                }
            );
        }

        /// <summary>
        /// Command 28h; the drawer number is sent as given, without a range check here.
        /// </summary>
        public void OpenCashDrawer(byte moneyBoxNumber)
        {
            this.SendCommandInternal(
                0x28,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte(moneyBoxNumber);
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        public void FeedNPrintLines(byte linesCount)
        {
            this.FeedNPrintLines(DEFAULT_PRINTING_STATION, linesCount);
        }

        /// <summary>
        /// Command 29h; the count is one byte, so one call feeds at most 255 lines.
        /// </summary>
        public void FeedNPrintLines(SHTRIHPrintingStation printingStation, byte linesCount)
        {
            this.SendCommandInternal(
                0x29,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte((byte)printingStation);
                    x.WriteByte(linesCount);
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        public void PrintStringWithSpecialFont(byte fontNumber, string text)
        {
            this.PrintStringWithSpecialFont(DEFAULT_PRINTING_STATION, fontNumber, text);
        }

        /// <summary>
        /// Command 2Fh; same as PrintString, with a font number byte between the station and the
        /// text.
        /// </summary>
        public void PrintStringWithSpecialFont(SHTRIHPrintingStation printingStation, byte fontNumber, string text)
        {
            this.SendCommandInternal(
                0x2F,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte((byte)printingStation);
                    x.WriteByte(fontNumber);
                    x.WriteBytes(text.GetBytes(this.Encoding).Expand(40, 0));
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        /// <summary>
        /// Command B0h; sends only the password and reads one reply byte.
        /// </summary>
        public void ContinuePrinting()
        {
            this.SendCommandInternal(
                0xB0,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        /// <summary>
        /// Command C0h. The graphic data is shaped by ExpandOrCollapse into a 40-byte field, and
        /// the line number is a single byte.
        /// </summary>
        public void LoadGraphic(byte lineNumber, byte[] graphicInfo)
        {
            this.SendCommandInternal(
                0xC0,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte(lineNumber);
                    x.WriteBytes(graphicInfo.ExpandOrCollapse(40, 0));
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        /// <summary>
        /// Command C1h prints the range between two one-byte line numbers; C3h does the same with
        /// 16-bit numbers.
        /// </summary>
        public void PrintGraphic(byte startLine, byte endLine)
        {
            this.SendCommandInternal(
                0xC1,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteByte(startLine);
                    x.WriteByte(endLine);
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        /// <summary>
        /// Command C2h; the barcode bytes are shaped into a 5-byte field.
        /// </summary>
        public void PrintBarcode(byte[] barcode)
        {
            this.SendCommandInternal(
                0xC2,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteBytes(barcode.ExpandOrCollapse(5, 0));
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        public void PrintGraphicExtended(short startLine, short endLine)
        {
            this.SendCommandInternal(
                0xC3,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteInt16(startLine);
                    x.WriteInt16(endLine);
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        /// <summary>
        /// Command C4h; like LoadGraphic, but the line number is 16-bit, so lines above 255 can be
        /// loaded.
        /// </summary>
        public void LoadGraphicExtended(short lineNumber, byte[] graphicInfo)
        {
            this.SendCommandInternal(
                0xC4,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteInt16(lineNumber);
                    x.WriteBytes(graphicInfo.ExpandOrCollapse(40, 0));
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        public void PrintLine(short repeatCount, byte[] graphicInfo)
        {
            // The length passed to ExpandOrCollapse is capped at 248: a 300-byte array gives 248,
            // and a 100-byte array gives 100.
            var graphicInfoLength = (graphicInfo.Length <= 248) ? graphicInfo.Length : 248;

            this.SendCommandInternal(
                0xC5,
                x =>
                {
                    x.WriteInt32(this.EquipmentAccessPassword);
                    x.WriteInt16(repeatCount);
                    x.WriteBytes(graphicInfo.ExpandOrCollapse(graphicInfoLength, 0));
                },
                x =>
                {
                    return x.ReadByte();
                }
            );
        }

        /// <summary>
        /// Command FCh is sent without the password or any parameters. Unknown type, subtype, model
        /// or language codes get fixed fallback texts, and DeviceName takes all the remaining bytes
        /// as text.
        /// </summary>
        public SHTRIHDeviceType PerformDeviceTypeRequest()
        {
            return this.SendCommandInternal(
                0xFC,
                x =>
                {
                    return new SHTRIHDeviceType
                    {
                        DeviceType = SHTRIHDeviceTypeSubTypeHelper.ParseDeviceType(x.ReadByte()) ?? "Неизвестный тип устройства",
                        DeviceSubType = SHTRIHDeviceTypeSubTypeHelper.ParseDeviceSubType(x.ReadByte()) ?? "Неизвестный подтип устройства",
                        ProtocolVersion = x.ReadByte(),
                        ProtocolSublVersion = x.ReadByte(),
                        Model = SHTRIHDeviceModelHelper.ParseDeviceModel(x.ReadByte()) ?? "Неизвестная модель устройства",
                        Language = SHTRIHDeviceLanguageHelper.ParseDeviceLanguage(x.ReadByte()) ?? "Неизвестный язык устройства",
                        DeviceName = x.ReadTextToEnd()
                    };
                }
            );
        }

        /// <summary>
        /// For commands with no reply data: the resolver reads nothing and returns a placeholder,
        /// so any byte after the header fails the leftover check.
        /// </summary>
        protected void SendCommandInternal(byte commandCode, Action<ByteArrayWriter> commandParametersAction)
        {
            this.SendCommandInternal(
                commandCode,
                commandParametersAction,
                x =>
                {
                    return new object();
                }
            );
        }

        /// <summary>
        /// For commands with no parameters: the parameter action is empty, so an empty parameter
        /// array goes to the protocol layer.
        /// </summary>
        protected T SendCommandInternal<T>(byte commandCode, Func<SHTRIHByteArrayReader, T> resolverFunction)
        {
            return this.SendCommandInternal(
                commandCode,
                x =>
                {
                },
                resolverFunction
            );
        }

        protected T SendCommandInternal<T>(byte commandCode, Action<ByteArrayWriter> commandParametersAction, Func<SHTRIHByteArrayReader, T> resolverFunction)
        {
            // A new writer for each call; bytes appear in the order the action calls the Write
            // methods.
            var commandParameters = new ByteArrayWriter(this.Encoding);
            commandParametersAction(commandParameters);

            var commandParametersArray = commandParameters.ToArray();
            // The returned array must begin with the echoed command code, followed by the error
            // code and the body.
            var response = this.ProtocolImplementation.SendCommand(commandCode, commandParametersArray);

            // An empty reply is reported as no contact with the device, with code 255.
            AssertionHelper.AssertIsNotEmpty(response)
                           .Return<SHTRIHDriverException>(255, "Нет связи с устройством", null);
            // Two bytes is the minimum because the command code and error code are always read
            // before the resolver runs.
            AssertionHelper.AssertThat(response.Length)
                           .IsGreaterOrEqualThan(2)
                           .Return<SHTRIHDriverException>(255, "Нарушение протокола взаимодействия: длина ответного сообщения должна быть не менее {1} байт", null);

            var responseReader = new SHTRIHByteArrayReader(this.Encoding, response);

            var returnedCommandCode = responseReader.ReadByte();
            // Sending 25h and getting 26h back is a protocol fault with code 255, even if the rest
            // would parse.
            AssertionHelper.AssertThat(commandCode)
                           .IsEqualTo(returnedCommandCode)
                           .Return<SHTRIHDriverException>(255, "Нарушение протокола взаимодействия: был получен ответ с кодом команды отличным от переданного", null);

            var errorCode = responseReader.ReadByte();
            // A non-zero byte becomes the exception's code, so callers see the device's own error
            // number; the resolver does not run in that case.
            AssertionHelper.AssertThat(errorCode)
                           .IsEqualTo(0)
                           .Return<SHTRIHDriverException>(errorCode, "Для команды '{0:X2}h' получен код ошибки: '{1:X2}h'".FillWith(returnedCommandCode, errorCode), null);

            var result = resolverFunction(responseReader);

            // Checked after the resolver, so trailing bytes fail the call even when a result was
            // built; every resolver must read the whole body.
            AssertionHelper.AssertFalse(responseReader.HasDataToRead)
                           .Return<SHTRIHDriverException>(255, "Нарушение протокола взаимодействия: после разбора ответа от устройства остались данные для чтения", null);

            return result;
        }
    }
}
