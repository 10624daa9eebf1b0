/*
 * Chooses which MEBIUS3K printer adapter class to create for the connected device, based on the
 * firmware info the driver reads. Known firmware builds are kept in a dictionary of adapter types,
 * keyed by version text and, in strict mode, also by package date. A null firmware result selects
 * the undefined-version adapter, and any unknown build selects the default adapter. Every
 * registered type is checked once, at construction, for a constructor taking the driver, so
 * FetchPrinterAdapter can create it by reflection.
 */
using System;
using System.Collections.Generic;

using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Reflections;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR.Responses;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using System.Reflection;
using com.aldalin.brasalor.Commons.Validation.Exceptions;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.NCR {
	public class MEBIUS3KPrinterAdapterFactory {
		protected MEBIUS3KDeviceDriver DeviceDriver { get; set; }

		/// <summary>
		/// Keys are built by ProvideConfigurationKey, so their shape depends on
		/// StrictVersionDeclaration.
		/// </summary>
		protected Dictionary<string, Type> ADAPTERS_CONFIGURATION { get; set; }
		protected Type UNDEFINED_VERSION_CONFIGURATION { get; set; }
		protected Type DEFAULT_ADAPTER_CONFIGURATION { get; set; }

		public bool StrictVersionDeclaration { get; protected set; }

		public MEBIUS3KPrinterAdapterFactory(MEBIUS3KDeviceDriver deviceDriver, bool strictVersionDeclaration) {
			DeviceDriver = deviceDriver;

			InitializeConfiguration(strictVersionDeclaration);
		}

		protected void InitializeConfiguration(bool strictVersionDeclaration) {
			// Must be set before the ADD_ADAPTER_CONFIGURATION calls below. Each key they build
			// reads this flag, and lookups later must build keys the same way.
			StrictVersionDeclaration = strictVersionDeclaration;

			ADAPTERS_CONFIGURATION = new Dictionary<string, Type>();

			// In non-strict mode only the version is the key, so two entries with the same version
			// but different dates would collide. The indexer keeps the last one added.
			ADD_ADAPTER_CONFIGURATION<MEBIUS3K_1611_123_PrinterAdapter>("1611-123", "Sep 11 2017");
			ADD_ADAPTER_CONFIGURATION<MEBIUS3K_v4120_PrinterAdapter>("V 4.12.0", "Oct  3 2014");
			ADD_ADAPTER_CONFIGURATION<MEBIUS3K_v3622_PrinterAdapter>("V 3.62.2", "Jul 24 2008");

			UNDEFINED_VERSION_CONFIGURATION = ASSERT_ADAPTER_TYPE<MEBIUS3K_UNDEFINED_PrinterAdapter>();
			DEFAULT_ADAPTER_CONFIGURATION = ASSERT_ADAPTER_TYPE<MEBIUS3K_DEFAULT_PrinterAdapter>();
		}

		protected void ADD_ADAPTER_CONFIGURATION<T>(string versionDescription, string packageCreationDate)
			where T : MEBIUS3K_Base_PrinterAdapter {
			// Uses the indexer, not Add, so a repeated key replaces the earlier type instead of
			// throwing.
			ADAPTERS_CONFIGURATION[ProvideConfigurationKey(versionDescription, packageCreationDate)] = ASSERT_ADAPTER_TYPE<T>();
		}

		protected static Type ASSERT_ADAPTER_TYPE<T>()
			where T : MEBIUS3K_Base_PrinterAdapter {
			var adapterType = typeof(T);

			// FetchPrinterAdapter creates adapters with DeviceDriver as the only argument. A type
			// without this constructor fails here, at configuration time, with an
			// AssertionException.
			var primaryExpectedConstructor = adapterType.GetConstructor(new[] { typeof(MEBIUS3KDeviceDriver) });

			primaryExpectedConstructor.AssertIsNotNull().Return<AssertionException>(
				"[ASSERT_ADAPTER_TYPE] Ошибка описания конфигурации используемых адаптеров " +
				"(не найдено приемлемого конструктора у адаптера '{0}')."
					.FillWith(adapterType.Name));

			return adapterType;
		}

		/// <summary>
		/// A missing part becomes the text "NULL". In strict mode, "V 4.12.0" and "Oct  3 2014"
		/// give "V 4.12.0|Oct  3 2014"; otherwise the key is just "V 4.12.0". Matching is exact,
		/// including spacing.
		/// </summary>
		protected string ProvideConfigurationKey(string versionDescription, string packageCreationDate) {
			var versionDescriptionKeyPart = versionDescription ?? "NULL";

			if (StrictVersionDeclaration) {
				var packageCreationDateKeyPart = packageCreationDate ?? "NULL";

				return versionDescriptionKeyPart + '|' + packageCreationDateKeyPart;
			}

			return versionDescriptionKeyPart;
		}

		protected Type ProvidePrinterAdapterType(MEBIUS3KFirmwareInfo firmwareInfo) {
			if (firmwareInfo == null) {
				return UNDEFINED_VERSION_CONFIGURATION;
			}

			// Any build not registered falls back to the default adapter instead of failing.
			return ADAPTERS_CONFIGURATION.ValueOrDefault(
				ProvideConfigurationKey(firmwareInfo.VersionDescription, firmwareInfo.PackageCreationDate),
				DEFAULT_ADAPTER_CONFIGURATION);
		}

		public MEBIUS3K_Base_PrinterAdapter FetchPrinterAdapter() {
			// This may be null when the device reports error code 36.
			var firmwareInfo = DeviceDriver.GetFirmwareInfo();

			var printerAdapterType = ProvidePrinterAdapterType(firmwareInfo);

			Log.Debug(x => x
				.AppendLine("({0})", GetType().Name)
				.AppendLine("* Версия прошивки устройства: [{0}]", firmwareInfo.Description() ?? "не определена")
				.Append("* Планируем использовать: [{0}] {1}", printerAdapterType.Name,
					StrictVersionDeclaration ? "(строгое определение версии)" : string.Empty));

			return printerAdapterType.CreateInstance<MEBIUS3K_Base_PrinterAdapter>(DeviceDriver);
		}
	}
}
