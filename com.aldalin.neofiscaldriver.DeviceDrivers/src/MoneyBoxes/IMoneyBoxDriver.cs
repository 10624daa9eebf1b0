/*
 * Contract for disposable drivers that open a numbered money box.
 */
namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.MoneyBoxes {
    using System;

    public interface IMoneyBoxDriver : IDisposable {

        void OpenMoneyBox(byte moneyBoxNumber);
    }
}
