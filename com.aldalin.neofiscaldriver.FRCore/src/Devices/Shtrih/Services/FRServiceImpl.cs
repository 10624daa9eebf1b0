/*
 * Exposes one fiscal-register service object whose members all forward their arguments, unchanged,
 * to a single FRServiceFacade built in the constructor and held in one field. The forwarded calls
 * cover configuration, texts and tables, register reads, printing, reports, receipt documents,
 * graphics, raw byte commands and command persistence. The class holds no other state and does no
 * checking, conversion or error handling of its own, so every result, exception and rule comes
 * from the facade. The only order this class fixes is that Dispose releases the facade and clears
 * the field, after which no member can forward any more.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Configuration;
using com.aldalin.neofiscaldriver.DeviceDrivers.Protocol.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Configurations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Commands.Persisters;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Commands.Processors;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Services
{
    /// <summary>
    /// With InstanceContextMode.Single the service host uses this one instance for every client and
    /// call. The facade and everything it holds are therefore shared by all callers, and this class
    /// takes no lock around any forwarded call.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class FRServiceImpl : IFRService, IDisposable, ICommandProcessor, ICommandPersister
    {
        #region Поля
        /// <summary>
        /// This is the only field. It is assigned in the constructor and set to null only by
        /// Dispose, so after Dispose every forwarding member would dereference null.
        /// </summary>
        FRServiceFacade facade;

        /// <summary>
        /// Every argument goes straight into the facade constructor in the same order. No value is
        /// stored or checked here, so null configurations or handlers reach the facade as given.
        /// </summary>
        public FRServiceImpl(HardwareFootprintSourceType hardwareFootprintSourceType,
                             BehaviourConfiguration behaviourConfiguration,
                             RoundingConfiguration roundingConfiguration,
                             EmulatorType emulatorType,
                             bool printQrCodeAsString,
                             bool printXReportToFile,
                             bool printZReportToFile,
                             PrintAddressType printAddressType,
                             string accessPassword,
                             DeviceDriversConfiguration deviceDriversConfiguration,
                             ProtocolConfiguration deviceProtocolConfiguration,
                             FiscalizationConfiguration fiscalizationConfiguration,
                             StateChangedEventHandler stateChangedEventHandler,
                             SettingsConfiguration settingsConfiguration,
                             QRCodeConfiguration qrCodeConfiguration,
                             QRCodeMarkConfiguration operationDataExtractorConfiguration)
        {
            // The facade is built once per service object, and each later call on this instance
            // goes to this same facade.
            facade = new FRServiceFacade(hardwareFootprintSourceType,
                                         behaviourConfiguration,
                                         roundingConfiguration,
                                         emulatorType,
                                         printQrCodeAsString,
                                         printXReportToFile,
                                         printZReportToFile,
                                         printAddressType,
                                         accessPassword,
                                         deviceDriversConfiguration,
                                         deviceProtocolConfiguration,
                                         fiscalizationConfiguration, 
                                         stateChangedEventHandler,
                                         settingsConfiguration,
                                         qrCodeConfiguration,
                                         operationDataExtractorConfiguration);
        }
        #endregion

        /// <summary>
        /// This takes no token and returns nothing, unlike Initialize(token) below. It forwards to
        /// InitializeFacade, which is a separate facade member, so the two are not the same
        /// operation.
        /// </summary>
        public void InitializeService()
        {
            facade.InitializeFacade();
        }

        /// <summary>
        /// The answer comes entirely from the facade, and nothing here records whether either
        /// initialization call has run.
        /// </summary>
        public bool IsInitialized()
        {
            return facade.IsInitialized();
        }

        /// <summary>
        /// The token passes through unchanged. Any rule linking this call to ConfirmInitialization
        /// lives in the facade.
        /// </summary>
        public InitializationResponse Initialize(string token)
        {
            return facade.Initialize(token);
        }

        /// <summary>
        /// This forwards the token as received and returns the facade's boolean unchanged.
        /// </summary>
        public bool ConfirmInitialization(string token)
        {
            return facade.ConfirmInitialization(token);
        }

        /// <summary>
        /// The value comes back typed as object, so the caller must cast it according to the
        /// requested Setting. The password is not checked here.
        /// </summary>
        public CommandResult<object> GetSetting(int password,
                                                Setting setting)
        {
           return facade.GetSetting(password, setting);
        }

        /// <summary>
        /// The value is an untyped object passed as is. Any mismatch between the value and the
        /// Setting is found, if at all, by the facade.
        /// </summary>
        public CommandResult SetSetting(int password,
                                        Setting setting,
                                        object value)
        {
           return facade.SetSetting(password, setting, value);
        }

        /// <summary>
        /// This returns the facade's CommandResult&lt;string&gt; without touching it.
        /// </summary>
        public CommandResult<string> GetClicheText(int password)
        {
           return facade.GetClicheText(password);
        }

        /// <summary>
        /// The string is forwarded without trimming, splitting or a length check.
        /// </summary>
        public CommandResult SetClicheText(int password,
                                           string value)
        {
           return facade.SetClicheText(password, value);
        }

        /// <summary>
        /// Like the cliche text reader, this returns the facade's result unchanged.
        /// </summary>
        public CommandResult<string> GetAdvertisementText(int password)
        {
           return facade.GetAdvertisementText(password);
        }

        /// <summary>
        /// The value goes to the facade exactly as passed, with no check on null or length.
        /// </summary>
        public CommandResult SetAdvertisementText(int password,
                                                  string value)
        {
           return facade.SetAdvertisementText(password, value);
        }

        /// <summary>
        /// Reading and writing parameters per PaymentType are separate calls, and only the
        /// printable name can be written back.
        /// </summary>
        public CommandResult<PaymentTypeParameters> GetPaymentTypeParameters(int password,
                                                                             PaymentType paymentType)
        {
           return facade.GetPaymentTypeParameters(password, paymentType);
        }

        /// <summary>
        /// Only the printable name is passed for the given payment type, so any other
        /// PaymentTypeParameters fields are not settable through this member.
        /// </summary>
        public CommandResult SetPaymentTypeParameters(int password,
                                                      PaymentType paymentType,
                                                      string printableName)
        {
           return facade.SetPaymentTypeParameters(password, paymentType, printableName);
        }

        /// <summary>
        /// This returns TaxGroupParameters for one TaxGroup value, as the facade produces them.
        /// </summary>
        public CommandResult<TaxGroupParameters> GetTaxGroupParameters(int password,
                                                                       TaxGroup taxGroup)
        {
           return facade.GetTaxGroupParameters(password, taxGroup);
        }

        /// <summary>
        /// The percent is passed as a decimal without a range check here, for example 20 and 0.2
        /// reach the facade unchanged.
        /// </summary>
        public CommandResult SetTaxGroupParameters(int password,
                                                   TaxGroup taxGroup,
                                                   decimal percent,
                                                   string printableName)
        {
           return facade.SetTaxGroupParameters(password, taxGroup, percent, printableName);
        }

        /// <summary>
        /// The section number is a byte, so callers can only pass values from 0 to 255. Which of
        /// them are valid is decided by the facade.
        /// </summary>
        public CommandResult<SectionParameters> GetSectionParameters(int password,
                                                                     byte sectionNumber)
        {
           return facade.GetSectionParameters(password, sectionNumber);
        }

        /// <summary>
        /// Only the printable name is written for the section, and the number is forwarded as
        /// given.
        /// </summary>
        public CommandResult SetSectionParameters(int password,
                                                  byte sectionNumber,
                                                  string printableName)
        {
           return facade.SetSectionParameters(password, sectionNumber, printableName);
        }

        /// <summary>
        /// This returns the facade's CurrentState snapshot wrapped in a CommandResult.
        /// </summary>
        public CommandResult<CurrentState> ReadState(int password)
        {
           return facade.ReadState(password);
        }

        /// <summary>
        /// The register number is a byte forwarded as given, and the amount comes back as a
        /// decimal.
        /// </summary>
        public CommandResult<decimal> ReadMoneyRegister(int password,
                                                        byte registerNumber)
        {
           return facade.ReadMoneyRegister(password, registerNumber);
        }

        /// <summary>
        /// This has the same shape as ReadMoneyRegister but goes to the facade's
        /// operational-register reader.
        /// </summary>
        public CommandResult<decimal> ReadOperationalRegister(int password,
                                                              byte registerNumber)
        {
           return facade.ReadOperationalRegister(password, registerNumber);
        }

        /// <summary>
        /// This forwards only the password.
        /// </summary>
        public CommandResult Beep(int password)
        {
           return facade.Beep(password);
        }

        /// <summary>
        /// The drawer number is a byte passed through without a check.
        /// </summary>
        public CommandResult OpenDrawer(int password,
                                        byte drawerNumber)
        {
           return facade.OpenDrawer(password, drawerNumber);
        }

        /// <summary>
        /// The font number passes through, and the facade's FontParameters come back in the result.
        /// </summary>
        public CommandResult<FontParameters> ReadFontParameters(int password,
                                                                byte fontNumber)
        {
           return facade.ReadFontParameters(password, fontNumber);
        }

        /// <summary>
        /// The text is forwarded without wrapping or splitting, so line length handling belongs to
        /// the facade.
        /// </summary>
        public CommandResult PrintString(int password,
                                         string text)
        {
           return facade.PrintString(password, text);
        }

        /// <summary>
        /// This is the same as PrintString but forwards to the facade's bold variant.
        /// </summary>
        public CommandResult PrintBoldString(int password,
                                             string text)
        {
           return facade.PrintBoldString(password, text);
        }

        /// <summary>
        /// The font number and text pass through together, with no check that the font exists.
        /// </summary>
        public CommandResult PrintFontString(int password,
                                             byte fontNumber,
                                             string text)
        {
           return facade.PrintFontString(password, fontNumber, text);
        }

        /// <summary>
        /// The line count is a byte, so at most 255 lines can be requested in one call.
        /// </summary>
        public CommandResult FeedDocument(int password,
                                          byte linesCount)
        {
           return facade.FeedDocument(password, linesCount);
        }

        /// <summary>
        /// C# binds optional-parameter defaults at compile time by the reference's static type. A
        /// caller going through IFRService gets the interface's default, not this false.
        /// </summary>
        public CommandResult CutDocument(int password, bool cutType = false)
        {
           return facade.CutDocument(password, cutType);
        }

        /// <summary>
        /// The document name and number are forwarded as given.
        /// </summary>
        public CommandResult PrintDocumentHeader(int password,
                                                 string documentName,
                                                 int documentNumber)
        {
            return facade.PrintDocumentHeader(password, documentName, documentNumber);
        }

        /// <summary>
        /// This forwards only the password, and the outcome is whatever the facade's PrintXReport
        /// returns.
        /// </summary>
        public CommandResult PrintXReport(int password)
        {
            return facade.PrintXReport(password);
        }

        /// <summary>
        /// The facade receives only the password, and its result is returned unchanged.
        /// </summary>
        public CommandResult PrintZReport(int password)
        {
            return facade.PrintZReport(password);
        }

        /// <summary>
        /// The amount is a decimal forwarded without a sign or range check.
        /// </summary>
        public CommandResult MakeServiceIncome(int password,
                                               decimal amount)
        {
           return facade.MakeServiceIncome(password, amount);
        }

        /// <summary>
        /// This has the same shape as MakeServiceIncome and forwards to the facade's outgoing
        /// variant.
        /// </summary>
        public CommandResult MakeServiceOutgoing(int password,
                                                 decimal amount)
        {
           return facade.MakeServiceOutgoing(password, amount);
        }

        /// <summary>
        /// The DocumentType chosen here is not remembered by this class. Any rule that items must
        /// follow an open document is kept by the facade.
        /// </summary>
        public CommandResult OpenDocument(int password,
                                          DocumentType documentType)
        {
           return facade.OpenDocument(password, documentType);
        }

        /// <summary>
        /// Taxes arrive as a HashSet, so a tax group can appear at most once per item.
        /// </summary>
        public CommandResult MakeSell(int password,
                                      decimal quantity,
                                      decimal price,
                                      byte sectionNumber,
                                      HashSet<TaxGroup> taxes,
                                      string text,
                                      string exciseStamp,
                                      string physicalLabel,
                                      string productId,
                                      string barcode,
                                      string measureUnitCode)
        {
           // The eleven arguments keep the order of the signature. Reordering either side would
           // silently swap same-typed strings such as text and barcode.
           return facade.MakeSell(password, quantity, price, sectionNumber, taxes, text, exciseStamp, physicalLabel, productId, barcode, measureUnitCode);
        }

        public CommandResult MakeBuy(int password,
                                     decimal quantity,
                                     decimal price,
                                     byte sectionNumber,
                                     HashSet<TaxGroup> taxes,
                                     string text,
                                     string exciseStamp,
                                     string physicalLabel,
                                     string productId,
                                     string barcode,
                                     string measureUnitCode)
        {
           // This has the same argument order as MakeSell, so the same care applies to the string
           // parameters.
           return facade.MakeBuy(password, quantity, price, sectionNumber, taxes, text, exciseStamp, physicalLabel, productId, barcode, measureUnitCode);
        }

        public CommandResult MakeSellReturn(int password,
                                            decimal quantity,
                                            decimal price,
                                            byte sectionNumber,
                                            HashSet<TaxGroup> taxes,
                                            string text,
                                            string exciseStamp,
                                            string physicalLabel,
                                            string productId,
                                            string barcode,
                                            string measureUnitCode)
        {
           // Arguments pass in signature order to the facade's sell-return method.
           return facade.MakeSellReturn(password, quantity, price, sectionNumber, taxes, text, exciseStamp, physicalLabel, productId, barcode, measureUnitCode);
        }

        public CommandResult MakeBuyReturn(int password,
                                           decimal quantity,
                                           decimal price,
                                           byte sectionNumber,
                                           HashSet<TaxGroup> taxes,
                                           string text,
                                           string exciseStamp,
                                           string physicalLabel,
                                           string productId,
                                           string barcode,
                                           string measureUnitCode)
        {
           // Arguments pass in signature order to the facade's buy-return method.
           return facade.MakeBuyReturn(password, quantity, price, sectionNumber, taxes, text, exciseStamp, physicalLabel, productId, barcode, measureUnitCode);
        }

        /// <summary>
        /// The amount and the tax set go through unchanged, and the text is forwarded as is.
        /// </summary>
        public CommandResult MakeDiscount(int password,
                                          decimal amount,
                                          HashSet<TaxGroup> taxes,
                                          string text)
        {
           return facade.MakeDiscount(password, amount, taxes, text);
        }

        /// <summary>
        /// This mirrors MakeDiscount but calls the facade's surcharge method.
        /// </summary>
        public CommandResult MakeSurcharge(int password,
                                           decimal amount,
                                           HashSet<TaxGroup> taxes,
                                           string text)
        {
           return facade.MakeSurcharge(password, amount, taxes, text);
        }

        /// <summary>
        /// The subtotal is computed by the facade and returned as a decimal.
        /// </summary>
        public CommandResult<decimal> DocumentSubtotal(int password)
        {
           return facade.DocumentSubtotal(password);
        }

        /// <summary>
        /// This forwards only the password, and any state rollback is done by the facade.
        /// </summary>
        public CommandResult CancelDocument(int password)
        {
           return facade.CancelDocument(password);
        }

        /// <summary>
        /// Payments are keyed by PaymentType, so each type can carry one amount per call. The
        /// decimal result is whatever the facade computes.
        /// </summary>
        public CommandResult<decimal> CloseDocument(int password,
                                                    Dictionary<PaymentType, decimal> payments,
                                                    decimal discount,
                                                    HashSet<TaxGroup> taxes,
                                                    string text,
                                                    string customerEmail,
                                                    string customerPhone,
                                                    string customerBIN,
                                                    string tag)
        {
            // All nine arguments are forwarded in signature order. Customer email, phone and BIN
            // are strings passed as received.
            return facade.CloseDocument(password, payments, discount, taxes, text, customerEmail, customerPhone, customerBIN, tag);
        }

        /// <summary>
        /// This forwards only the password to the facade's RepeatDocument.
        /// </summary>
        public CommandResult RepeatDocument(int password)
        {
           return facade.RepeatDocument(password);
        }

        /// <summary>
        /// Each call carries one line of graphic data as a bool array, addressed by a ushort line
        /// number.
        /// </summary>
        public CommandResult LoadGraphicData(int password,
                                             ushort lineNumber,
                                             bool[] graphicData)
        {
           // The array is passed by reference to the facade, not copied here.
           return facade.LoadGraphicData(password, lineNumber, graphicData);
        }

        /// <summary>
        /// The start and end line numbers are forwarded without checking that start is not greater
        /// than end.
        /// </summary>
        public CommandResult PrintGraphicData(int password,
                                              ushort startLineNumber,
                                              ushort endLineNumber)
        {
           return facade.PrintGraphicData(password, startLineNumber, endLineNumber);
        }

        /// <summary>
        /// This is the ICommandProcessor entry. The raw command bytes go to the facade, and its
        /// byte reply is returned unchanged.
        /// </summary>
        public byte[] Process(byte[] command)
        {
            return facade.Process(command);
        }

        /// <summary>
        /// This takes no input and returns whatever bytes the facade's Fetch yields.
        /// </summary>
        public byte[] Fetch()
        {
            return facade.Fetch();
        }

        /// <summary>
        /// This is the ICommandPersister entry, and the facade's boolean reports the outcome.
        /// </summary>
        public bool Persist(byte[] command)
        {
            return facade.Persist(command);
        }

        /// <summary>
        /// This forwards the same kind of byte command used by Persist, and the facade decides what
        /// counts as a match.
        /// </summary>
        public bool Delete(byte[] command)
        {
            return facade.Delete(command);
        }

        public void Dispose()
        {
            // The null check makes Dispose repeatable: a second call finds null and does nothing.
            if (facade != null)
            {
                facade.Dispose();
                // Clearing the field drops the reference, so the disposed facade is not disposed
                // again.
                facade = null;
            }
        }
    }
}
