/*
 * Byte-backed cut kinds, where None is 0, the default value.
 */
namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums
{
    public enum PaperCutType : byte
    {
        None = 0,
        Full = 1,
        Partial = 2
    }
}
