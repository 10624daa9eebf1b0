/*
 * Device sub-modes, where each value is ten times its suffix, e.g. 0x32 = 50.
 */
namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums
{
    public enum SubMode
    {
        SUBMODE_0 = 0x00,
        SUBMODE_1 = 0x0A,
        SUBMODE_2 = 0x14,
        SUBMODE_3 = 0x1E,
        SUBMODE_5 = 0x32
    }
}
