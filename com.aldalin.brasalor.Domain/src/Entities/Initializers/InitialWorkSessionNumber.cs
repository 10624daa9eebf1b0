using System;

namespace com.aldalin.brasalor.Domain.Entities.Initializers
{
    /// <remarks>
    /// Сущность содержит начальные данные о номере рабочей смены ККМ.
    /// </remarks>
    [Serializable]
    public class InitialWorkSessionNumber : KKMInitialValue
    {
    }
}
