/*
 * The settings dialog through the real form, as the tray menu opens it: it shows the stored
 * values, saves edited ones to the configuration file, refuses bad input with the form's message
 * and leaves the file alone on cancel. The dialog's message boxes are closed from a timer that
 * runs inside their modal loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using com.aldalin.neofiscaldriver.NeoFiscalDriver;
using com.aldalin.neofiscaldriver.NeoFiscalDriver.Classes.Settings;
using com.aldalin.neofiscaldriver.NeoFiscalDriver.Forms;
using DevExpress.XtraEditors;
using Xunit;

namespace NeoFiscalDriver.Tests
{
    public class SettingsDialogTests
    {
        /// <summary>
        /// The test host's own configuration file, read back as XML after a save to check what was
        /// written and compared as raw text to show that a cancel or a refused save wrote nothing.
        /// </summary>
        private static readonly string ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from these known values,
        /// both in memory and in the file that Save writes.
        /// </summary>
        public SettingsDialogTests()
        {
            var settings = ApplicationSettings.Default;
            settings.EmulatorType = "SHTRIH_M_FR_KZ";
            settings.HostBaudRate = 115200;
            settings.HostReadTimeout = 5000;
            settings.DevicePrinterDriverType = "DEFAULT";
            settings.DeviceBaudRate = 9600;
            settings.DeviceReadTimeout = 3000;
            settings.DeviceAccessPassword = "30";
            settings.DevicePrinterDriverSettings = "";
            settings.FiscalizationProxyType = "CUSTOM";
            settings.FiscalizationProxyCustomHttpAddress = "http://127.0.0.1:3128/";
            // The cashier list and default are chosen so the refused-save theory can detect a
            // partial save through the default ID staying "11".
            settings.FiscalizationCashierIDConfiguration = "1:11|2:22";
            settings.FiscalizationCashierDefaultID = "11";
            // Three numbers separated by semicolons; the dialog is expected to show them in the
            // credit, tare and card boxes in that order.
            settings.FiscalizationPaymentTypeNumbers = "2;3;4";
            ApplicationSettings.Save();
        }

        [Fact]
        public void TrayMenuOpensTheDialogWithTheStoredValues()
        {
            var shown = new List<object>();
            // The timer is started before the menu click because the test relies on the click
            // returning only after the dialog closes, so the values must be read from a tick
            // inside the dialog's own message loop.
            using (var trayIcon = Program.CreateTrayIcon())
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Ticks that come before the dialog exists simply wait for the next tick.
                    var form = Application.OpenForms.OfType<SettingsForm>().FirstOrDefault();
                    if (form == null)
                    {
                        return;
                    }
                    // Stopping first keeps a later tick from reading the values a second time
                    // while the form closes.
                    timer.Stop();
                    shown.AddRange(new object[]
                    {
                        Find<ComboBoxEdit>(form, "cbeEmulatorType").SelectedItem,
                        Find<ComboBoxEdit>(form, "cbeHostBaudRate").SelectedItem,
                        Find<SpinEdit>(form, "spHostReadTimeout").Value,
                        Find<ComboBoxEdit>(form, "cbeDeviceType").SelectedItem,
                        Find<ComboBoxEdit>(form, "cbeDeviceBaudRate").SelectedItem,
                        Find<SpinEdit>(form, "spDeviceReadTimeout").Value,
                        Find<TextEdit>(form, "teDevicePassword").Text,
                        Find<RadioGroup>(form, "rgProxyType").EditValue,
                        Find<PanelControl>(form, "pcProxyCustomHttp").Enabled,
                        Find<TextEdit>(form, "teProxyCustomHttpAddress").Text,
                        Find<SpinEdit>(form, "seProxyCustomHttpPort").Value,
                        Find<TextEdit>(form, "teCashiersList").Text,
                        Find<TextEdit>(form, "teCashiersDefault").Text,
                        Find<ComboBoxEdit>(form, "cbeCreditPaymentTypeNumber").EditValue,
                        Find<ComboBoxEdit>(form, "cbeTarePaymentTypeNumber").EditValue,
                        Find<ComboBoxEdit>(form, "cbeCardPaymentTypeNumber").EditValue
                    });
                    form.Close();
                };
                timer.Start();

                // The menu item is found by its caption; First throws if the tray menu has no such
                // item.
                trayIcon.ContextMenuStrip.Items.Cast<ToolStripItem>().First(x => x.Text == "Настройки").PerformClick();
            }

            Assert.Equal(new object[]
            {
                "SHTRIH_M_FR_KZ", 115200, 5000m, "DEFAULT", 9600, 3000m, "30",
                "CUSTOM", true, "127.0.0.1", 3128m, "1:11|2:22", "11", "2", "3", "4"
            }, shown);
        }

        [Fact]
        public void SaveWritesTheConfigurationFileAndCancelLeavesItAlone()
        {
            // Open shows the form without a modal loop, so the test can set fields and click
            // buttons directly.
            using (var form = Open())
            {
                Find<ComboBoxEdit>(form, "cbeEmulatorType").SelectedItem = "SHTRIH_FR_F_KZ";
                Find<ComboBoxEdit>(form, "cbeHostBaudRate").SelectedItem = 19200;
                Find<SpinEdit>(form, "spHostReadTimeout").Value = 7000;
                Find<ComboBoxEdit>(form, "cbeDeviceType").SelectedItem = "EPSONT88IV";
                Find<TextEdit>(form, "teDevicePassword").Text = "1234";
                Find<TextEdit>(form, "tePrinterSettings").Text = "Width=42";
                // Switching the proxy to DEFAULT should make the save write an empty custom
                // address, as checked below.
                Find<RadioGroup>(form, "rgProxyType").EditValue = "DEFAULT";
                Find<TextEdit>(form, "teCashiersDefault").Text = "22";
                Find<ComboBoxEdit>(form, "cbeCreditPaymentTypeNumber").EditValue = "4";
                Find<ComboBoxEdit>(form, "cbeCardPaymentTypeNumber").EditValue = "2";

                Find<SimpleButton>(form, "sbOk").PerformClick();

                // A successful OK hides the dialog rather than leaving it on screen.
                Assert.False(form.Visible);
            }

            // Each appSettings add element becomes a key to value entry; ToDictionary throws if a
            // key appears twice.
            var stored = XDocument.Load(ConfigurationFile).Descendants("appSettings").Elements("add")
                .ToDictionary(x => (string)x.Attribute("key"), x => (string)x.Attribute("value"));
            Assert.Equal("SHTRIH_FR_F_KZ", stored["EmulatorType"]);
            Assert.Equal("19200", stored["HostBaudRate"]);
            Assert.Equal("7000", stored["HostReadTimeout"]);
            Assert.Equal("EPSONT88IV", stored["DevicePrinterDriverType"]);
            Assert.Equal("1234", stored["DeviceAccessPassword"]);
            Assert.Equal("Width=42", stored["DevicePrinterDriverSettings"]);
            Assert.Equal("DEFAULT", stored["FiscalizationProxyType"]);
            Assert.Equal("", stored["FiscalizationProxyCustomHttpAddress"]);
            Assert.Equal("22", stored["FiscalizationCashierDefaultID"]);
            // Credit 4, tare left at 3 and card 2 are written back in credit, tare, card order,
            // giving "4;3;2".
            Assert.Equal("4;3;2", stored["FiscalizationPaymentTypeNumbers"]);

            // Raw text snapshot taken after the save, so the cancel below can be checked byte for
            // byte.
            var saved = File.ReadAllText(ConfigurationFile);
            using (var form = Open())
            {
                Assert.Equal("SHTRIH_FR_F_KZ", Find<ComboBoxEdit>(form, "cbeEmulatorType").SelectedItem);
                Assert.Equal("EPSONT88IV", Find<ComboBoxEdit>(form, "cbeDeviceType").SelectedItem);
                Assert.Equal("DEFAULT", Find<RadioGroup>(form, "rgProxyType").EditValue);
                // The custom proxy panel is disabled whenever the proxy type is not CUSTOM.
                Assert.False(Find<PanelControl>(form, "pcProxyCustomHttp").Enabled);
                Assert.Equal("4", Find<ComboBoxEdit>(form, "cbeCreditPaymentTypeNumber").EditValue);

                Find<TextEdit>(form, "teDevicePassword").Text = "9999";
                Find<SimpleButton>(form, "sbCancel").PerformClick();

                Assert.False(form.Visible);
            }
            // Cancel must leave both the file and the in-memory setting unchanged, even though the
            // password field was edited.
            Assert.Equal(saved, File.ReadAllText(ConfigurationFile));
            Assert.Equal("1234", ApplicationSettings.Default.DeviceAccessPassword);
        }

        [Theory]
        [InlineData("2", "2", "NONE", "", "Недопустимо указание одинаковых номеров для разных типов оплат", null)]
        [InlineData("2", "3", "CUSTOM", "bad host", "Адрес прокси задан некорректно", "teProxyCustomHttpAddress")]
        [InlineData("2", "3", "CUSTOM", "https://127.0.0.1", "Поддерживается только HTTP прокси", "teProxyCustomHttpAddress")]
        public void SaveRefusesBadInputWithTheFormsMessage(string credit, string tare, string proxyType, string proxyAddress, string message, string focused)
        {
            // Snapshot of the file before the attempt; a refused save must not change it.
            var before = File.ReadAllText(ConfigurationFile);
            using (var form = Open())
            {
                Find<ComboBoxEdit>(form, "cbeCreditPaymentTypeNumber").EditValue = credit;
                Find<ComboBoxEdit>(form, "cbeTarePaymentTypeNumber").EditValue = tare;
                Find<RadioGroup>(form, "rgProxyType").EditValue = proxyType;
                Find<TextEdit>(form, "teProxyCustomHttpAddress").Text = proxyAddress;
                // A valid change that would show up in the setting if the form saved part of the
                // input before refusing.
                Find<TextEdit>(form, "teCashiersDefault").Text = "33";

                // The error box is modal, so it has to be closed from inside its own loop; a
                // direct click would not return.
                var shown = ClickAndCloseMessageBox(form, Find<SimpleButton>(form, "sbOk"));

                Assert.Contains(message, shown);
                // A refused save keeps the dialog open for correction.
                Assert.True(form.Visible);
                // The duplicate payment number case passes null, so focus is checked only for the
                // two proxy address cases, where it must land on the address field.
                if (focused != null)
                {
                    Assert.Equal(focused, form.ActiveControl.Name);
                }
                form.Close();
            }
            Assert.Equal(before, File.ReadAllText(ConfigurationFile));
            // "11" is the constructor's value, proving that the "33" typed above was not applied.
            Assert.Equal("11", ApplicationSettings.Default.FiscalizationCashierDefaultID);
        }

        private static SettingsForm Open()
        {
            var form = new SettingsForm();
            form.Show();
            return form;
        }

        /// <summary>
        /// Searches all nested child controls by name; Single throws when the name matches no
        /// control or more than one, and the cast throws if the control has another type.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Clicks the button and returns the texts of the message box that the click shows, closing
        /// the box; empty when no box appeared.
        /// </summary>
        private static List<string> ClickAndCloseMessageBox(Form form, Button button)
        {
            var texts = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The box is any open form other than the settings form whose caption matches
                    // the error title.
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x != form && x.Text == "Ошибка");
                    if (box == null)
                    {
                        return;
                    }
                    timer.Stop();
                    // The box's text is read by reflection from every string field on its type, so
                    // the result can hold several strings and the caller only checks that the
                    // expected message is among them.
                    texts.AddRange(box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                        .Where(x => x.FieldType == typeof(string))
                        .Select(x => (string)x.GetValue(box)));
                    box.Close();
                };
                timer.Start();
                button.PerformClick();
            }
            return texts;
        }
    }
}
