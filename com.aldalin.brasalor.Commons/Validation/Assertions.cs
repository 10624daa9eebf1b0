/*
 * Builds fluent validation checks that throw only when finished with Return. AssertionHelper's
 * entry points create a BaseAssertor that is already marked failed or passed. AssertThat instead
 * returns an Assertor<T> that starts passed; its comparisons can be chained, and each can set
 * Failed but never clear it. Every assertor keeps the checked value and then each comparison's
 * expected values in call order. Return substitutes these into the message's {0}, {1}, …
 * placeholders before throwing ValidationException or a caller-chosen exception type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Validation.Assertions.Assertors;

namespace com.aldalin.brasalor.Commons.Validation.Assertions
{
    /// <summary>
    /// Entry points of the assertion chains: each returns an assertor that remembers whether the check
    /// failed; its Return throws when it did.
    /// </summary>
    public static class AssertionHelper
    {
        public static BaseAssertor AssertTrue(bool value)
        {
            // Fails on false; the checked bool itself becomes {0} of the message.
            return new BaseAssertor(!value, value);
        }

        public static BaseAssertor AssertFalse(bool value)
        {
            return new BaseAssertor(value, value);
        }

        public static Assertor<T> AssertThat<T>(this T value)
        {
            return new Assertor<T>(value);
        }

        public static BaseAssertor AssertIsNotNull(this object value)
        {
            return new BaseAssertor(value == null, value);
        }

        public static BaseAssertor AssertIsNotEmpty(object value)
        {
            return new BaseAssertor(value.IsEmpty(), value);
        }

        public static BaseAssertor AssertIsEmpty(IEnumerable values)
        {
            // A null sequence counts as empty; otherwise the check fails once one element exists,
            // so at most one element is enumerated.
            return new BaseAssertor(values != null && values.Cast<object>().Any(), values);
        }

        public static BaseAssertor AssertNone(IEnumerable values)
        {
            return AssertIsEmpty(values);
        }
    }
}

namespace com.aldalin.brasalor.Commons.Validation.Assertions.Assertors
{
    using com.aldalin.brasalor.Commons.Validation.Exceptions;

    /// <summary>Result of an assertion: Return throws when the assertion failed and does nothing otherwise.</summary>
    public class BaseAssertor
    {
        /// <summary>Whether any check of the chain failed.</summary>
        public bool Failed { get; protected set; }

        /// <summary>Checked value followed by the expected ones: {0}, {1}, … of the message.</summary>
        protected List<object> FormatArguments { get; private set; }

        public BaseAssertor(bool failed, object value)
        {
            Failed = failed;
            FormatArguments = new List<object> { value };
        }

        public void Return(string message)
        {
            Return(message, null);
        }

        public void Return(string message, object context)
        {
            if (Failed) throw new ValidationException(FormatMessage(message), context);
        }

        public void Return(int code, string message)
        {
            if (Failed) throw new ValidationException(code, FormatMessage(message));
        }

        /// <summary>Throws a TException built with the given constructor arguments (texts formatted as messages).</summary>
        public void Return<TException>(params object[] args) where TException : Exception
        {
            if (!Failed) return;
            // An args array passed as null becomes a single null constructor argument; every
            // string argument is formatted as a message, other arguments pass unchanged.
            var arguments = (args ?? new object[] { null })
                .Select(x => x is string ? FormatMessage((string)x) : x)
                .ToArray();
            // Activator picks the TException constructor matching the argument count and types;
            // when none matches it throws MissingMethodException instead of TException.
            throw (Exception)Activator.CreateInstance(typeof(TException), arguments);
        }

        protected string FormatMessage(string message)
        {
            // Null or placeholder-free messages are returned as they are, without going through
            // string.Format.
            if (message == null || message.IndexOf('{') < 0) return message;
            try
            {
                return string.Format(message, FormatArguments.ToArray());
            }
            catch (FormatException)
            {
                // A lone '{' or an index beyond the arguments, such as {3} with two arguments,
                // makes string.Format throw; the raw message is then used.
                return message;
            }
        }
    }

    /// <summary>Comparisons of one value; a failed one marks the whole chain failed.</summary>
    public class Assertor<T> : BaseAssertor
    {
        public T Value { get; private set; }

        /// <summary>
        /// Starts as passed; only Check can mark it failed.
        /// </summary>
        public Assertor(T value) : base(false, value)
        {
            Value = value;
        }

        public Assertor<T> IsEqualTo(T expected)
        {
            return Check(EqualityComparer<T>.Default.Equals(Value, expected), expected);
        }

        public Assertor<T> IsNotEqualTo(T expected)
        {
            return Check(!EqualityComparer<T>.Default.Equals(Value, expected), expected);
        }

        public Assertor<T> IsLowerOrEqualThan(T expected)
        {
            // Comparer<T>.Default orders null before any value and throws ArgumentException when T
            // implements neither IComparable<T> nor IComparable.
            return Check(Comparer<T>.Default.Compare(Value, expected) <= 0, expected);
        }

        public Assertor<T> IsGreaterOrEqualThan(T expected)
        {
            return Check(Comparer<T>.Default.Compare(Value, expected) >= 0, expected);
        }

        public Assertor<T> IsBetween(T min, T max)
        {
            // Both bounds are inclusive, so 5 between 1 and 5 passes; min and max become the next
            // two placeholders.
            return Check(Comparer<T>.Default.Compare(Value, min) >= 0 && Comparer<T>.Default.Compare(Value, max) <= 0, min, max);
        }

        private Assertor<T> Check(bool passed, params object[] expected)
        {
            // A later passing check never clears an earlier failure.
            if (!passed) Failed = true;
            // Expected values are appended even when the check passes, so placeholder indices
            // follow the order of calls:
            // AssertThat(12).IsGreaterOrEqualThan(0).IsLowerOrEqualThan(10).Return("{0} not in
            // {1}..{2}") throws "12 not in 0..10".
            FormatArguments.AddRange(expected);
            return this;
        }
    }
}
