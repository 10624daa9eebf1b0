/*
 * Answers the fiscal-memory sum request in MODE_4 from the Z-report accumulations held in fiscal
 * memory, through a password handler parameterised by Administrator. A request byte read after the
 * base fields selects either the stored session-end totals or the end-minus-initial difference.
 * The sell, buy, sell-return and buy-return totals are then written in hundredths after the error
 * code and user number.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers
{
	[Command(0x62, "Запрос суммы записей в ФП", "DEFAULT")]
	public class GetFiscalMemoryRecordsSumMessageHandler : PasswordRequiredMessageHandler<Administrator>
	{
		public byte RequestType { get; private set; }
		
		public GetFiscalMemoryRecordsSumMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
			WorkModes.AddItem(Mode.MODE_4);
		}

		protected override void FetchData() {
			base.FetchData();
			RequestType = ParametersReader.ReadByte();
		}

		protected override CommonMessage ReturnSuccessMessage() {
			var  driverPart = Context.FiscalMemory.ZReport;
		    AccumulationsView  result;
		    // Only 0 selects the stored end totals; any other byte takes the difference path.
		    if (RequestType == 0x0) {
				result = driverPart.GetEndWorkSessionAccumulations();
			}
			else {
				var  initial  = driverPart.GetInitialWorkSessionAccumulations();
				var  end = driverPart.GetEndWorkSessionAccumulations();
				result = new AccumulationsView();
				foreach (var type in OperationType.Values) {
					// Each operation type is subtracted on its own, e.g. end 150.00 minus initial
					// 100.00 gives 50.00 for that type.
					result.SetAmount(type, end.GetAmount(type) - initial.GetAmount(type)); }
			}

		    // Amounts are multiplied by 100 and cast, so 12.34 becomes 1234 and any fraction below
		    // a hundredth is cut off; the sell total gets size argument 8, the other three get 6.
		    return new CommonMessage(ReceivedMessage.Code, ParametersWriter.WriteByte(Error.ERR_00H.Code).WriteByte(User.Number)
		        .WriteUInteger((ulong) (result.GetAmount(OperationType.SELL)*100), 8)
		        .WriteUInteger((ulong) (result.GetAmount(OperationType.BUY)*100), 6)
		        .WriteUInteger((ulong) (result.GetAmount(OperationType.RETURN_SELL)*100), 6)
		        .WriteUInteger((ulong) (result.GetAmount(OperationType.RETURN_BUY)*100), 6).ToArray());
		}
	}
}
