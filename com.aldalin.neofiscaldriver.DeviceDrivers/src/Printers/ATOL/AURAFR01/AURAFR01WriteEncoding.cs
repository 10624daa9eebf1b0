/*
 * Defines the single-byte text encoding used for everything the printer driver writes. The
 * constructor registers a fixed table of 256 nullable code-point entries under the name
 * "AURAFR01Write" through the base class's TABLE method. That table is the primary way characters
 * are turned into bytes. For a small set of characters, the overridden fallback supplies a byte
 * directly, giving them a substitute output byte. The driver uses this encoding both through its
 * command writers and directly in PrintBoldString, so changing the table changes every byte of
 * printed text.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Helpers.Encodings;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.ATOL.AURAFR01
{
    public class AURAFR01WriteEncoding : AbstractNFDSBCEncoding
    {
        /// <summary>
        /// The name string passed to the base constructor identifies this encoding instance.
        /// </summary>
        public AURAFR01WriteEncoding() : base("AURAFR01Write")
        {
            // Eight entries per row over 32 rows gives exactly 256 code points, one for each value
            // a single byte can take. All entries are non-null, so no position in the table is
            // left unmapped. Adding, removing or reordering an entry shifts every later position,
            // so any edit must keep the count at 256.
            TABLE(
                new ushort?(0), new ushort?(9786), new ushort?(9787), new ushort?(9829), new ushort?(9830), new ushort?(9827), new ushort?(9824), new ushort?(8226),
                new ushort?(9688), new ushort?(9675), new ushort?(9689), new ushort?(9794), new ushort?(9792), new ushort?(9834), new ushort?(9835), new ushort?(9788),
                new ushort?(9658), new ushort?(9668), new ushort?(8597), new ushort?(8252), new ushort?(182), new ushort?(167), new ushort?(9644), new ushort?(8616),
                new ushort?(8593), new ushort?(8595), new ushort?(8594), new ushort?(8592), new ushort?(8735), new ushort?(8596), new ushort?(9650), new ushort?(9660),
                new ushort?(32), new ushort?(33), new ushort?(34), new ushort?(35), new ushort?(8470), new ushort?(37), new ushort?(38), new ushort?(39),
                new ushort?(40), new ushort?(41), new ushort?(42), new ushort?(43), new ushort?(44), new ushort?(45), new ushort?(46), new ushort?(47),
                new ushort?(48), new ushort?(49), new ushort?(50), new ushort?(51), new ushort?(52), new ushort?(53), new ushort?(54), new ushort?(55),
                new ushort?(56), new ushort?(57), new ushort?(58), new ushort?(59), new ushort?(60), new ushort?(61), new ushort?(62), new ushort?(63),
                new ushort?(64), new ushort?(65), new ushort?(66), new ushort?(67), new ushort?(68), new ushort?(69), new ushort?(70), new ushort?(71),
                new ushort?(72), new ushort?(73), new ushort?(74), new ushort?(75), new ushort?(76), new ushort?(77), new ushort?(78), new ushort?(79),
                new ushort?(80), new ushort?(81), new ushort?(82), new ushort?(83), new ushort?(84), new ushort?(85), new ushort?(86), new ushort?(87),
                new ushort?(88), new ushort?(89), new ushort?(90), new ushort?(91), new ushort?(92), new ushort?(93), new ushort?(94), new ushort?(95),
                new ushort?(96), new ushort?(97), new ushort?(98), new ushort?(99), new ushort?(100), new ushort?(101), new ushort?(102), new ushort?(103),
                new ushort?(104), new ushort?(105), new ushort?(106), new ushort?(107), new ushort?(108), new ushort?(109), new ushort?(110), new ushort?(111),
                new ushort?(112), new ushort?(113), new ushort?(114), new ushort?(115), new ushort?(116), new ushort?(117), new ushort?(118), new ushort?(119),
                new ushort?(120), new ushort?(121), new ushort?(122), new ushort?(123), new ushort?(124), new ushort?(125), new ushort?(126), new ushort?(8962),
                new ushort?(1040), new ushort?(1041), new ushort?(1042), new ushort?(1043), new ushort?(1044), new ushort?(1045), new ushort?(1046), new ushort?(1047),
                new ushort?(1048), new ushort?(1049), new ushort?(1050), new ushort?(1051), new ushort?(1052), new ushort?(1053), new ushort?(1054), new ushort?(1055),
                new ushort?(1056), new ushort?(1057), new ushort?(1058), new ushort?(1059), new ushort?(1060), new ushort?(1061), new ushort?(1062), new ushort?(1063),
                new ushort?(1064), new ushort?(1065), new ushort?(1066), new ushort?(1067), new ushort?(1068), new ushort?(1069), new ushort?(1070), new ushort?(1071),
                new ushort?(1072), new ushort?(1073), new ushort?(1074), new ushort?(1075), new ushort?(1076), new ushort?(1077), new ushort?(1078), new ushort?(1079),
                new ushort?(1080), new ushort?(1081), new ushort?(1082), new ushort?(1083), new ushort?(1084), new ushort?(1085), new ushort?(1086), new ushort?(1087),
                new ushort?(1240), new ushort?(1241), new ushort?(9619), new ushort?(9474), new ushort?(9508), new ushort?(9569), new ushort?(9570), new ushort?(9558),
                new ushort?(9557), new ushort?(9571), new ushort?(9553), new ushort?(9559), new ushort?(9565), new ushort?(9564), new ushort?(9563), new ushort?(9488),
                new ushort?(9492), new ushort?(9524), new ushort?(9516), new ushort?(9500), new ushort?(9472), new ushort?(9532), new ushort?(9566), new ushort?(9567),
                new ushort?(9562), new ushort?(9556), new ushort?(9577), new ushort?(9574), new ushort?(9568), new ushort?(9552), new ushort?(9580), new ushort?(9575),
                new ushort?(9576), new ushort?(9572), new ushort?(9573), new ushort?(9561), new ushort?(9560), new ushort?(9554), new ushort?(9555), new ushort?(9579),
                new ushort?(9578), new ushort?(9496), new ushort?(9484), new ushort?(1170), new ushort?(1171), new ushort?(8213), new ushort?(1178), new ushort?(1179),
                new ushort?(1088), new ushort?(1089), new ushort?(1090), new ushort?(1091), new ushort?(1092), new ushort?(1093), new ushort?(1094), new ushort?(1095),
                new ushort?(1096), new ushort?(1097), new ushort?(1098), new ushort?(1099), new ushort?(1100), new ushort?(1101), new ushort?(1102), new ushort?(1103),
                new ushort?(1186), new ushort?(1187), new ushort?(8364), new ushort?(1256), new ushort?(1257), new ushort?(1200), new ushort?(1201), new ushort?(1198),
                new ushort?(1199), new ushort?(8729), new ushort?(183), new ushort?(8730), new ushort?(36), new ushort?(1210), new ushort?(1211), new ushort?(160)
            );
        }

        /// <summary>
        /// Called with a character as a best-fit fallback and returns the byte to emit for it. Null
        /// means no substitute byte is defined here.
        /// </summary>
        protected override byte? EncodeBestFitFallback(char source)
        {
            // The characters U+0401, U+0451, U+0406, U+0456, U+018F and U+0259 each get their own
            // fixed byte. U+00AB and U+00BB both collapse to the same byte 0x22, so the two
            // characters cannot be told apart in the output.
            switch (source)
            {
                case (char)0x0401: return (byte)0x85;
                case (char)0x0451: return (byte)0xa5;
                case (char)0x0406: return (byte)0x49;
                case (char)0x0456: return (byte)0x69;
                case (char)0x018F: return (byte)0xb0;
                case (char)0x0259: return (byte)0xb1;
                case (char)0xAB: return (byte)0x22;
                case (char)0xBB: return (byte)0x22;
            }

            // Every character not listed above ends up here, so no fallback byte is supplied for
            // it.
            return null;
        }
    }
}
