/*
 * Saved state of an unfinished fiscal operation. For a ticket close, RepeatClose uses Response as
 * the result when it is set. Otherwise it reruns the operation from Request and the single
 * CloseMessageData in Data.
 */
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Managers.ExecutionContext
{
    /// <summary>
    /// Сохраненный контекст незавершенной фискальной операции: данные сообщений, запрос (и подписанный запрос), ответ
    /// </summary>
    public class ExecutionContextContainer
    {
        public ExecutionContextType Type { get; set; }

        public IEnumerable<AbstractMessageData> Data { get; set; }

        public string SignedRequest { get; set; }

        public IOperationRequest Request { get; set; }

        public RequestResult Response { get; set; }
    }
}
