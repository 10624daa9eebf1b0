/*
 * The program's resources: DefaultIcon, the icon of the tray and of the settings dialog, is a
 * blank 16x16 placeholder drawn in code.
 */
namespace com.aldalin.neofiscaldriver.NeoFiscalDriver.Properties
{
    using System.Drawing;

    internal class Resources
    {
        internal static Icon DefaultIcon
        {
            get
            {
                using (var bitmap = new Bitmap(16, 16))
                {
                    return Icon.FromHandle(bitmap.GetHicon());
                }
            }
        }
    }
}
