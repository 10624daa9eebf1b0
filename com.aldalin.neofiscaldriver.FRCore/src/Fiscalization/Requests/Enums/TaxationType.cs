namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Enums
{
    /// <summary>
    /// Системы Налогообложения (используется в фискалиазции чеков)
    /// </summary> 
    public enum TaxationType
    {
        //Поддерживаются драйверами
        STS = 100,      //упрощённая СНО доходы
        /// <summary>
        /// Values run consecutively from 100, so an unset value of 0 never matches any system.
        /// </summary>
        RTS = 101,      //упрощённая СНО доходы, расходы
        TRFF = 102,     //патентная система налогообложения
        /// <summary>
        /// Append new systems after this value so existing numbers keep their meaning.
        /// </summary>
        TRBP = 103      //автоматическая упрощённая СНО доходы, расходы
    }
}
