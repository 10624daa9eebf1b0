/*
 * Starts the program: logs the configuration, then stays in the tray until the exit item of the
 * tray menu is chosen. The settings item of the menu opens the settings dialog.
 */
namespace com.aldalin.neofiscaldriver.NeoFiscalDriver
{
    using System;
    using System.Windows.Forms;

    using com.aldalin.neofiscaldriver.ApplicationCommons.Application.Logging;
    using com.aldalin.neofiscaldriver.NeoFiscalDriver.Forms;
    using com.aldalin.neofiscaldriver.NeoFiscalDriver.Properties;

    public class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            CommonLogging<Program>.LogConfiguration(CommonLogging<Program>.ApplicationConfiguration);

            // The fiscal service is started here, before the tray icon appears, and disposed of
            // after the message loop ends.

            using (CreateTrayIcon())
            {
                Application.Run();
            }
        }

        public static NotifyIcon CreateTrayIcon()
        {
            var menu = new ContextMenuStrip();
            menu.Items.Add("Настройки", null, (sender, e) => ShowSettings());
            menu.Items.Add("Выход", null, (sender, e) => Application.Exit());

            return new NotifyIcon
            {
                Icon = Resources.DefaultIcon,
                Text = "NeoFiscalDriver",
                ContextMenuStrip = menu,
                Visible = true
            };
        }

        private static void ShowSettings()
        {
            using (var form = new SettingsForm())
            {
                form.ShowDialog();
            }
        }
    }
}
