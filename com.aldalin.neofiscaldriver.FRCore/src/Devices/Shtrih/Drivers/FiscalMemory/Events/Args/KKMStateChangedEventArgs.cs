namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args
{
    /// <summary>
    /// Режим ККМ изменен (ONLINE, OFFLINE, блокировка)
    /// </summary>
    public class KKMStateChangedEventArgs : BaseStateChangedEventArgs, IHasKKMState
    {
        public KKMState KKM { get; private set; }

        public KKMStateChangedEventArgs(KKMState kkm)
        {
            KKM = kkm;
        }
    }
}
