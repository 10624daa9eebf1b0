/*
 * The supervising taxation body: tax payers' structure, registration cards, consolidated reports
 * and taxation area users refer to it.
 */
namespace com.aldalin.brasalor.Domain.Entities.Others
{
    /// <summary>
    /// Сущность "Налоговый орган".
    /// </summary>
    public class Taxation : AbstractDataObject
    {
    }
}
