/*
 * Each validator case starts from the same valid sale built in Code, applies one change through a
 * delegate and compares the code of the caught CommonValidationException, with 0 meaning the sale
 * passed. A case therefore only proves its code if the unchanged sale passes and no other rule
 * fires first. The registry case reads names by code string and expects null for a code the
 * registry lacks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.ISESF;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.ExtensionOptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Validators;
using Xunit;

namespace FRCore.Tests.Fiscalization
{
    // Rules the fiscalization applies without the OFD: measure units by ISESF code, the request validator's codes.
    public class FiscalizationRulesTests
    {
        [Fact]
        public void MeasureUnitsAreFoundByTheirISESFCode()
        {
            // The registry is indexed by the code as a string; for an absent code such as "101"
            // the indexer must return null rather than throw.
            Assert.Equal("Килограмм", ISESFGeneralSpecifications.MeasureUnitsRegistry["166"].Name);
            Assert.Equal("Штука", ISESFGeneralSpecifications.MeasureUnitsRegistry["796"].Name);
            Assert.Null(ISESFGeneralSpecifications.MeasureUnitsRegistry["101"]);
        }

        [Fact]
        public void ValidatorRefusesReceiptsThatBreakItsRulesWithTheirCodes()
        {
            // The unchanged sale must pass, or every later code would come from the base sale
            // instead of from its change.
            Assert.Equal(0, Code(x => { }));
            // 60 lies above the BillContentMaxWidth of 48 that Code puts in the configuration.
            Assert.Equal(173, Code(x => x.BillContentWidth = 60));
            Assert.Equal(37, Code(x => x.Amount = -1m));
            Assert.Equal(283, Code(x => x.Items.Clear()));
            Assert.Equal(561, Code(x => x.Payments.Add(new CashPayment { Sum = 0m })));
            // Cash of 90 no longer covers the amount of 100.
            Assert.Equal(563, Code(x => x.Payments[0].Sum = 90m));
            // 10.71 is 100 × 12 / 112 rounded to cents; 10 departs from it.
            Assert.Equal(314, Code(x => x.Items[0].Taxes[0].Sum = 10m));
            Assert.Equal(291, Code(x => x.Taxes.Add(Vat(10.71m))));
            // 90 × 12 / 112 = 9.64, so the item's own tax still agrees with its sum, leaving only
            // the item total of 90 against Amount 100.
            Assert.Equal(303, Code(x => { x.Items[0].Sum = 90m; x.Items[0].Taxes[0].Sum = 9.64m; }));
            Assert.Equal(323, Code(x => x.ExtensionOptions = new ExtensionOption { CustomerBIN = "12345" }));
        }

        /// <summary>Code the validator refuses a sale of 100.00 (VAT 12 % in the item, paid in cash) with, after the change; 0 if it passes.</summary>
        private static int Code(Action<IncomeOperationRequest> change)
        {
            // GetUninitializedObject builds the context without running its constructor; only
            // FiscalizationConfiguration is then set by reflection, giving the 32 to 48 width
            // range.
            var context = (DeviceContext)FormatterServices.GetUninitializedObject(typeof(DeviceContext));
            typeof(DeviceContext).GetProperty("FiscalizationConfiguration").SetValue(context, new FiscalizationConfiguration { BillContentMinWidth = 32, BillContentMaxWidth = 48 });

            // Base sale: 100.00 taken in full, width at the minimum of 32.
            var sale = new IncomeOperationRequest { Amount = 100m, TakenAmount = 100m, BillContentWidth = 32 };
            sale.Items.Add(new CommodityItem { Name = "ITEM", SectionCode = "1", Quantity = 1m, Price = 100m, Sum = 100m, Taxes = new List<Tax> { Vat(10.71m) } });
            sale.Payments.Add(new CashPayment { Sum = 100m });
            change(sale);
            try
            {
                // Only CommonValidationException is caught; any other exception escapes and fails
                // the test.
                new RequestValidator(context).UsingContextFrom(new KKMManager()).Validate(sale);
                return 0;
            }
            catch (CommonValidationException e)
            {
                return e.Code;
            }
        }

        /// <summary>
        /// Percent is a plain 12 here, unlike the "12000" wire form that OFDServiceClientTests
        /// writes.
        /// </summary>
        private static Tax Vat(decimal sum) => new Tax { TaxType = TaxType.VAT, Percent = 12m, Sum = sum, IsInTotalSum = true };
    }
}
