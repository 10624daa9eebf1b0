namespace com.aldalin.brasalor.Domain.Entities.NFD
{
    public enum NFDSettingsStateStatus
    {
        /// <summary>
        ///     Обеспечен
        /// </summary>
        PROVIDED = 0,

        /// <summary>
        ///     Подтвержден
        /// </summary>
        CONFIRMED = 1
    }
}
