/*
 * Writes a CryptoParameters object back into a parameter string through ParameterStringBuilder,
 * using the same key names that CryptoParametersBuilder reads.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.Commons.ParameterStrings;
using com.aldalin.brasalor.CryptoCore.Principal.DosTekCloud;
using com.aldalin.brasalor.CryptoCore.Principal.Kalkan;

namespace com.aldalin.brasalor.CryptoCore.Principal.Parameters
{
	/// <summary>
	/// Построитель строки криптопроводера
	/// </summary>
	public class CryptoParametersSerializer
	{
		private ParameterStringBuilder<CryptoParameters> Builder { get; set; }

		/// <summary>
		/// Конструктор построителя строки криптопровайдера
		/// </summary>
		public CryptoParametersSerializer()
		{
			// Only ten keys are mapped. JavaHomePath, CryptoServiceUrl, DefaultINN, CAStorePath
			// and UseNCALayer are not written, so a string made here and parsed by
			// CryptoParametersBuilder does not carry those values. The arguments are named, so
			// listing the expression before the name has no effect.
			Builder = new ParameterStringBuilder<CryptoParameters>()
				.AddMemberMapping(expression: x => x.Provider, name: "Provider")
				.AddMemberMapping(expression: x => x.KeystorePath, name: "KeystorePath")
				.AddMemberMapping(expression: x => x.DefaultKeyUID, name: "DefaultKeyUID")
				.AddMemberMapping(expression: x => x.DefaultPIN, name: "DefaultPIN")
				.AddMemberMapping(expression: x => x.UseCSPToVerifyData, name: "UseCSPToVerifyData")
				.AddMemberMapping(expression: x => x.UseCSPToSignData, name: "UseCSPToSignData")
				.AddMemberMapping(expression: x => x.JarsClassPath, name: "JarsClassPath")
				.AddMemberMapping(expression: x => x.JvmOptions, name: "JvmOptions")
				.AddMemberMapping(expression: x => x.Container, name: "Container")
				.AddMemberMapping(expression: x => x.StoreLocation, name: "StoreLocation")
				;
		}

		/// <summary>
		/// Создание строки параметров криптопровайдера
		/// </summary>
		public String Serialize(CryptoParameters cryptoParameters)
		{
			return Builder.Build(myObject: cryptoParameters);
		}
	}
}
