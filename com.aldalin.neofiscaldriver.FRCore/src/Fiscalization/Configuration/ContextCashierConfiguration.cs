namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration
{
    public class ContextCashierConfiguration
    {
        /// <summary>
        /// Разрешенные кассиры для выбора
        /// </summary>
        public string PermittedContextCashiers { get; set; }

        /// <summary>
        /// Кассир, указываемый по умолчанию
        /// </summary>
        public string DefaultContextCashier { get; set; }
    }
}
