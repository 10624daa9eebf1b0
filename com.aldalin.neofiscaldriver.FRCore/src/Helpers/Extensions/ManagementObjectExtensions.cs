/*
 * Reads a named WMI property as text.
 */
using System.Management;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.Extensions {
    public static class ManagementObjectExtensions {
        public static string ReadPropertyValue(this ManagementObject source, string propertyName) {
            try {
                return source.Properties[propertyName].Value.ToString();
            } catch (System.Exception) {
                // A missing property or a null Value both end here, so callers get an empty string
                // either way.
                return string.Empty;
            }
        }
    } 
}
