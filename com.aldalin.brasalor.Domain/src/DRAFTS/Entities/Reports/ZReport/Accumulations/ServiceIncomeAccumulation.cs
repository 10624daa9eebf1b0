namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport.Accumulations {
	/// <summary>
	/// Количество сервисных операций по внесению
	/// </summary>
	public class ServiceIncomeAccumulation : ServiceAccumulation {

	}
}
