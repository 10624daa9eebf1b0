/*
 * Wraps a fiscalization service RequestResult, copying its code and message and exposing its
 * result object twice: untyped, and cast to T.
 */
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization {
    public class FiscalizationResult<T> where T : class {
        public RequestResult Source { get; private set; }
        public string Code { get; private set; }
        public string Message { get; private set; }
        public T Result { get; private set; }
        public object ResultObject { get; private set; }
        
        public bool HasResult {
            get { return Result != null; }
        }
        
        public bool HasNoResult {
            get { return !HasResult; }
        }

        public FiscalizationResult(RequestResult source) {
            Source = source;
            Code = source.Code;
            Message = source.Message;

            // The as cast gives null when ResultObject is null or isn't a T, so HasResult can be
            // false while ResultObject still holds a value.
            Result = source.ResultObject as T;
            ResultObject = source.ResultObject;
        }
    } 
}
