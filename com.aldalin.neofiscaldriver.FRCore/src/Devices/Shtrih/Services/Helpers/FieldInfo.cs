using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Services.Helpers
{
    /// <summary>
    /// Тип значения настройки и код поля таблицы настроек, где она хранится
    /// </summary>
    public class FieldInfo
    {
        public Type Type { get; private set; }

        public string Code { get; private set; }

        public FieldInfo(Type type, string code)
        {
            Type = type;
            Code = code;
        }
    }
}
