/*
 * A ResponseResult carrying two pulse-time bytes and a reserved byte array, with no logic.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    public class CashDrawerParameters : ResponseResult
    {
        public byte Время_открывающего_импульса { get; set; }
        public byte Время_закрывающего_импульса { get; set; }
        public byte[] Зарезервировано_F7 { get; set; }
    }
}
