/*
 * Holds eight boolean properties, one for each of bits 0 to 7, each named as an unused bit and
 * carrying no behaviour.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public class AdditionalStatus
    {
        public bool Не_используется_BIT0 { get; set; }
        public bool Не_используется_BIT1 { get; set; }
        public bool Не_используется_BIT2 { get; set; }
        public bool Не_используется_BIT3 { get; set; }
        public bool Не_используется_BIT4 { get; set; }
        public bool Не_используется_BIT5 { get; set; }
        public bool Не_используется_BIT6 { get; set; }
        public bool Не_используется_BIT7 { get; set; }
    }
}
