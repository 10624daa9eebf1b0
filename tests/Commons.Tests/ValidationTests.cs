/*
 * Checks the fluent assertions: AssertThat or an AssertIs call starts a check, and further checks
 * chain on it. Return throws only when some check has failed. It builds the exception from the
 * message, an optional code or context, and the checked and expected values.
 */
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using Xunit;

namespace Commons.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void PassedAssertionsThrowNothing()
        {
            AssertionHelper.AssertTrue(true).Return("never");
            // IsGreaterOrEqualThan(5) passes for 5, so the bound is inclusive.
            AssertionHelper.AssertThat(5).IsBetween(1, 10).IsGreaterOrEqualThan(5).Return(1, "never");
            AssertionHelper.AssertIsEmpty(new int[0]).Return("never", null);
            AssertionHelper.AssertIsNotEmpty("x").Return<AssertionException>("never", null);
        }

        [Fact]
        public void FailedAssertionThrowsValidationExceptionWithContextOrCode()
        {
            var control = new object();
            var withContext = Assert.Throws<ValidationException>(() => AssertionHelper.AssertThat("https").IsEqualTo("http").Return("Только HTTP", control));
            Assert.Same(control, withContext.Context);
            Assert.Equal("Только HTTP", withContext.Message);

            // The overload that starts with an int fills Code.
            var withCode = Assert.Throws<ValidationException>(() => AssertionHelper.AssertIsEmpty(new List<int> { 1 }).Return(561, "Один платёж"));
            Assert.Equal(561, withCode.Code);
            Assert.IsAssignableFrom<CoreValidationException>(withCode);
        }

        [Fact]
        public void MessagesTakeTheCheckedAndExpectedValues()
        {
            // {0} takes the checked value 30, and {1} and {2} take the bounds 32 and 64.
            var exception = Assert.Throws<ValidationException>(() => AssertionHelper.AssertThat(30).IsBetween(32, 64).Return(173, "Ширина {0} вне {1}..{2}"));
            Assert.Equal("Ширина 30 вне 32..64", exception.Message);
        }

        [Fact]
        public void GenericReturnThrowsTheNamedException()
        {
            var exception = Assert.Throws<AssertionException>(() => AssertionHelper.AssertThat(true).IsEqualTo(false).Return<AssertionException>("bit {0}", null));
            Assert.Equal("bit True", exception.Message);
            Assert.Throws<CustomException>(() => AssertionHelper.AssertThat(1).IsGreaterOrEqualThan(2).Return<CustomException>(255, "длина не менее {1}", null));
            // {1} is the expected value 2 of the failed IsGreaterOrEqualThan.
            Assert.Equal("длина не менее 2", Assert.Throws<CustomException>(() => AssertionHelper.AssertThat(1).IsGreaterOrEqualThan(2).Return<CustomException>(255, "длина не менее {1}", null)).Message);
        }

        /// <summary>
        /// Its constructor takes a code, a message and an inner exception, the arguments the
        /// code-taking Return&lt;CustomException&gt; is given. The code is not kept.
        /// </summary>
        public class CustomException : System.Exception
        {
            public CustomException(int code, string message, System.Exception inner) : base(message, inner)
            {
            }
        }
    }
}
