using System;
using System.IO;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using Xunit;

namespace FRCore.Tests.Shtrih
{
    /// <summary>
    /// The emulated Shtrih tables (Data\TableStorage.bin, relative to the working directory): each test starts without it.
    /// </summary>
    [Collection("FiscalMemory")]
    public class TablesStorageTests : IDisposable
    {
        public TablesStorageTests()
        {
            Dispose();
            Directory.CreateDirectory("Data");
        }

        public void Dispose()
        {
            if (Directory.Exists("Data")) Directory.Delete("Data", true);
        }

        [Fact]
        public void WrittenFieldIsKeptForTheNextStart()
        {
            var tables = new TablesManager(EmulatorType.SHTRIH_M_FR_KZ);
            Assert.Equal(12.00m, tables.TaxGroupsTable[TaxGroupKind.A].Percent);

            // table 6 "tax rates", row A, field 1: 2 bytes little-endian, hundredths of a percent
            tables[6].GetField(1, 1).WriteValue(new byte[] { 0x20, 0x03 });
            // table 2 "passwords", row 30 (system administrator), field 2: requisites, 21 characters
            tables[2].GetField(30, 2).WriteValue(new byte[] { 0x41, 0x42, 0x00, 0x00 });

            var restarted = new TablesManager(EmulatorType.SHTRIH_M_FR_KZ);
            Assert.Equal(8.00m, restarted.TaxGroupsTable[TaxGroupKind.A].Percent);
            Assert.Equal("AB", restarted.UsersTable[30].Requisites);
            Assert.Equal(new byte[] { 0x20, 0x03 }, restarted[6].GetField(1, 1).ReadValue());
            Assert.Equal(21, restarted[2].GetField(30, 2).ReadValue().Length);
        }

        [Fact]
        public void StorageOfAnotherEmulatorTypeStartsFromDefaults()
        {
            var tables = new TablesManager(EmulatorType.SHTRIH_FR_F_KZ);
            tables[6].GetField(1, 1).WriteValue(new byte[] { 0x20, 0x03 });
            Assert.Null(tables[10]);

            var other = new TablesManager(EmulatorType.SHTRIH_M_FR_KZ);
            Assert.Equal(12.00m, other.TaxGroupsTable[TaxGroupKind.A].Percent);
            Assert.NotNull(other[10]);
            Assert.Null(other[11]);
        }
    }
}
