/*
 * Abstract base for report logs: each record stores the file name, an action context string, when
 * the action happened and which area user did it. Inside the class the name DateTime means the
 * property, so its type is written as System.DateTime.
 */
using com.aldalin.brasalor.Domain.Entities.Users;

namespace com.aldalin.brasalor.Domain.Entities.Reports
{
    public abstract class ReportLog : AbstractDataObject
    {
        /// <summary>
        /// Имя файла.
        /// </summary>
        public virtual string FileName { get; set; }

        /// <summary>
        /// Контекст действия.
        /// </summary>
        public virtual string ActionContext { get; set; }

        /// <summary>
        /// Дата и время действия.
        /// </summary>
        public virtual System.DateTime DateTime { get; set; }

        /// <summary>
        /// Пользователь, выполнивший действие.
        /// </summary>
        public virtual AbstractAreaUser User { get; set; }
    }
}
