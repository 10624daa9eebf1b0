using com.aldalin.brasalor.Domain.Entities.Others;

namespace com.aldalin.brasalor.Domain.Entities.Initializers
{
    /// <remarks>
    /// Сущность содержит начальные данные о накоплении ККМ.
    /// </remarks>
    public class InitialAccumulation : KKMInitialValue
    {
        /// <summary>
        /// Валюта начального накопления ККМ.
        /// </summary>
        public virtual Currency Currency { get; set; }
    }
}
