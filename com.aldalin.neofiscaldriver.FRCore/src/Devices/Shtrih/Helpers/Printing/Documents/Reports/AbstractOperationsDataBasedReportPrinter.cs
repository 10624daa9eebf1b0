/*
 * Base for reports built from operation data, with label lookup and name parsing for operation,
 * tax, modifier and money-placement types. Each type has a registry of singular labels, and most
 * have a second registry of plural labels; DESCRIPTION_OF and PLURAL_DESCRIPTION_OF read these and
 * return null for any value not registered. The parsing methods go the other way: they test a
 * string for a prefix, case-insensitively and in a fixed order, and return the first type that
 * matches. Most of them return null when nothing matches, but TAX_TYPE throws instead.
 */
using System;
using System.Collections.Generic;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;


namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Reports
{

  public abstract class AbstractOperationsDataBasedReportPrinter : AbstractReportPrinter
  {


    #region REGISTRIES
    /// <summary>
    /// Singular labels for the four registered operation types; any other value gets null from
    /// DESCRIPTION_OF.
    /// </summary>
    private readonly Dictionary<OperationType, string> OPERATION_TYPE_DESCRIPTIONS_REGISTRY = new Dictionary<OperationType, string>
    {
      { OperationType.SELL               , "ПРОДАЖА"                                },
      { OperationType.BUY                , "ПОКУПКА"                                },
      { OperationType.RETURN_SELL        , "ВОЗВР. ПРОДАЖИ"                         },
      { OperationType.RETURN_BUY         , "ВОЗВР. ПОКУПКИ"                         }
    };

    /// <summary>
    /// Plural labels for the same four operation types.
    /// </summary>
    private readonly Dictionary<OperationType, string> OPERATION_TYPE_PLURAL_DESCRIPTIONS_REGISTRY = new Dictionary<OperationType, string>
    {
      { OperationType.SELL               , "ПРОДАЖ"                                 },
      { OperationType.BUY                , "ПОКУПОК"                                },
      { OperationType.RETURN_SELL        , "ВОЗВР. ПРОДАЖ"                          },
      { OperationType.RETURN_BUY         , "ВОЗВР. ПОКУПОК"                         }
    };

    /// <summary>
    /// VAT is the only registered tax type, so DESCRIPTION_OF returns null for every other tax
    /// type.
    /// </summary>
    private readonly Dictionary<TaxType, string> TAX_TYPE_DESCRIPTIONS_REGISTRY = new Dictionary<TaxType, string>
    {
      { TaxType.VAT                      , "НДС"                                    }
    };

    /// <summary>
    /// Singular labels for discount and markup; PLURAL_DESCRIPTION_OF uses the registry below.
    /// </summary>
    private readonly Dictionary<ModifierType, string> MODIFIER_TYPE_DESCRIPTIONS_REGISTRY = new Dictionary<ModifierType, string>
    {
      { ModifierType.DISCOUNT            , "СКИДКА"                                 },
      { ModifierType.MARKUP              , "НАДБАВКА"                               }
    };

    private readonly Dictionary<ModifierType, string> MODIFIER_TYPE_PLURAL_DESCRIPTIONS_REGISTRY = new Dictionary<ModifierType, string>
    {
      { ModifierType.DISCOUNT            , "СКИДКИ"                                 },
      { ModifierType.MARKUP              , "НАДБАВКИ"                               }
    };

    /// <summary>
    /// Singular labels for deposits and withdrawals, paired with the plural registry below.
    /// </summary>
    private readonly Dictionary<MoneyPlacementType, string> MONEY_PLACEMENT_TYPE_DESCRIPTIONS_REGISTRY = new Dictionary<MoneyPlacementType, string>
    {
      { MoneyPlacementType.DEPOSIT       , "ВНЕСЕНИЕ"                               },
      { MoneyPlacementType.WITHDRAWL     , "ВЫПЛАТА"                                }
    };

    private readonly Dictionary<MoneyPlacementType, string> MONEY_PLACEMENT_TYPE_PLURAL_DESCRIPTIONS_REGISTRY = new Dictionary<MoneyPlacementType, string>
    {
      { MoneyPlacementType.DEPOSIT       , "ВНЕСЕНИЙ"                               },
      { MoneyPlacementType.WITHDRAWL     , "ВЫПЛАТ"                                 }
    };
    #endregion REGISTRIES


    protected AbstractOperationsDataBasedReportPrinter(DeviceContext deviceContext) : base(deviceContext) { }


    #region TRANSLATIONS
    /// <summary>
    /// TryGetValue turns a missing key into null rather than an exception; a null key makes
    /// Dictionary throw ArgumentNullException.
    /// </summary>
    protected string DESCRIPTION_OF(OperationType source)           { string result; return OPERATION_TYPE_DESCRIPTIONS_REGISTRY           .TryGetValue(source, out result) ? result : null; }
    protected string PLURAL_DESCRIPTION_OF(OperationType source)    { string result; return OPERATION_TYPE_PLURAL_DESCRIPTIONS_REGISTRY    .TryGetValue(source, out result) ? result : null; }


    /// <summary>
    /// The first prefix that matches wins, so a string that starts with SELL's Name resolves to
    /// SELL even if it also starts with a later type's Name.
    /// </summary>
    protected OperationType OPERATION_TYPE(string source)
    {

      // A null source throws NullReferenceException here, because StartsWith is called on it.
      if (source.StartsWith(OperationType.SELL.Name, StringComparison.OrdinalIgnoreCase))
        return OperationType.SELL;

      if (source.StartsWith(OperationType.BUY.Name, StringComparison.OrdinalIgnoreCase))
        return OperationType.BUY;

      if (source.StartsWith(OperationType.RETURN_SELL.Name, StringComparison.OrdinalIgnoreCase))
        return OperationType.RETURN_SELL;

      if (source.StartsWith(OperationType.RETURN_BUY.Name, StringComparison.OrdinalIgnoreCase))
        return OperationType.RETURN_BUY;

      // No known prefix gives null, so callers must check for null before using the result.
      return null;
    }

    protected string DESCRIPTION_OF(TaxType source) { string result; return TAX_TYPE_DESCRIPTIONS_REGISTRY.TryGetValue(source, out result) ? result : null; }

    /// <summary>
    /// Unlike the other parsers, this one has no null result: any string that does not start with
    /// the bracketed tag throws NotSupportedException.
    /// </summary>
    protected TaxType TAX_TYPE(string source)
    {

      if (source.StartsWith("[НДС]", StringComparison.OrdinalIgnoreCase))
        return TaxType.VAT;

      throw new NotSupportedException();
    }

    protected string DESCRIPTION_OF(ModifierType source)           { string result; return MODIFIER_TYPE_DESCRIPTIONS_REGISTRY           .TryGetValue(source, out result) ? result : null; }
    protected string PLURAL_DESCRIPTION_OF(ModifierType source)    { string result; return MODIFIER_TYPE_PLURAL_DESCRIPTIONS_REGISTRY    .TryGetValue(source, out result) ? result : null; }


    /// <summary>
    /// Checks DISCOUNT before MARKUP and returns null when neither Name is a prefix.
    /// </summary>
    protected ModifierType MODIFIER_TYPE(string source)
    {

      if (source.StartsWith(ModifierType.DISCOUNT.Name, StringComparison.OrdinalIgnoreCase))
        return ModifierType.DISCOUNT;

      if (source.StartsWith(ModifierType.MARKUP.Name, StringComparison.OrdinalIgnoreCase))
        return ModifierType.MARKUP;

      return null;
    }


    protected string DESCRIPTION_OF(MoneyPlacementType source)           { string result; return MONEY_PLACEMENT_TYPE_DESCRIPTIONS_REGISTRY           .TryGetValue(source, out result) ? result : null; }
    protected string PLURAL_DESCRIPTION_OF(MoneyPlacementType source)    { string result; return MONEY_PLACEMENT_TYPE_PLURAL_DESCRIPTIONS_REGISTRY    .TryGetValue(source, out result) ? result : null; }


    /// <summary>
    /// Checks DEPOSIT before WITHDRAWL and returns null when neither Name is a prefix.
    /// </summary>
    protected MoneyPlacementType MONEY_PLACEMENT_TYPE(string source)
    {

      if (source.StartsWith(MoneyPlacementType.DEPOSIT.Name, StringComparison.OrdinalIgnoreCase))
        return MoneyPlacementType.DEPOSIT;

      if (source.StartsWith(MoneyPlacementType.WITHDRAWL.Name, StringComparison.OrdinalIgnoreCase))
        return MoneyPlacementType.WITHDRAWL;

      return null;
    }
    #endregion TRANSLATIONS

  }
}
