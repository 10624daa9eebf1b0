/*
 * Carries optional customer email, phone and BIN strings, which a complex operation request holds
 * in its ExtensionOptions property.
 */
using System;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.ExtensionOptions
{
    [Serializable]
    public class ExtensionOption
    {

        public String CustomerEmail { get; set; }

        public String CustomerPhone { get; set; }

        public String CustomerBIN { get; set; }

    }
}
