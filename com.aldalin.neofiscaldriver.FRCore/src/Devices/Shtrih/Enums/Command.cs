/*
 * Lists the one-byte command codes of the register protocol as constants, so they can be used in
 * switch cases and attribute arguments. Several values carry two names; for example, MONEY_REG and
 * ReadMoneyRegister are both 0x1A. A single switch can therefore use only one name of each pair,
 * because duplicate case labels do not compile.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Коды команд протокола ФР
    /// </summary>
    public static class Command
    {
        public const byte PrintBoldString = 0x12;
        public const byte Beep = 0x13;
        public const byte PrintString = 0x17;
        public const byte PrintLine = 0x18;
        public const byte MONEY_REG = 0x1A;
        public const byte ReadMoneyRegister = MONEY_REG;
        public const byte ReadOperationalRegister = 0x1B;
        public const byte WriteTable = 0x1E;
        public const byte ReadTable = 0x1F;
        public const byte SET_TIME = 0x21;
        public const byte SET_DATE = 0x22;
        public const byte CONFIRM_DATE = 0x23;
        public const byte CutCheck = 0x25;
        public const byte ReadFontSettings = 0x26;
        public const byte OpenDrawer = 0x28;
        public const byte FeedDocument = 0x29;
        public const byte PrintFontString = 0x2F;
        public const byte PrintXReport = 0x40;
        public const byte PrintZReport = 0x41;
        public const byte SERVICE_INCOME = 0x50;
        /// <summary>
        /// Income, Outgoing and CloseTicket are aliases of the upper-case constants just above
        /// them, so either name matches the same received byte.
        /// </summary>
        public const byte Income = SERVICE_INCOME;
        public const byte SERVICE_WITHDRAW = 0x51;
        public const byte Outgoing = SERVICE_WITHDRAW;
        public const byte Sell = 0x80;
        public const byte Buy = 0x81;
        public const byte SellReturn = 0x82;
        public const byte BuyReturn = 0x83;
        public const byte CLOSE_CHECK = 0x85;
        public const byte CloseTicket = CLOSE_CHECK;
        public const byte MakeDiscount = 0x86;
        public const byte MakeSurcharge = 0x87;
        public const byte CancelCheck = 0x88;
        public const byte DocumentSubtotal = 0x89;
        public const byte RepeatDocument = 0x8C;
        public const byte OpenCheck = 0x8D;
        public const byte LoadGraphicData = 0xC0;
        public const byte PrintGraphicData = 0xC3;
        /// <summary>
        /// ReadPOSState is listed last although it has the lowest value; the list is not kept in
        /// numeric order.
        /// </summary>
        public const byte ReadPOSState = 0x11;

        /// <summary>
        ///     Запрос типа эмулятора (команда эмулятора, в протоколе ФР не занята)
        /// </summary>
        public const byte EMULATOR_TYPE = 0xFE;
    }
}
