using System;
using System.IO;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Configuration;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums.Drivers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Models;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers.RemoteSettings;
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using Xunit;

namespace FRCore.Tests.Shtrih
{
    // Shtrih commands through DeviceManager.Process as the host port hands them on, over a new fiscal memory and the FILE printer.
    [Collection("FiscalMemory")]
    public class DeviceManagerTests : IDisposable
    {
        private readonly DeviceManager manager;

        public DeviceManagerTests()
        {
            Dispose();
            Directory.CreateDirectory("Data");
            var tables = new TablesManager(EmulatorType.SHTRIH_M_FR_KZ);
            DeviceDriversManager.Initialize(EmulatorType.SHTRIH_M_FR_KZ, new DeviceDriversConfiguration { Printer = PrinterDriverType.FILE }, null, "30", tables);

            var context = new DeviceContext(HardwareFootprintSourceType.FILE, new BehaviourConfiguration { Scheme = BehaviourScheme.GetByCode("DEFAULT") },
                new RoundingConfiguration(), new SHTRIH_M_FR_KZ(), new EmulatorFontsManager(EmulatorType.SHTRIH_M_FR_KZ), tables, false, false, false, PrintAddressType.LONG,
                new FiscalizationConfiguration { PaymentTypeNumbers = new[] { 0, 1 }, FSCServiceUrl = new Uri("http://127.0.0.1:9/FiscalizationService"), ProxyType = ProxyType.NONE, ContinuousDocumentNumberParts = new[] { ContinuousDocumentNumberPart.DOCUMENT_NUMBER } }, null, new SettingsConfiguration { Applyers = new IRemoteSettingApplyer[0] },
                new QRCodeConfiguration { ECCLevel = QRCodeECCLevel.L, Scale = QRCodeScale.Auto }, new QRCodeMarkConfiguration { ECCLevel = QRCodeECCLevel.L, Scale = QRCodeScale.Auto });
            DbContext.ExecuteAsSingle(() => context.FiscalMemory.FiscalizationManager.KKMManager.Initialize(new KKMInitializationView
            {
                ClientAreaContext = "CTX", CashDeskCode = "1", TaxPayer = "TEST", SerialNumber = "123456", RNM = "000000000001", BIN = "000000000000", OFDType = "KTC"
            }, "HW"));
            context.Mode = Mode.MODE_4;
            SubroutineManager.Initialize(context);
            StateManager.Initialize(context);
            manager = new DeviceManager(context);
        }

        public void Dispose()
        {
            DbContext.Deinitialize();
            if (Directory.Exists("Data")) Directory.Delete("Data", true);
        }

        [Fact]
        public void StateRequestRepliesWithTheUserAndRefusesAWrongPassword()
        {
            CommonMessage reply = manager.Process(new CommonMessage(0x11, 30, 0, 0, 0));
            Assert.Equal(0x11, reply.Code);
            Assert.Equal(Error.ERR_00H, reply.Error);
            Assert.Equal(30, reply.Parameters[1]);

            CommonMessage refused = manager.Process(new CommonMessage(0x11, 31, 0, 0, 0));
            Assert.Equal(Error.ERR_4FH, refused.Error);
            Assert.Equal(1, refused.Parameters.Length);
        }
    }
}
