/*
 * Outcome codes for Initialize, where OK is 1, so 0 means VALIDATION_ERROR.
 */
namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes
{
    public enum InitializationStatus
    {
        VALIDATION_ERROR = 0,
        OK = 1,
        ERROR = 2
    }
}
