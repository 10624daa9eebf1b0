/*
 * Catalog entries for why a KKM was registered or deregistered; the card keeps a free-text
 * description beside each.
 */
namespace com.aldalin.brasalor.Domain.Entities.KKMs.RegistrationCards
{
    public class RegistrationReason : AbstractDataObject
    {
    }

    public class DeregistrationReason : AbstractDataObject
    {
    }
}
