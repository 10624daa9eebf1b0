/*
 * Turns a parameter string into a CryptoParameters object. The constructor records, for each of
 * fifteen keys, which property receives its value. UseDefaultValuesIfNecessary can then supply
 * fallback values, and Build hands the string and those values to ParameterStringParser. One
 * builder can build repeatedly with the same defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using com.aldalin.brasalor.Commons.ParameterStrings;
using com.aldalin.brasalor.Commons.ParameterStrings.AttributeBased;

namespace com.aldalin.brasalor.CryptoCore.Principal.Parameters
{
	/// <summary>
	/// Построитель строки криптопроводера
	/// </summary>
	public class CryptoParametersBuilder
	{
		/// <summary>
		/// Set up once in the constructor and reused by every Build call.
		/// </summary>
		private ParameterStringParser<CryptoParameters> Parser { get; set; }
		/// <summary>
		/// Null until UseDefaultValuesIfNecessary is called, and null again if that call passes
		/// null, as the base CryptoParametersProvider does.
		/// </summary>
		private Dictionary<String, Object> DefaultParameterValues { get; set; }

		/// <summary>
		/// Конструктор построителя строки криптопроводера
		/// </summary>
		public CryptoParametersBuilder()
		{
			// Each mapping ties a key name found in the string to the property that receives its
			// value, with AcceptEmptyMemberValue switched on. These names must equal the
			// CryptoParameterType values, and the serializer's names, for a value to survive a
			// round trip.
			this.Parser = new ParameterStringParser<CryptoParameters> { AcceptEmptyMemberValue = true }
				.AddMemberMapping(name: "Provider", expression: x => x.Provider)
				.AddMemberMapping(name: "KeystorePath", expression: x => x.KeystorePath)
				.AddMemberMapping(name: "DefaultKeyUID", expression: x => x.DefaultKeyUID)
				.AddMemberMapping(name: "DefaultPIN", expression: x => x.DefaultPIN)
				.AddMemberMapping(name: "UseCSPToVerifyData", expression: x => x.UseCSPToVerifyData)
				.AddMemberMapping(name: "UseCSPToSignData", expression: x => x.UseCSPToSignData)
				.AddMemberMapping(name: "JavaHomePath", expression: x => x.JavaHomePath)
				.AddMemberMapping(name: "JarsClassPath", expression: x => x.JarsClassPath)
				.AddMemberMapping(name: "JvmOptions", expression: x => x.JvmOptions)
				.AddMemberMapping(name: "Container", expression: x => x.Container)
				.AddMemberMapping(name: "StoreLocation", expression: x => x.StoreLocation)
				.AddMemberMapping(name: "CryptoServiceUrl", expression: x => x.CryptoServiceUrl)
				.AddMemberMapping(name: "DefaultINN", expression: x => x.DefaultINN)
				.AddMemberMapping(name: "CAStorePath", expression: x => x.CAStorePath)
				.AddMemberMapping(name: "UseNCALayer", expression: x => x.UseNCALayer)
				;
		}

		/// <summary>
		/// Установить значения по умолчанию для настроек типовыми параметрами, если они не указаны
		/// </summary>
		public CryptoParametersBuilder UseDefaultValuesIfNecessary(Dictionary<String, Object> defaultParametersValues)
		{
			// Stores the dictionary reference, not a copy, so later changes to the dictionary are
			// seen by Build. It returns this so the call can be chained before Build.
			this.DefaultParameterValues = defaultParametersValues;
			return this;
		}

		/// <summary>
		/// Создание параметров со строки connection string текущего подключения
		/// </summary>
		public CryptoParameters Build(String connectionString)
		{
			return Parser.Parse(connectionString: connectionString, defaultValues: this.DefaultParameterValues);
		}
	}
}
