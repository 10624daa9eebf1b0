namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes
{
    public enum TaxationType : int
    {
        STS = 100, //Упрощеная с объектом "доходы"
        RTS = 101, //Упрощеная с объектом "доходы минус расходы"
        TRFF = 102, //Общая
        TRBP = 103, //Продажа БСО
    }
}
