using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using Xunit;

namespace FRCore.Tests.Shtrih
{
    // Shtrih commands from the POS, as the host port hands them to the fiscal service.
    [Collection("FiscalMemory")]
    public class DeviceManagerTests
    {
        [Fact]
        public void StateRequestRepliesWithTheUserAndRefusesAWrongPassword()
        {
            using (var fixture = new ServiceFixture())
            {
                byte[] reply = fixture.Send(0x11);
                Assert.Equal(0x11, reply[0]);
                Assert.Equal(Error.ERR_00H.Code, reply[1]);
                Assert.Equal(30, reply[2]);

                byte[] refused = fixture.Service.Process(new byte[] { 0x11, 31, 0, 0, 0 });
                Assert.Equal(new byte[] { 0x11, Error.ERR_4FH.Code }, refused);
            }
        }
    }
}
