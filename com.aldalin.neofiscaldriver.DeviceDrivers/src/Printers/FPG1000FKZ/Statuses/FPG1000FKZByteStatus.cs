/*
 * Decodes up to eight status bytes into boolean flags and checks the fixed bits along the way. The
 * constructor pairs each byte with a table of eight actions, one per bit, most significant bit
 * first. ProcessByte extracts each bit and hands it to its action. An action either stores the bit
 * in a property or asserts that the bit has its required value. The checks run while the flags are
 * being filled, so a failed check stops decoding and the constructor does not finish.
 */
using System;
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Validation.Assertions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Statuses
{
    public class FPG1000FKZByteStatus
    {
        public bool CoverOpen { get; private set; }
        public bool ErrorPrimary { get; private set; }
        public bool ErrorPrimaryFailureOfPrintingMechanism { get; private set; }
        public bool ErrorPrimaryInvalidCommandCode { get; private set; }
        public bool ErrorPrimarySyntaxError { get; private set; }
        public bool ErrorPrimaryInvalidCommand { get; private set; }
        public bool ErrorPrimaryOverflowDuringCommandExecution { get; private set; }
        public bool ReversingDocumentOpened { get; private set; }
        public bool NonFiscalDocumentOpened { get; private set; }
        public bool EjNearlyFull { get; private set; }
        public bool FiscalDocumentOpened { get; private set; }
        public bool EjFull { get; private set; }
        public bool PaperNearEnd { get; private set; }
        public bool ErrorPrimaryPaperEnd { get; private set; }
        public bool ErrorSecondary { get; private set; }
        public bool ErrorSecondaryFiscalMemoryFull { get; private set; }
        public bool FiscalMemoryNearlyEnd { get; private set; }
        public bool SerialNumberAndFiscalMemoryNumberSet { get; private set; }
        public bool VatNumberSet { get; private set; }
        public bool ErrorSecondaryFiscalMemoryWriteError { get; private set; }
        public bool VatIsSetAtLeastOnce { get; private set; }
        public bool KkmIsFiscalized { get; private set; }
        public bool FiscalMemoryFormatted { get; private set; }

        public FPG1000FKZByteStatus(IList<byte> statusBytes)
        {
            // Row i handles status byte i, and column j handles bit 7-j. Every row starts with
            // AssertTrueBit, so bit 7 of each byte must be set. Rows 3, 6 and 7 carry no flags at
            // all, so every other bit in those bytes must be clear.
            Action<Bit, bool>[][] bytesActions =
            {
                new Action<Bit, bool>[]
                {
                    (bit, value) => AssertTrueBit(bit, value), (bit, value) => CoverOpen = value,
                    (bit, value) => ErrorPrimary = value, (bit, value) => ErrorPrimaryFailureOfPrintingMechanism = value,
                    (bit, value) => AssertFalseBit(bit,value) , (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => ErrorPrimaryInvalidCommandCode = value,
                    (bit, value) => ErrorPrimarySyntaxError = value,
                },
                new Action<Bit, bool>[]
                {
                    (bit, value) => AssertTrueBit(bit, value), (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => ErrorPrimaryInvalidCommand = value,
                    (bit, value) => ErrorPrimaryOverflowDuringCommandExecution = value
                },
                new Action<Bit, bool>[]
                {
                    (bit, value) => AssertTrueBit(bit, value), (bit, value) => ReversingDocumentOpened = value,
                    (bit, value) => NonFiscalDocumentOpened = value, (bit, value) => EjNearlyFull = value,
                    (bit, value) => FiscalDocumentOpened = value, (bit, value) => EjFull = value,
                    (bit, value) => PaperNearEnd = value, (bit, value) => ErrorPrimaryPaperEnd = value
                },
                new Action<Bit, bool>[]
                {
                    (bit, value) => AssertTrueBit(bit, value), (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value)
                },
                new Action<Bit, bool>[]
                {
                    (bit, value) => AssertTrueBit(bit, value), (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => ErrorSecondary = value, (bit, value) => ErrorSecondaryFiscalMemoryFull = value,
                    (bit, value) => FiscalMemoryNearlyEnd = value, (bit, value) => SerialNumberAndFiscalMemoryNumberSet = value,
                    (bit, value) => VatNumberSet = value, (bit, value) => ErrorSecondaryFiscalMemoryWriteError = value
                },
                new Action<Bit, bool>[]
                {
                    (bit, value) => AssertTrueBit(bit, value), (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => VatIsSetAtLeastOnce = value, (bit, value) => KkmIsFiscalized = value, (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => FiscalMemoryFormatted = value, (bit, value) => AssertFalseBit(bit,value)
                },
                new Action<Bit, bool>[]
                {
                    (bit, value) => AssertTrueBit(bit, value), (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value)
                },
                new Action<Bit, bool>[]
                {
                    (bit, value) => AssertTrueBit(bit, value), (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value),
                    (bit, value) => AssertFalseBit(bit,value), (bit, value) => AssertFalseBit(bit,value)
                },
            };
            // Only statusBytes.Count bytes are decoded, and properties for missing bytes keep
            // their default false. A ninth byte has no row in the table and indexing it throws.
            for (int i = 0; i < statusBytes.Count; i++)
            {
                var byteValue = statusBytes[i];
                var byteActions = bytesActions[i];
                ProcessByte(byteValue, byteActions);
            }
        }

        /// <summary>
        /// Calls each action with a mask built from a literal and the bit's value. Status byte 0xC0
        /// in row 0 passes the bit 7 check and sets CoverOpen to true. Its bits 3 and 2 are clear,
        /// so those checks also pass, and every other flag in that row becomes false.
        /// </summary>
        private static void ProcessByte(byte oneByte, params Action<Bit, bool>[] bitsActions)
        {
            if (bitsActions.Length != 8)
            {
                throw new ArgumentException("bitsActions");
            }

            bitsActions[0]((Bit)0x80, BitValue(oneByte, Bit._7));
            bitsActions[1]((Bit)0x40, BitValue(oneByte, Bit._6));
            bitsActions[2]((Bit)0x20, BitValue(oneByte, Bit._5));
            bitsActions[3]((Bit)0x10, BitValue(oneByte, Bit._4));
            bitsActions[4]((Bit)0x08, BitValue(oneByte, Bit._3));
            bitsActions[5]((Bit)0x04, BitValue(oneByte, Bit._2));
            bitsActions[6]((Bit)0x02, BitValue(oneByte, Bit._1));
            bitsActions[7]((Bit)0x01, BitValue(oneByte, Bit._0));
        }

        private static void AssertTrueBit(Bit bit, bool value)
        {
            AssertBit(bit, value, true);
        }

        private static void AssertFalseBit(Bit bit, bool value)
        {
            AssertBit(bit, value, false);
        }

        /// <summary>
        /// The message reports the mask and whether the bit had to be ON or OFF. Because
        /// ProcessByte goes from bit 7 downward, the first mismatching bit stops the decoding.
        /// </summary>
        private static void AssertBit(Bit bit, bool value, bool assertValue)
        {
            AssertionHelper.AssertThat(value).IsEqualTo(assertValue).Return<com.aldalin.brasalor.Commons.Validation.Exceptions.AssertionException>("FPG1000FKZ: Device response assertion failed - bit {0} should be fixed to {1}".FillWith(bit, assertValue ? "ON" : "OFF"));
        }

        /// <summary>
        /// True only when every bit of the mask is set. With 0xA0 and mask 0x20, 0xA0 &amp; 0x20 =
        /// 0x20, which matches the mask, so the result is true.
        /// </summary>
        private static bool BitValue(byte oneByte, Bit bit)
        {
            var bitMask = (byte)bit;
            return (oneByte & bitMask) == bitMask;
        }
    }
}
