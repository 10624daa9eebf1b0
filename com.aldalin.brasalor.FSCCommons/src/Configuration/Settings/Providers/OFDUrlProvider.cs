/*
 * Reads the consumer receipt address for a fiscal data operator from application settings, using
 * the key `ConsumerOFDUrl.` plus the operator code. When the setting is missing or empty, a
 * built-in default is returned. For an operator with code `KTC`, the key read is
 * `ConsumerOFDUrl.KTC`.
 */
using System.Configuration;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;

namespace com.aldalin.brasalor.FSCCommons.Classes.Configuration.Settings.Providers
{
    public class OFDUrlProvider
    {
        private const string DEFAULT_VALUE = "https://consumer.oofd.kz/";

        public string GetValue(OFDType ofdType)
        {
            // A null `ofdType` throws `NullReferenceException` here, before the settings are read.
            string value = ConfigurationManager.AppSettings[string.Format("ConsumerOFDUrl.{0}", ofdType.Code)];
            return value.IfEmpty(DEFAULT_VALUE);
        }
    }
}
