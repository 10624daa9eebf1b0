namespace com.aldalin.brasalor.Domain.Entities.Interfaces
{
    /// <summary>
    /// Позволяет получать информацию и изменять состояние сущности, а именно можно ли использовать сущность или нет.
    /// </summary>
    public interface IEnableable
    {
        /// <summary>
        /// Позволяет определить доступна ли для использования текущая сущность. 
        /// </summary>
        bool Enabled { get; set; }
    }
}
