namespace com.aldalin.brasalor.Commons.Interfaces
{
    /// <summary>Marks the objects that queries may be made of.</summary>
    public interface IQueryableObject
    {
    }
}
