using System;

namespace com.aldalin.brasalor.Commons.Exceptions
{
    /// <summary>A decimal text with more decimal places than allowed.</summary>
    public class DecimalFormatException : FormatException
    {
        public string Value { get; private set; }

        public DecimalFormatException(string value)
            : base(string.Format("Значение '{0}' содержит больше знаков после запятой, чем допустимо", value))
        {
            Value = value;
        }
    }
}
