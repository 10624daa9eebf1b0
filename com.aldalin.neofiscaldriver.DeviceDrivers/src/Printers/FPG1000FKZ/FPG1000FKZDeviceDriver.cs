/*
 * Wraps a protocol implementation with typed printer operations, each turning its arguments into
 * string parameters plus a command code handed to one private SendCommand. SendCommand makes up to
 * three attempts and raises NotProcessedCommand on a Failed status so a subscriber can ask for a
 * resend. It returns only results whose status is Processed. Settings are read and written through
 * the same command with a name, an index and a value. Graphics need LoadGraphic's upload before
 * PrintGraphic prints the stored BUFFER.BMP, and the driver owns the protocol implementation and
 * disposes it.
 */
using System;
using System.Drawing;
using System.IO;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.DeviceInformation;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Settings;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Statuses;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ {
    public class FPG1000FKZDeviceDriver : IDisposable {
        /// <summary>
        /// Every command goes through this object; Dispose disposes it, so it should not be used
        /// once the driver is disposed.
        /// </summary>
        private readonly FPG1000FKZProtocolImplementation protocolImplementation;

        public FPG1000FKZDeviceDriver(FPG1000FKZProtocolImplementation protocolImplementation) {
            this.protocolImplementation = protocolImplementation;
        }

        public delegate void NotProcessedCommandEventHandler(object sender, FPG1000FKZFailedCommandResultEventArgs e);

        /// <summary>
        /// Raised synchronously from SendCommand each time the device answers Failed, before the
        /// Processed check; a handler sets Repeat on the args to have the same command sent again.
        /// </summary>
        public event NotProcessedCommandEventHandler NotProcessedCommand;

        public void PrintFreeText(string text, bool bold, bool italic, bool doubleHeight, bool underline, FPG1000FKZAlign align) {
            // Six flags follow the text as "1"/"0" strings; the alignment is sent as its numeric
            // enum value and the last flag is always "0".
            SendCommand(0x2A, text, Flag(bold), Flag(italic), Flag(doubleHeight), Flag(underline), Flag(align), Flag(false));
        }

        public void OpenNonFiscalDocument() {
            SendCommand(0x26);
        }

        public void CloseNonFiscalDocument() {
            SendCommand(0x27);
        }

        public FPG1000FKZByteStatus ReadStatus() {
            // Only the status part of the reply is returned; its parameters are discarded.
            return SendCommand(0x4A).Status;
        }

        public void Beep(int frequency, int duration) {
            SendCommand(0x50, frequency.ToString(), duration.ToString());
        }

        public FPG1000FKZDiagnosticInformation DiagnosticInformation() {
            // Same command 0x5A as IdentificationInformation; the two differ only in the
            // parameter, "1" here and "#" there, and each parses the reply's parameters into its
            // own type.
            FPG1000FKZCommandResult commandResult = SendCommand(0x5A, Flag(true));
            return new FPG1000FKZDiagnosticInformation(commandResult.Parameters);
        }

        public FPG1000FKZIdentificationInformation IdentificationInformation() {
            FPG1000FKZCommandResult commandResult = SendCommand(0x5A, "#");
            return new FPG1000FKZIdentificationInformation(commandResult.Parameters);
        }

        public void ServiceMode(string password) {
            SendCommand(0xFD, Flag(false), password);
        }

        public void LoadGraphic(Bitmap image) {
            // The width must be exactly 576 pixels, which is what the adapter's ExtractImage
            // produces (72 bytes × 8 bits).
            AssertionHelper.AssertTrue(image.Width == 576).Return("Ширина изображения должна быть 576 пикселей");

            // The upload is a sequence of 0xCB commands with skipLastSeparator set: START, the
            // Base64 chunks, STOPP and UPDATE. Then 0x7F with flag "1" and BUFFER.BMP follows, the
            // same name PrintGraphic sends with flag "0".
            SendCommand(0xCB, true, "START");

            using (var stream = new MemoryStream()) {
                // The whole bitmap, headers included, is serialized as BMP in memory and rewound
                // before chunking.
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                stream.Position = 0;

                // 162 is a multiple of 3, so each full chunk encodes to 216 Base64 characters with
                // no padding; only the last, shorter chunk may be padded. A 1000-byte stream, for
                // example, gives six 162-byte chunks and one of 28 bytes.
                int shiftOfPosition = 162;
                while (stream.Position < stream.Length) {
                    // Trims the final chunk so the buffer is never longer than the bytes that
                    // remain.
                    if (stream.Position + shiftOfPosition > stream.Length) {
                        shiftOfPosition = (int) (stream.Length - stream.Position);
                    }

                    var buffer = new byte[shiftOfPosition];
                    stream.Read(buffer, 0, shiftOfPosition);
                    SendCommand(0xCB, true, Convert.ToBase64String(buffer));
                }
            }

            SendCommand(0xCB, true, "STOPP");
            SendCommand(0xCB, true, "UPDATE");
            SendCommand(0x7F, Flag(true), "BUFFER.BMP");
        }

        public void PrintGraphic() {
            SendCommand(0x7F, Flag(false), "BUFFER.BMP");
        }

        public void FeedPaper(byte rows) {
            SendCommand(0x2C, rows.ToString());
        }

        public void CutPaper(bool fullCut) {
            // A fresh settings object serves only as a holder for the PaperCuttingType entry. Its
            // value is read from the device, then overwritten with "1" for a full cut or "0" for a
            // partial one and written back before 0x2E is sent.
            var settings = new FPG1000FKZDeviceSettings();
            ReadSetting(settings.PaperCuttingType);

            settings.PaperCuttingType.Value = Flag(fullCut);
            WriteSetting(settings.PaperCuttingType);
            SendCommand(0x2E);
        }

        public void ReadSetting(FPG1000FKZSetting setting) {
            // A read sends the name, the index (or "0" when it is null) and an empty value. The
            // reply's first parameter becomes the setting's value, so the reply must carry at
            // least one parameter.
            FPG1000FKZCommandResult commandResult = SendCommand(0xFF, setting.Name, (setting.Index ?? 0).ToString(), string.Empty);
            setting.Value = commandResult.Parameters[0];
        }

        public void ReadSettings(FPG1000FKZBaseSettings settings) {
            // Settings are read one command at a time in enumeration order; a failure stops the
            // loop and leaves later settings unread.
            foreach (FPG1000FKZSetting setting in settings) {
                ReadSetting(setting);
            }
        }

        public void WriteSetting(FPG1000FKZSetting setting) {
            // Same command as ReadSetting, with the setting's current value in place of the empty
            // string.
            SendCommand(0xFF, setting.Name, (setting.Index ?? 0).ToString(), setting.Value);
        }

        public void WriteSettings(FPG1000FKZBaseSettings settings) {
            foreach (FPG1000FKZSetting setting in settings) {
                WriteSetting(setting);
            }
        }

        public FPG1000FKZDeviceLastOperationInfo GetLastOperationInfo(string docNum, string docType) {
            // The leading "0" is fixed; the document number and type are passed through as given.
            FPG1000FKZCommandResult commandResult = SendCommand(0x7D, "0", docNum, docType);
            return new FPG1000FKZDeviceLastOperationInfo(commandResult.Parameters);
        }

        public FPG1000FKZDeviceLastOperationsInfo GetLastOperationsInfo() {
            FPG1000FKZCommandResult commandResult = SendCommand(0x7B, "3");
            return new FPG1000FKZDeviceLastOperationsInfo(commandResult.Parameters);
        }

        private FPG1000FKZCommandResult SendCommand(byte commandCode, params string[] parameters) {
            // Overload for commands whose last separator is not skipped.
            return SendCommand(commandCode, false, parameters);
        }

        private FPG1000FKZCommandResult SendCommand(byte commandCode, bool skipLastSeparator, params string[] parameters) {
            // Each attempt sends the command once. A null reply, or any status other than Failed
            // or Processed, is rejected by the assertions without a retry. A Failed reply is
            // retried only if a handler set Repeat; otherwise it falls through to the Processed
            // assertion and is rejected there. Three Failed replies with Repeat set end the loop
            // and throw NotSupportedException.
            const int REPEAT_ATTEMPTS_COUNT = 3;
            for (int attempt = 0; attempt < REPEAT_ATTEMPTS_COUNT; attempt++) {
                FPG1000FKZCommandResult result = protocolImplementation.SendCommand(commandCode, skipLastSeparator, parameters);
                AssertionHelper.AssertIsNotNull(result).Return("Не получен ответ от устройства");

                if (result.ErrorStatus == FPG1000FKZErrorStatus.Failed) {
                    // The args carry the original arguments so a handler can see which command
                    // failed; a new args object per attempt means Repeat starts false each time.
                    var e = new FPG1000FKZFailedCommandResultEventArgs(commandCode, skipLastSeparator, parameters, result);

                    OnNotProcessedCommand(e);

                    if (e.Repeat) {
                        continue;
                    }
                }

                AssertionHelper.AssertTrue(result.ErrorStatus == FPG1000FKZErrorStatus.Processed)
                               .Return("Получен НЕ положительный результат выполнения команды: ({0} {1}): {2}".FillWith(result.ErrorStatus, result.ErrorCode, result.ErrorMessage));

                return result;
            }

            throw new NotSupportedException("Превышено максимально допустимое количество повторов команды в статусе: {0}".FillWith(FPG1000FKZErrorStatus.Failed));
        }

        /// <summary>
        /// Booleans go to the device as "1" or "0".
        /// </summary>
        private static string Flag(bool source) {
            return source ? "1" : "0";
        }

        private static string Flag(FPG1000FKZAlign source) {
            // Convert.ToByte on the enum yields its underlying numeric value, which is sent as a
            // decimal string.
            return Convert.ToByte(source).ToString();
        }

        public void Dispose() {
            if (protocolImplementation != null) {
                protocolImplementation.Dispose();
            }
        }

        protected virtual void OnNotProcessedCommand(FPG1000FKZFailedCommandResultEventArgs e) {
            // Copying the delegate to a local avoids a null call if the last handler unsubscribes
            // between the check and the invocation.
            NotProcessedCommandEventHandler handler = NotProcessedCommand;
            if (handler != null) {
                handler(this, e);
            }
        }
    }
}
