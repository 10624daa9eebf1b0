namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.Reports.ZReport.Accumulations {
	/// <summary>
	/// Количество сервисных операций по выплате
	/// </summary>
	public class ServiceOutgoingAccumulation : ServiceAccumulation {

	}
}
