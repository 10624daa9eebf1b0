namespace com.aldalin.brasalor.Domain.Entities.Nodes
{
    /// <summary>
    /// Сущность "Узел", к которому привязан клиент.
    /// </summary>
    public class NodeEntity : AbstractDataObject
    {
    }
}
