/*
 * Carries the values of a close-ticket text block: customer email, phone and BIN, a tag, and the
 * remaining free text.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket
{
    public class CloseTicketTextBlockData
    {
        public string CustomerEmail { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerBIN { get; set; }
        public string Tag { get; set; }
        public string Text { get; set; }
    }
}
