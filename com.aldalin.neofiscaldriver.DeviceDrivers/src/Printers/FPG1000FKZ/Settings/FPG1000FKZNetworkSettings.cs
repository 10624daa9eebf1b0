/*
 * Exposes network options, for interface choice, mobile access point credentials, and LAN address,
 * mask, gateway and DNS, as FPG1000FKZSetting objects. Each property is filled once in the
 * constructor from the base class's GetOrAddSetting, and the key string decides which value it
 * maps to.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.FPG1000FKZ.Settings
{
    public class FPG1000FKZNetworkSettings : FPG1000FKZBaseSettings
    {
        public FPG1000FKZSetting NetInterfaceToUse { get; private set; }
        public FPG1000FKZSetting APN { get; private set; }
        public FPG1000FKZSetting APN_User { get; private set; }
        public FPG1000FKZSetting APN_Pass { get; private set; }
        public FPG1000FKZSetting Lan_MAC { get; private set; }
        public FPG1000FKZSetting DHCPenable { get; private set; }
        public FPG1000FKZSetting LAN_IP { get; private set; }
        public FPG1000FKZSetting LAN_NetMask { get; private set; }
        public FPG1000FKZSetting LAN_Gateway { get; private set; }
        public FPG1000FKZSetting LAN_PriDNS { get; private set; }
        public FPG1000FKZSetting LAN_SecDNS { get; private set; }

        public FPG1000FKZNetworkSettings()
        {
            NetInterfaceToUse = GetOrAddSetting("NetInterfaceToUse");
            APN = GetOrAddSetting("APN");
            APN_User = GetOrAddSetting("APN_User");
            APN_Pass = GetOrAddSetting("APN_Pass");
            // The key used here is "LanMAC", without the underscore that the property name has.
            Lan_MAC = GetOrAddSetting("LanMAC");
            DHCPenable = GetOrAddSetting("DHCPenable");
            LAN_IP = GetOrAddSetting("LAN_IP");
            LAN_NetMask = GetOrAddSetting("LAN_NetMask");
            LAN_Gateway = GetOrAddSetting("LAN_Gateway");
            LAN_PriDNS = GetOrAddSetting("LAN_PriDNS");
            LAN_SecDNS = GetOrAddSetting("LAN_SecDNS");
        }
    }
}
