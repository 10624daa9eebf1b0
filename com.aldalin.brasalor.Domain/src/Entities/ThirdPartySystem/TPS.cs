/*
 * A third-party system, the credentials it connects with, and one running instance of an interface
 * that packets, sessions and synchronization positions belong to.
 */
namespace com.aldalin.brasalor.Domain.Entities.ThirdPartySystem
{
    public class TPS : AbstractDataObject
    {
    }

    public class TPSCredential : AbstractDataObject
    {
    }

    public class TPSInterfaceInstance : AbstractDataObject
    {
    }
}
