using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions
{
    public static class DeviceContextExtensions
    {
        /// <summary>
        /// Пользователь (учетная запись ФР) текущей команды, либо null для команды без пароля
        /// </summary>
        public static AbstractUser GetCurrentUser(this DeviceContext source)
        {
            var handler = source.Handler as IPasswordRequiredMessageHandler;

            return handler == null ? null : handler.User;
        }

        /// <summary>
        /// Идентификатор кассира для ОФД: по номеру учетной записи (пользователя ФР) текущей команды из списка
        /// "[номер учетной записи]:[идентификатор кассира]|...", иначе кассир по умолчанию
        /// </summary>
        public static string GetCurrentContextCashier(this DeviceContext source)
        {
            var configuration = source.ContextCashierConfiguration;
            var handler = source.Handler as IPasswordRequiredMessageHandler;

            if (configuration == null)
                return null;

            if (handler != null && handler.User != null && !string.IsNullOrEmpty(configuration.PermittedContextCashiers))
            {
                foreach (var item in configuration.PermittedContextCashiers.Split('|'))
                {
                    var parts = item.Split(new[] { ':' }, 2);
                    if (parts.Length == 2 && parts[0].Trim() == handler.User.Number.ToString())
                        return parts[1].Trim();
                }
            }

            return configuration.DefaultContextCashier;
        }
    }
}
