/*
 * Concrete interface class whose short name is the TypeName of TPSInterfaceType.OPERATION_DETAILS.
 */
namespace com.aldalin.brasalor.Domain.Entities.ThirdPartySystem.Interfaces
{
    /// <summary>
    /// Интерфейс сервиса детальной информации о фискальном чеке.
    /// </summary>
    public class TPSOperationDetailsInterface : TPSAbstractInterface
    {
        public TPSOperationDetailsInterface() { }
    }
}
