using com.aldalin.brasalor.Domain.Entities.Others;

namespace com.aldalin.brasalor.Domain.Entities.Initializers
{
    /// <remarks>
    /// Сущность содержит начальные данные о балансе ККМ.
    /// </remarks>
    public class InitialBalance : KKMInitialValue
    {
        /// <summary>
        /// Валюта начального баланса ККМ.
        /// </summary>
        public virtual Currency Currency { get; set; }
    }
}
