using System;
using com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards;

namespace com.aldalin.brasalor.Domain.Entities.Initializers
{
    /// <remarks>
    /// Сущность содержит начальные данные по умолчанию на ККМ.
    /// </remarks>
    [Serializable]
    public abstract class KKMInitialValue : AbstractDataObject
    {
        /// <summary>
        /// Карта регистрации ККМ.
        /// </summary>
        public virtual ActualRegistrationCard KKMRegistrationCard { get; set; }

        /// <summary>
        /// Начальное значение ККМ.
        /// </summary>
        public virtual decimal Value { get; set; }
    }
}
