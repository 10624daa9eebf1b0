using System;

namespace com.aldalin.brasalor.Commons.Validation.Exceptions
{
    /// <summary>Base of every validation failure.</summary>
    public class CoreValidationException : Exception
    {
        public CoreValidationException(string message) : base(message)
        {
        }
    }

    /// <summary>A validation failure with a numeric code and the object that was checked.</summary>
    public class CommonValidationException : CoreValidationException
    {
        public int Code { get; private set; }

        public object Context { get; private set; }

        public CommonValidationException(int code, string message, object context) : base(message)
        {
            Code = code;
            Context = context;
        }
    }

    /// <summary>Thrown by a failed assertion; Context is the object (e.g. the control) passed to Return.</summary>
    public class ValidationException : CommonValidationException
    {
        public ValidationException(string message) : this(0, message, null)
        {
        }

        public ValidationException(string message, object context) : this(0, message, context)
        {
        }

        public ValidationException(int code, string message) : this(code, message, null)
        {
        }

        public ValidationException(int code, string message, object context) : base(code, message, context)
        {
        }
    }

    /// <summary>A failed assertion on data received from a device.</summary>
    public class AssertionException : ValidationException
    {
        public AssertionException(string message) : base(message)
        {
        }

        public AssertionException(string message, object context) : base(message, context)
        {
        }
    }
}
