/*
 * Guards operations against a blocked KKM: if the manager's Mode is Blocked, the assertion fails
 * with code 271 and a message saying so.
 */
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Validators
{
	public static class KKMValidator
	{
		public static void Validate(KKMManager kkm)
		{
			AssertionHelper.AssertTrue(kkm.Mode != Mode.Blocked).Return(271, "ККМ находится в заблокированном состоянии");
		}
	}
}
