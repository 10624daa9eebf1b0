namespace com.aldalin.brasalor.Domain.Entities.ThirdPartySystem.Interfaces
{
    /// <summary>
    /// Базовый внешний интерфейс; его тип задает TPSInterfaceType по имени класса.
    /// </summary>
    public abstract class TPSAbstractInterface : AbstractDataObject
    {
    }
}
