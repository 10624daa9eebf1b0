/*
 * Counter whose value is a decimal, kept in the Counter table's DecimalValue.
 */
using System;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters.Base;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Counters
{
    public class DecimalCounter : AbstractCounter<decimal>
    {
    }
}
