/*
 * Builds the receipt result for an operation registered while offline. Create copies the request's
 * amount, time, cashier, cash desk code and language into an ExtendedBill. It takes the document
 * number from CountersManager, derives the bill's position in the session from WorkSessionManager,
 * and stamps an offline tag. The operation-type label comes from BillOperationTypeHelper. A QR
 * code is added only for complex operation requests, built from KKMManager's OFD address and
 * registration number.
 */
using System;

using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories
{
    public class OfflineRegisterOperationResultFactory
    {
        private CountersManager CountersManager { get; }
        private KKMManager KKMManager { get; }
        private WorkSessionManager WorkSessionManager { get; }

        public OfflineRegisterOperationResultFactory(CountersManager countersManager, WorkSessionManager workSessionManager, KKMManager kkmManager)
        {
            CountersManager = countersManager;
            KKMManager = kkmManager;
            WorkSessionManager = workSessionManager;
        }

        public ExtendedBill Create(AbstractOperationRequest request)
        {
            // NumberInWorkSession is the 1-based position of this bill within the work session.
            // With DocumentNumber 105 and FirstDocumentNumber 101 it is 105 - 101 + 1 = 5. The
            // counter's current value is used as this bill's own number.
            var result = new ExtendedBill
            {
                Amount = request.Amount,

                OperationType = ProvideOperationType(request),

                DocumentNumber = CountersManager.DocumentNumber.Value.ToString(),
                NumberInWorkSession = (CountersManager.DocumentNumber.Value - WorkSessionManager.FirstDocumentNumber + 1).ToString(),

                ClientSystemGUID = request.ClientSystemGUID,
                OperationDateTime = request.OperationDateTime,
                ContextCashier = request.ContextCashier,
                KKMCashDeskCode = request.KKMCashDeskCode,

                Tag = "[OFFLINE_FISCALIZATION]",
                DocumentLanguage = request.DocumentLanguage
            };
                // Only complex operation requests get a QR code. It is generated from the OFD URL,
                // the document number, the registration number, the amount and the operation time
                // already set on the bill.
                if (request is AbstractComplexOperationRequest)
                {
                    result.QRCode = QRCodeHelper.GenerateQRCode(KKMManager.OFDUrl, result.DocumentNumber, KKMManager.RNM, result.Amount, result.OperationDateTime);
                }
                return result;
            }

            /// <summary>
            /// When the helper returns null for an unrecognized request type, this throws
            /// NotSupportedException, so Create never yields a bill without an operation type.
            /// </summary>
            private static string ProvideOperationType(AbstractOperationRequest source)
            {
                return BillOperationTypeHelper.ProvideOperationType(source) ?? throw new NotSupportedException();
            }
        }
    }
