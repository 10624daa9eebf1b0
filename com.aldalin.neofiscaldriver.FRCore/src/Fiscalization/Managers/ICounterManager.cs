/*
 * Holds a counter value typed as object, which can be read, set and reset.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
    public interface ICounterManager
    {
        object Value { get; set; }
        void Reset();
    }
}
