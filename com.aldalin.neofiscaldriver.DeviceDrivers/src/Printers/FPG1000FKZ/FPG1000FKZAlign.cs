namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ {
    public enum FPG1000FKZAlign : int {
        // По левому краю
        AlignLeft   = 0,

        // По центру
        AlignCenter = 1,

        // По правому краю
        AlignRight  = 2
    }
}
