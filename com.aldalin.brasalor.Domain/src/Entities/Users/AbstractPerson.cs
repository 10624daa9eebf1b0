namespace com.aldalin.brasalor.Domain.Entities.Users
{
    /// <summary>
    /// Базовая сущность "Физическое лицо".
    /// </summary>
    public abstract class AbstractPerson : AbstractDataObject
    {
    }
}
