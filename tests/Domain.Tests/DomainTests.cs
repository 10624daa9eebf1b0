/*
 * Exercises catalog-style domain types: fiscal item entries and their attribute codes, the type
 * converters on user roles and interface data types, code lookups, request result constants and
 * work session state. Each test builds plain objects and asserts how codes turn into catalog
 * members and back. It also asserts what each catalog does with unknown or null codes, which
 * differs between catalogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using com.aldalin.brasalor.Domain;
using com.aldalin.brasalor.Domain.DRAFTS.Entities;
using com.aldalin.brasalor.Domain.Entities.Catalogs;
using com.aldalin.brasalor.Domain.Entities.FiscalItems;
using com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries;
using com.aldalin.brasalor.Domain.Entities.FiscalItems.Entries.EntryAttributes;
using com.aldalin.brasalor.Domain.Entities.ThirdPartySystem;
using com.aldalin.brasalor.Domain.Entities.ThirdPartySystem.Interfaces;
using com.aldalin.brasalor.Domain.Entities.Users;
using Xunit;

namespace Domain.Tests
{
    public class DomainTests
    {
        [Fact]
        public void FiscalItemEntriesAffectAmountsAndCarryTheirAttributes()
        {
            var income = new IncomeEntry { TotalAmount = 500m };
            var outgoing = new OutgoingEntry { TotalAmount = 200m };
            // None contributes no code: the string afterwards is "SERVICE, REVERSING".
            income.SetAttributes(EntryAttributes.Service, EntryAttributes.None, EntryAttributes.Reversing);

            var item = new IncomeFiscalItem();
            item.SetEntries(income, outgoing);
            // AddEntries appends after SetEntries, and the same entry may appear twice, giving
            // income, outgoing, income.
            item.AddEntries(income);

            Assert.Equal(new Entry[] { income, outgoing, income }, item.Entries);
            // The income's 500 and the outgoing's 200 sum to 300, so the outgoing entry's
            // affecting amount counts negatively.
            Assert.Equal(300m, item.Entries.Take(2).Sum(x => x.AffectingAmount));
            Assert.Equal(typeof(OutgoingEntry), income.ReversingEntryType);
            Assert.Equal(typeof(IncomeEntry), outgoing.ReversingEntryType);
            Assert.Equal("SERVICE, REVERSING", income.Attributes);
            Assert.True(income.HasAttributes(EntryAttributes.Reversing, EntryAttributes.Service));
            Assert.False(income.HasAttributes(EntryAttributes.Exchange));

            // Parsing drops the unknown code and keeps the rest in order, and reading Attributes
            // back gives the cleaned string.
            outgoing.Attributes = "EXCHANGE, UNKNOWN, SERVICE";
            Assert.Equal(new EntryAttributeBase[] { EntryAttributes.Exchange, EntryAttributes.Service }, outgoing.GetAttributes());
            Assert.Equal("EXCHANGE, SERVICE", outgoing.Attributes);
            // None is never reported as present, even on an entry that has attributes.
            Assert.False(outgoing.HasAttributes(EntryAttributes.None));

            // Only ", " separates codes.
            outgoing.Attributes = "EXCHANGE,SERVICE";
            // Without the space the whole string is one unknown code, so nothing is kept.
            Assert.Empty(outgoing.GetAttributes());
        }

        [Fact]
        public void CatalogConvertersLookupsRequestResultsAndWorkSessions()
        {
            // The converter maps each code to a UserRole and leaves null in place of an unknown
            // code instead of dropping it, so positions line up with the input.
            var roles = (IList<UserRole>)TypeDescriptor.GetProperties(typeof(AbstractAreaUser))["Roles"].Converter
                .ConvertFrom(new[] { "TAX_INSPECTOR", "NO_SUCH_ROLE" });
            Assert.Equal(new[] { UserRole.TaxInspector, null }, roles);

            var dataTypes = (IList<TPSInterfaceDataType>)TypeDescriptor.GetProperties(typeof(TPSDataStreamingInterface))["DataTypes"].Converter
                .ConvertFrom(new List<string> { "SERVICE", "SELL_AND_RETURN" });
            Assert.Equal(new[] { TPSInterfaceDataType.Service, TPSInterfaceDataType.SellAndReturn }, dataTypes);

            Assert.Equal(TPSInterfaceType.DATA_STREAMING, TPSInterfaceType.GetByTypeName(typeof(TPSDataStreamingInterface).Name));
            Assert.Equal("цифровая подпись", CertificateKeyUsage.GetCertificateKeyUsage("DigitalSignature").Description);
            Assert.Equal(EntryAttributes.Exchange, EntryAttributes.GetByCode("EXCHANGE"));

            var success = RequestResult.RequestSuccess;
            // Changing Message on the returned object does not change what RequestSuccess returns
            // next, as the null read below shows.
            success.Message = "changed";
            Assert.Equal(new[] { "000", "100", "900" }, new[] { success.Code, RequestResult.RequestFailed.Code, RequestResult.RequestError.Code });
            Assert.Null(RequestResult.RequestSuccess.Message);

            var session = new WorkSession();
            // A new session has no closure time and counts as open; setting ClosureDateTime flips
            // both flags.
            Assert.True(session.IsOpen);
            session.ClosureDateTime = DateTime.Now;
            Assert.True(session.IsClosed);
            Assert.False(session.IsOpen);
        }

        [Fact]
        public void UnknownCodesGiveNullOrThrowAsEachCatalogDoes()
        {
            Assert.Null(UserRole.GetByCode("NO_SUCH_ROLE"));
            Assert.Null(TPSInterfaceType.GetByCode("NO_SUCH_TYPE"));
            // The name of the base type has no entry of its own, so the lookup returns null.
            Assert.Null(TPSInterfaceType.GetByTypeName("TPSInterface"));
            Assert.Null(TPSInterfaceDataType.GetByCode(null));
            Assert.Null(EntryAttributes.GetByCode(null));
            // Null codes are handled differently by catalog: the data type and entry attribute
            // lookups return null, while TPSInterfaceType.GetByCode throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => TPSInterfaceType.GetByCode(null));
            // Single flags have entries, but a combination of two flags does not, and the lookup
            // throws KeyNotFoundException instead of returning null.
            Assert.Throws<KeyNotFoundException>(() => CertificateKeyUsage.GetCertificateKeyUsage(
                X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.NonRepudiation));
        }
    }
}
