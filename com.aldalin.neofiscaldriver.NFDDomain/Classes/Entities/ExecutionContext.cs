/*
 * Row of the ExecutionContext table. Type is written as the enum member's name, so stored rows
 * rely on those names. The other four fields are plain string columns.
 */
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities
{
    /// <summary>
    /// Контекст выполняемой операции, сохраняемый для ее повтора после сбоя
    /// </summary>
    public class ExecutionContext : AbstractEntity
    {
        public virtual ExecutionContextType Type { get; set; }

        public virtual string Data { get; set; }

        public virtual string SignedRequest { get; set; }

        public virtual string Request { get; set; }

        public virtual string Response { get; set; }
    }
}
