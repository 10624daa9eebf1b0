namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes
{
    public enum InitializationStatus
    {
        Invalid = 0,
        Success = 1,
        Failure = 2
    }
}
