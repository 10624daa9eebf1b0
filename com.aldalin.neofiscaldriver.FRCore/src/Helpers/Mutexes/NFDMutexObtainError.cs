/*
 * Error codes for obtaining an NFD mutex, with NONE first as value 0. A second enum gives the
 * mutex kind, initialized or not initialized.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Mutexes
{
    public enum NFDMutexObtainError
    {
        NONE,
        SAME_KKM,
        SEVERAL_NOT_INITIALIZED_COPIES,
        UNKNOWN,
    }

    public enum NFDMutexType
    {
        INITIALIZED,
        NOT_INITIALIZED
    }
}
