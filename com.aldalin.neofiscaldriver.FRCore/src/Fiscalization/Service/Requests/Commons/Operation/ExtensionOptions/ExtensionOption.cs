/*
 * Optional customer contact data attached to a complex operation request: email, phone and the
 * value named BIN.
 */
using System;
using comm = com.aldalin.brasalor.Commons;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.ExtensionOptions
{
    [Serializable]
    public  class ExtensionOption
    {
        public String CustomerEmail { get; set; }

        public String CustomerPhone { get; set; }

        public String CustomerBIN { get; set; }
    }
}
