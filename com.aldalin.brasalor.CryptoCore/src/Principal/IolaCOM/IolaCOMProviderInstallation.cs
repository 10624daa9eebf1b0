/*
 * Reports IolaCOM as installed when an IolaCOM2 object can be created; minVersion is not checked.
 */
namespace com.aldalin.brasalor.CryptoCore.Principal.IolaCOM
{
	public class IolaCOMProviderInstallation : IProviderInstallation
	{
		public string ProviderName
		{
			get { return "IolaCOM"; }
		}

		public bool CheckInstallation(string minVersion)
		{
			try
			{
				global::IolaCOM.IolaCOM2 com = new global::IolaCOM.IolaCOM2();
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
