/*
 * Covers two readers of settings text and one writer. The first reader is a key/value parser that
 * returns only the keys it is asked for. The other reader and the writer are a mapped parser and
 * builder that move named values into and out of the members of a plain class. Mappings are added
 * by chained calls before Parse or Build.
 */
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.ParameterStrings;
using com.aldalin.brasalor.Commons.ParameterStrings.AttributeBased;
using Xunit;

namespace Commons.Tests
{
    public class ParameterStringTests
    {
        [Fact]
        public void KeyValueParserReadsBracketedValuesWithSeparatorsInside()
        {
            // Keys match regardless of case and surrounding spaces. A bracketed value runs to its
            // matching closing bracket, so the inner [0-9], ';' and '=' stay in it. Other is
            // present but not asked for, so it gives null, while a parser built with defaults and
            // no key list finds it.
            var settings = new BasicKeyValueParser(false, '=', '[', ']').Parse(
                "RegEx.ItemsBegin=[^ТОВАР;[0-9]+=$]; regex.tax = [(?<sum>[\\d,.]+)]\nOther=plain value",
                "RegEx.ItemsBegin", "RegEx.Tax", "Missing");

            Assert.Equal("^ТОВАР;[0-9]+=$", settings.ValueOrDefault("regex.itemsbegin"));
            Assert.Equal("(?<sum>[\\d,.]+)", settings.ValueOrDefault("RegEx.Tax"));
            Assert.Null(settings.ValueOrDefault("Other"));
            Assert.Null(settings.ValueOrDefault("Missing"));
            Assert.Equal("plain value", new BasicKeyValueParser().Parse("Other=plain value").ValueOrDefault("Other"));
        }

        public class Parameters
        {
            public string Provider { get; set; }

            public bool UseCSPToSignData { get; set; }

            public string KeystorePath { get; set; }
        }

        [Fact]
        public void ParserAndBuilderMapMembersBothWays()
        {
            var parser = new ParameterStringParser<Parameters> { AcceptEmptyMemberValue = true }
                .AddMemberMapping("Provider", x => x.Provider)
                .AddMemberMapping("UseCSPToSignData", x => x.UseCSPToSignData)
                .AddMemberMapping("KeystorePath", x => x.KeystorePath);
            // KeystorePath is empty in the text, so with AcceptEmptyMemberValue it takes the
            // default "keys". Without that setting an empty value throws FormatException, and with
            // null defaults a member absent from the text stays null.
            var parsed = parser.Parse("Provider=OPENSSL;UseCSPToSignData=true;KeystorePath=", new Dictionary<string, object> { { "KeystorePath", "keys" } });

            Assert.Equal("OPENSSL", parsed.Provider);
            Assert.True(parsed.UseCSPToSignData);
            Assert.Equal("keys", parsed.KeystorePath);
            Assert.Null(parser.Parse("Provider=X", null).KeystorePath);
            Assert.Throws<System.FormatException>(() => new ParameterStringParser<Parameters>().AddMemberMapping("Provider", x => x.Provider).Parse("Provider=", null));

            // Only mapped members are written, in mapping order and joined by ';', with the bool
            // written as True.
            var text = new ParameterStringBuilder<Parameters>()
                .AddMemberMapping(x => x.Provider, "Provider")
                .AddMemberMapping(x => x.UseCSPToSignData, "UseCSPToSignData")
                .Build(parsed);
            Assert.Equal("Provider=OPENSSL;UseCSPToSignData=True", text);
        }
    }
}
