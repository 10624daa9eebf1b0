using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.DataBase.Updater.Attributes
{
    /// <summary>
    /// Номер (порядок применения) и описание обновления структуры локального хранилища данных
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class DbUpdateInfoAttribute : Attribute
    {
        public int Number { get; }

        public string Description { get; }

        public DbUpdateInfoAttribute(int number, string description)
        {
            Number = number;
            Description = description;
        }
    }
}
