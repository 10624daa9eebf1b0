/*
 * Carries the outcome of a request as a code string, an optional message and an optional payload
 * object, with three static properties that build results with a preset code.
 */
namespace com.aldalin.brasalor.Domain
{
    public class RequestResult
    {
        /// <summary>
        /// Each getter builds a new instance on every access, so setting Message or ResultObject on
        /// one result never changes another.
        /// </summary>
        public static RequestResult RequestSuccess
        {
            get
            {
                return new RequestResult() { Code = "000" };
            }
        }

        public static RequestResult RequestFailed
        {
            get
            {
                return new RequestResult() { Code = "100" };
            }
        }

        public static RequestResult RequestError
        {
            get
            {
                return new RequestResult() { Code = "900" };
            }
        }
        
        public string Code { get; set; }

        public string Message { get; set; }

        public object ResultObject { get; set; }
    }
}
