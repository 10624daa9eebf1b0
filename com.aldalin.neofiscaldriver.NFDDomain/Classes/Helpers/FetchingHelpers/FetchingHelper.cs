namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Helpers.FetchingHelpers
{
    /// <summary>
    /// Помощники выборки. Вызывающий код подключает это пространство имен, но ни одного помощника из него не вызывает.
    /// </summary>
    public static class FetchingHelper
    {
    }
}
