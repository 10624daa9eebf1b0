namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public class PrinterStatus
    {
        public bool Не_используется_BIT0 { get; set; }
        public bool Не_используется_BIT1 { get; set; }
        // 03 – Крышка ККТ открыта.
        public bool Крышка_ККТ_открыта { get; set; }
        // 04 – Осуществляется движение бумаги с панели управления.
        public bool Осуществляется_движение_бумаги_с_панели_управления { get; set; }
        public bool Не_используется_BIT4 { get; set; }
        // 06 – Печать остановлена из-за конца бумаги.
        public bool Печать_остановлена_из_за_конца_бумаги { get; set; }
        // 07 – Ошибка.
        public bool Ошибка { get; set; }
        public bool Не_используется_BIT7 { get; set; }
    }
}
