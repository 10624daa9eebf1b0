/*
 * Device operating modes, where each value is ten times the mode number and sub-variants take the
 * values that follow, e.g. MODE_8_2 is 0x52 = 82 and MODE_15 is 0x96 = 150.
 */
namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums
{
    public enum Mode
    {
        MODE_1 = 0x0A,
        MODE_2 = 0x14,
        MODE_3 = 0x1E,
        MODE_4 = 0x28,
        MODE_5 = 0x32,
        MODE_6 = 0x3C,
        MODE_7 = 0x46,
        MODE_8_0 = 0x50,
        MODE_8_1 = 0x51,
        MODE_8_2 = 0x52,
        MODE_8_3 = 0x53,
        MODE_9 = 0x5A,
        MODE_10 = 0x64,
        MODE_11 = 0x6E,
        MODE_12 = 0x78,
        MODE_13_0 = 0x82,
        MODE_13_1 = 0x83,
        MODE_13_2 = 0x84,
        MODE_13_3 = 0x85,
        MODE_14_0 = 0x8C,
        MODE_14_1 = 0x8D,
        MODE_14_2 = 0x8E,
        MODE_14_3 = 0x8F,
        MODE_14_4 = 0x90,
        MODE_14_5 = 0x91,
        MODE_14_6 = 0x92,
        MODE_15 = 0x96
    }
}
