/*
 * Translates between bytes and Unicode characters for the printer's single-byte code page. It
 * hands a 256-entry table to the base encoding class, where the position of each entry is the byte
 * value. For characters the table does not hold, the best-fit fallback names a byte whose table
 * entry is a look-alike, and returns null when it has none. The lower 128 entries map each byte to
 * the code point with the same number, so plain ASCII text passes through unchanged.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers.Encodings;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.RP328.Encodings {
    public class RongtaRP328KazakhstanEncoding : AbstractNFDSBCEncoding {
        /// <summary>
        /// The base constructor receives the display name, and the body then fills the table with
        /// TABLE. Order is the whole contract here: the n-th argument is the code point for byte n,
        /// counting from zero. Removing or inserting one value would shift every later byte and
        /// misprint all characters above that point. The trailing hex comment on each entry gives
        /// the byte it belongs to, so keep the two in step when editing.
        /// </summary>
        public RongtaRP328KazakhstanEncoding() : base("Rongta RP328 Kazakhstan") {TABLE(
            0x0000,   //00
            0x0001,   //01
            0x0002,   //02
            0x0003,   //03
            0x0004,   //04
            0x0005,   //05
            0x0006,   //06
            0x0007,   //07
            0x0008,   //08
            0x0009,   //09
            0x000A,   //0A
            0x000B,   //0B
            0x000C,   //0C
            0x000D,   //0D
            0x000E,   //0E
            0x000F,   //0F
            0x0010,   //10
            0x0011,   //11
            0x0012,   //12
            0x0013,   //13
            0x0014,   //14
            0x0015,   //15
            0x0016,   //16
            0x0017,   //17
            0x0018,   //18
            0x0019,   //19
            0x001A,   //1A
            0x001B,   //1B
            0x001C,   //1C
            0x001D,   //1D
            0x001E,   //1E
            0x001F,   //1F
            0x0020,   //20
            0x0021,   //21
            0x0022,   //22
            0x0023,   //23
            0x0024,   //24
            0x0025,   //25
            0x0026,   //26
            0x0027,   //27
            0x0028,   //28
            0x0029,   //29
            0x002A,   //2A
            0x002B,   //2B
            0x002C,   //2C
            0x002D,   //2D
            0x002E,   //2E
            0x002F,   //2F
            0x0030,   //30
            0x0031,   //31
            0x0032,   //32
            0x0033,   //33
            0x0034,   //34
            0x0035,   //35
            0x0036,   //36
            0x0037,   //37
            0x0038,   //38
            0x0039,   //39
            0x003A,   //3A
            0x003B,   //3B
            0x003C,   //3C
            0x003D,   //3D
            0x003E,   //3E
            0x003F,   //3F
            0x0040,   //40
            0x0041,   //41
            0x0042,   //42
            0x0043,   //43
            0x0044,   //44
            0x0045,   //45
            0x0046,   //46
            0x0047,   //47
            0x0048,   //48
            0x0049,   //49
            0x004A,   //4A
            0x004B,   //4B
            0x004C,   //4C
            0x004D,   //4D
            0x004E,   //4E
            0x004F,   //4F
            0x0050,   //50
            0x0051,   //51
            0x0052,   //52
            0x0053,   //53
            0x0054,   //54
            0x0055,   //55
            0x0056,   //56
            0x0057,   //57
            0x0058,   //58
            0x0059,   //59
            0x005A,   //5A
            0x005B,   //5B
            0x005C,   //5C
            0x005D,   //5D
            0x005E,   //5E
            0x005F,   //5F
            0x0060,   //60
            0x0061,   //61
            0x0062,   //62
            0x0063,   //63
            0x0064,   //64
            0x0065,   //65
            0x0066,   //66
            0x0067,   //67
            0x0068,   //68
            0x0069,   //69
            0x006A,   //6A
            0x006B,   //6B
            0x006C,   //6C
            0x006D,   //6D
            0x006E,   //6E
            0x006F,   //6F
            0x0070,   //70
            0x0071,   //71
            0x0072,   //72
            0x0073,   //73
            0x0074,   //74
            0x0075,   //75
            0x0076,   //76
            0x0077,   //77
            0x0078,   //78
            0x0079,   //79
            0x007A,   //7A
            0x007B,   //7B
            0x007C,   //7C
            0x007D,   //7D
            0x007E,   //7E
            0x007F,   //7F
            0x0410,   //80
            0x0411,   //81
            0x0412,   //82
            0x0413,   //83
            0x0414,   //84
            0x0415,   //85
            0x0416,   //86
            0x0417,   //87
            0x0418,   //88
            0x0419,   //89
            0x041A,   //8A
            0x041B,   //8B
            0x041C,   //8C
            0x041D,   //8D
            0x041E,   //8E
            0x041F,   //8F
            0x0420,   //90
            0x0421,   //91
            0x0422,   //92
            0x0423,   //93
            0x0424,   //94
            0x0425,   //95
            0x0426,   //96
            0x0427,   //97
            0x0428,   //98
            0x0429,   //99
            0x042A,   //9A
            0x042B,   //9B
            0x042C,   //9C
            0x042D,   //9D
            0x042E,   //9E
            0x042F,   //9F
            0x0430,   //A0
            0x0431,   //A1
            0x0432,   //A2
            0x0433,   //A3
            0x0434,   //A4
            0x0435,   //A5
            0x0436,   //A6
            0x0437,   //A7
            0x0438,   //A8
            0x0439,   //A9
            0x043A,   //AA
            0x043B,   //AB
            0x043C,   //AC
            0x043D,   //AD
            0x043E,   //AE
            0x043F,   //AF
            0x04D8,   //B0
            0x04D9,   //B1
            0x00A0,   //B2
            0x2502,   //B3
            0x2524,   //B4
            0x2561,   //B5
            0x2562,   //B6
            0x2556,   //B7
            0x2555,   //B8
            0x2563,   //B9
            0x2551,   //BA
            0x2557,   //BB
            0x255D,   //BC
            0x255C,   //BD
            0x255B,   //BE
            0x2510,   //BF
            0x2514,   //C0
            0x2534,   //C1
            0x252C,   //C2
            0x251C,   //C3
            0x2500,   //C4
            0x253C,   //C5
            0x255E,   //C6
            0x255F,   //C7
            0x255A,   //C8
            0x2554,   //C9
            0x2569,   //CA
            0x2566,   //CB
            0x2560,   //CC
            0x2550,   //CD
            0x256C,   //CE
            0x2567,   //CF
            0x2568,   //D0
            0x2564,   //D1
            0x2565,   //D2
            0x2559,   //D3
            0x2558,   //D4
            0x2552,   //D5
            0x2553,   //D6
            0x256B,   //D7
            0x256A,   //D8
            0x2518,   //D9
            0x2261,   //DA
            0x0492,   //DB
            0x0493,   //DC
            0x2015,   //DD
            0x049A,   //DE
            0x049B,   //DF
            0x0440,   //E0
            0x0441,   //E1
            0x0442,   //E2
            0x0443,   //E3
            0x0444,   //E4
            0x0445,   //E5
            0x0446,   //E6
            0x0447,   //E7
            0x0448,   //E8
            0x0449,   //E9
            0x044A,   //EA
            0x044B,   //EB
            0x044C,   //EC
            0x044D,   //ED
            0x044E,   //EE
            0x044F,   //EF
            0x04A2,   //F0
            0x04A3,   //F1
            0x04AF,   //F2
            0x04E8,   //F3
            0x04E9,   //F4
            0x04B0,   //F5
            0x04B1,   //F6
            0x04AE,   //F7
            0x20AC,   //F8
            0x0000,   //F9
            0x0000,   //FA
            0x0000,   //FB
            0x0000,   //FC
            0x0000,   //FD
            0x04BA,   //FE
            0x04BB    //FF
        );}

        /// <summary>
        /// Gives a printable byte for a character that the table does not contain, or null when no
        /// substitute is listed. The bytes returned here are chosen so that their own table entries
        /// look like the requested character. As a result, decoding the printed byte afterwards
        /// gives the substitute, not the original character.
        /// </summary>
        protected override byte? EncodeBestFitFallback(char source) {
            // The char is cast to uint so each case can be written as a Unicode code point.
            switch  ((uint) source) {
                // Worked example: the capital letter with code point 0x0401 is sent as byte 0x85.
                // Looking up 0x85 in the table gives back 0x0415. That means a round trip turns
                // the letter into its look-alike and does not restore the original.
                case     0x0401: return 0x85;    //CYRILLIC CAPITAL LETTER IO -> CYRILLIC CAPITAL LETTER IE
                case     0x0451: return 0xA5;    //CYRILLIC SMALL LETTER IO -> CYRILLIC SMALL LETTER IE
                case     0x0406: return 0x49;    //CYRILLIC CAPITAL LETTER BYELORUSSIAN-UKRAINIAN I -> LATIN CAPITAL LETTER I
                case     0x0456: return 0x69;    //CYRILLIC SMALL LETTER BYELORUSSIAN-UKRAINIAN I -> LATIN SMALL LETTER I
                // Bytes 0xB0 and 0xB1 are the table's two schwa entries. This lets the Latin schwa
                // code points print with the same glyphs as the Cyrillic ones.
                case     0x018F: return 0xB0;    //LATIN CAPITAL LETTER SCHWA -> CYRILLIC CAPITAL LETTER SCHWA
                case     0x0259: return 0xB1;    //LATIN SMALL LETTER SCHWA -> CYRILLIC SMALL LETTER SCHWA
                // Both angle-quote directions collapse to the same ASCII byte 0x22, so the
                // direction of the quote is lost on paper.
                case     0x00AB: return 0x22;    //quotedbl
                case     0x00BB: return 0x22;    //quotedbl
                // The numero sign is printed as byte 0x23, whose table entry is its plain ASCII
                // neighbour.
                case     0x2116: return 0x23;    //numbersign
            }
            // Reached for every code point without a case above. What the caller does with null is
            // up to the base class.
            return null;
        }
    }
}
