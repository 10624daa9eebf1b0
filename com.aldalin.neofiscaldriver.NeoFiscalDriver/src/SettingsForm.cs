/*
 * Fills a settings dialog from ApplicationSettings.Default when the form loads, and writes the
 * edited values back when the save button is clicked. The constructor wraps the list builders
 * below in EnumerationCache objects. The Load handler binds those lists to the combo boxes and
 * only then selects the stored values. On save, duplicate payment type numbers or a custom proxy
 * that is not a valid HTTP URI raise ValidationException before any setting is assigned; the
 * handler then focuses the offending control and shows the message. The proxy radio group switches
 * the custom proxy panel on and off.
 */
namespace com.aldalin.neofiscaldriver.NeoFiscalDriver.Forms
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Windows.Forms;
    using System.Linq;

    using com.aldalin.brasalor.Commons.DataCache;
    using com.aldalin.brasalor.Commons.Helpers.Objects;
    using com.aldalin.brasalor.Commons.Logging;
    using com.aldalin.brasalor.Commons.Validation.Assertions;
    using com.aldalin.brasalor.Commons.Validation.Exceptions;

    using com.aldalin.neofiscaldriver.ApplicationCommons.Application.Logging;
    using com.aldalin.neofiscaldriver.ApplicationCommons.Helpers;
    using com.aldalin.neofiscaldriver.ApplicationCommons.XtraEditors;
    using com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
    using com.aldalin.neofiscaldriver.NeoFiscalDriver.Properties;
    using com.aldalin.neofiscaldriver.NeoFiscalDriver.Classes.Settings;

    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors;

    public partial class SettingsForm : Form
    {
        protected EnumerationCache<string> EmulatorTypeDataSource { get; set; }

        protected EnumerationCache<string> DeviceTypeDataSource { get; set; }

        protected IEnumerable<string> COMPortDataSource { get; set; }

        protected IEnumerable<int> BaudRateDataSource { get; set; }

        /// <summary>
        /// Order matters: element i pairs with the i-th ';'-separated field of
        /// FiscalizationPaymentTypeNumbers, both on load and on save (credit, tare, card).
        /// </summary>
        protected ComboBoxEdit[] PaymentTypeNumberControls { get; set; }

        public SettingsForm()
        {
            InitializeComponent();

            EmulatorTypeDataSource = new EnumerationCache<string>(InitializeEmulatorTypeDataSource);
            DeviceTypeDataSource = new EnumerationCache<string>(InitializeDeviceTypeDataSource);
            COMPortDataSource = new EnumerationCache<string>(InitializeCOMPortDataSource);
            BaudRateDataSource = new EnumerationCache<int>(InitializeBaudRateDataSource);

            PaymentTypeNumberControls = new ComboBoxEdit[] 
            { 
                cbeCreditPaymentTypeNumber, 
                cbeTarePaymentTypeNumber, 
                cbeCardPaymentTypeNumber 
            };
        }

        protected IEnumerable<string> InitializeEmulatorTypeDataSource()
        {
            return EmulatorType.Values
                .Select(x => x.Code)
                .OrderBy(x => x)
                .ToList();
        }

        protected IEnumerable<string> InitializeDeviceTypeDataSource()
        {
            // PrinterDriverType.FILE is left out, so it can never be picked or saved from this
            // dialog.
            return
                PrinterDriverType.Values
                    .Except(new PrinterDriverType[] { PrinterDriverType.FILE })
                    .Select(x => x.Code)
                    .OrderBy(x => x)
                    .ToList();
        }
        
        protected IEnumerable<string> InitializeCOMPortDataSource()
        {
            // Ports come from SerialPort.GetPortNames, so the list shows only ports present on
            // this machine.
            return SerialPort.GetPortNames().OrderAsNumeric("COM").ToList();
        }
        
        protected IEnumerable<int> InitializeBaudRateDataSource()
        {
            // Save casts SelectedItem to int, so this list must hold ints, not strings.
            return new int[] { 2400, 4800, 9600, 19200, 38400, 57600, 115200 }
                .OrderBy(x => x)
                .ToList();
        }

        private void SettingsForm_Load(object sender, EventArgs e)
        {
            // Binding comes first because InitializeDefaults selects stored values among the items
            // bound here.
            InitializeDataSources();
            InitializeDefaults();
        }

        private void InitializeDataSources()
        {
            cbeEmulatorType.SetDataSource(EmulatorTypeDataSource);
            // The host and device COM combos share one COMPortDataSource instance, as do the two
            // baud rate combos below.
            cbeHostCOMName.SetDataSource(COMPortDataSource);
            cbeHostBaudRate.SetDataSource(BaudRateDataSource);

            cbeDeviceType.SetDataSource(DeviceTypeDataSource);
            cbeDeviceCOMName.SetDataSource(COMPortDataSource);
            cbeDeviceBaudRate.SetDataSource(BaudRateDataSource);
        }
        
        protected void InitializeDefaults()
        {
            cbeEmulatorType.SelectedItem = ApplicationSettings.Default.EmulatorType;
            cbeHostCOMName.SelectedItem = ApplicationSettings.Default.HostCOMPortName;
            cbeHostBaudRate.SelectedItem = ApplicationSettings.Default.HostBaudRate;
            spHostReadTimeout.Value = ApplicationSettings.Default.HostReadTimeout;

            cbeDeviceType.SelectedItem = ApplicationSettings.Default.DevicePrinterDriverType;
            cbeDeviceCOMName.SelectedItem = ApplicationSettings.Default.DeviceCOMPortName;
            cbeDeviceBaudRate.SelectedItem = ApplicationSettings.Default.DeviceBaudRate;
            spDeviceReadTimeout.Value = ApplicationSettings.Default.DeviceReadTimeout;

            teDevicePassword.Text = ApplicationSettings.Default.DeviceAccessPassword;
            tePrinterSettings.Text = ApplicationSettings.Default.DevicePrinterDriverSettings;

            if (ApplicationSettings.Default.FiscalizationProxyCustomHttpAddress.IsNotEmpty())
            {
                var uri = new Uri(ApplicationSettings.Default.FiscalizationProxyCustomHttpAddress);
                
                teProxyCustomHttpAddress.Text = uri.Host;
                seProxyCustomHttpPort.Value = uri.Port;
            }

            // A changed EditValue raises rgProxyType_EditValueChanged, which enables or disables
            // the custom proxy panel to match.
            rgProxyType.EditValue = ProxyType.GetByCode(ApplicationSettings.Default.FiscalizationProxyType).Code;
            
            teCashiersList.Text = ApplicationSettings.Default.FiscalizationCashierIDConfiguration;
            teCashiersDefault.Text = ApplicationSettings.Default.FiscalizationCashierDefaultID;

            // With the designer defaults the stored string reads "2;3;4", so credit gets "2", tare
            // "3" and card "4".
            var paymentTypeNumbers = ApplicationSettings.Default.FiscalizationPaymentTypeNumbers.Split(';');
            for (var i = 0; i < PaymentTypeNumberControls.Length; i++)
            {
                PaymentTypeNumberControls[i].EditValue = paymentTypeNumbers[i];
            }
        }

        private void sbOk_Click(object sender, EventArgs e)
        {
            try
            {
                Log.Info("Сохраняем изменения в конфигурационном файле приложения");

                // With credit "2", tare "2" and card "4", the group for "2" has two members, so
                // the assertion fails; null means there is no control to focus.
                AssertionHelper.AssertIsEmpty(
                    PaymentTypeNumberControls.GroupBy(x => x.EditValue).Where(x => x.Count() > 1)
                ).Return("Недопустимо указание одинаковых номеров для разных типов оплат", null);

                string fiscalizationProxyCustomHttpAddress = String.Empty;
                // For any other proxy type the address is saved as an empty string.
                if ((string)rgProxyType.EditValue == ProxyType.CUSTOM.Code)
                {
                    var uri = ConstructProxyUrl(teProxyCustomHttpAddress.Text, (int)seProxyCustomHttpPort.Value);

                    AssertionHelper.AssertIsNotEmpty(uri).Return("Адрес прокси задан некорректно", teProxyCustomHttpAddress);
                    AssertionHelper.AssertThat(uri.Scheme).IsEqualTo(Uri.UriSchemeHttp).Return("Поддерживается только HTTP прокси", teProxyCustomHttpAddress);

                    // AbsoluteUri is the form that InitializeDefaults parses back with new Uri.
                    fiscalizationProxyCustomHttpAddress = uri.AbsoluteUri;
                }

                ApplicationSettings.Default.EmulatorType = (string)cbeEmulatorType.SelectedItem;
                ApplicationSettings.Default.HostCOMPortName = (string)cbeHostCOMName.SelectedItem;
                ApplicationSettings.Default.HostBaudRate = (int)cbeHostBaudRate.SelectedItem;
                // The spin edit yields a decimal. IsFloatValue is false in the designer, so the
                // cast loses nothing.
                ApplicationSettings.Default.HostReadTimeout = (int)spHostReadTimeout.Value;

                ApplicationSettings.Default.DevicePrinterDriverType = (string)cbeDeviceType.SelectedItem;
                ApplicationSettings.Default.DeviceCOMPortName = (string)cbeDeviceCOMName.SelectedItem;
                ApplicationSettings.Default.DeviceBaudRate = (int)cbeDeviceBaudRate.SelectedItem;
                ApplicationSettings.Default.DeviceReadTimeout = (int)spDeviceReadTimeout.Value;
                
                ApplicationSettings.Default.DeviceAccessPassword = teDevicePassword.Text;
                ApplicationSettings.Default.DevicePrinterDriverSettings = tePrinterSettings.Text;

                ApplicationSettings.Default.FiscalizationProxyType = ProxyType.GetByCode((string)rgProxyType.EditValue).Code;
                ApplicationSettings.Default.FiscalizationProxyCustomHttpAddress = fiscalizationProxyCustomHttpAddress;
                
                ApplicationSettings.Default.FiscalizationCashierIDConfiguration = teCashiersList.Text;
                ApplicationSettings.Default.FiscalizationCashierDefaultID = teCashiersDefault.Text;

                // Joined in control order, so the Split in InitializeDefaults reads it back, e.g.
                // "2;3;4".
                ApplicationSettings.Default.FiscalizationPaymentTypeNumbers = string.Join(";", PaymentTypeNumberControls.Select(x => x.EditValue));
                
                ApplicationSettings.Save();

                CommonLogging<Program>.LogConfiguration(CommonLogging<Program>.ApplicationConfiguration);

                // Only reached when no assertion threw, so a failed validation leaves the dialog
                // open with the entered values.
                Close();
            }
            catch (ValidationException ex)
            {
                (ex.Context as Control)?.Focus();

                // The control passed to Return comes back as ex.Context and gets focus above. For
                // the duplicate number check it is null, so no control is focused.
                MessageBox.Show(ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void sbCancel_Click(object sender, EventArgs e)
        {
            // Closes without writing any settings. The designer also makes this button the form's
            // CancelButton.
            Close();
        }

        private void rgProxyType_EditValueChanged(object sender, EventArgs e)
        {
            // Only CUSTOM enables the panel. sbOk_Click also reads the address fields only for
            // CUSTOM, so disabled contents are never saved.
            pcProxyCustomHttp.Enabled = (string)rgProxyType.EditValue == ProxyType.CUSTOM.Code;
        }

        /// <summary>
        /// Any exception while parsing the text or setting the port becomes null, which sbOk_Click
        /// reports as a bad proxy address.
        /// </summary>
        private static Uri ConstructProxyUrl(string url, int port)
        {
            try
            {
                var builder = new UriBuilder(url)
                {
                    Port = port
                };

                return builder.Uri;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
