/*
 * Stands in for the CUSTOM TG2480H kiosk printer (USB in the program; this simulator answers the
 * same bytes on a serial line, for a LibUsbDotNet stand-in that carries the bulk transfers there).
 * ESC/POS like the others, with its own commands: "DLE EOT 14h" answered with the 6-byte full
 * status (10h 0Fh, then paper, user, recoverable and unrecoverable error bytes, 0 = fine),
 * "GS r 1" and "ESC v" with 0, "FS B0h" with the ticket length, and its parameter counts.
 */
namespace DeviceSimulators
{
    public class Tg2480hSimulator : EscPosSimulator
    {
        public Tg2480hSimulator() : base("TG2480H", CodePage.Cp866)
        {
        }

        protected override int RealTimeStatus(int request)
        {
            if (request != 0x04)
                return -1;
            if (Port.ReadByte() == 0x14)
                Port.Write(0x10, 0x0F, (byte)(PaperOut ? 0x01 : 0), (byte)(CoverOpen ? 0x02 : 0), 0); // the sixth byte is the 0 returned here
            return 0;
        }

        protected override void HandleEsc(byte c)
        {
            switch (c)
            {
                case (byte)'K':
                case 0xC1:
                    Port.ReadByte();
                    break;
                case (byte)'0':
                    break;
                case (byte)'\\':
                    Port.ReadBytes(2);
                    break;
                default:
                    base.HandleEsc(c);
                    break;
            }
        }

        protected override void HandleGs(byte c)
        {
            switch (c)
            {
                case (byte)'r':
                    Port.ReadByte();
                    Port.Write(0);
                    break;
                case (byte)'p':
                case (byte)'$':
                case 0xE7:
                case 0xE8:
                    Port.ReadBytes(2);
                    break;
                case 0xF6:
                case 0xF8:
                    break;
                default:
                    base.HandleGs(c);
                    break;
            }
        }

        protected override void HandleFs(byte c)
        {
            switch (c)
            {
                case (byte)'P':
                    Port.ReadBytes(2);
                    break;
                case 0xB0:
                    Port.Write(0, 0);
                    break;
                case 0xC0:
                    Port.ReadBytes(5);
                    break;
                default:
                    base.HandleFs(c);
                    break;
            }
        }
    }
}
