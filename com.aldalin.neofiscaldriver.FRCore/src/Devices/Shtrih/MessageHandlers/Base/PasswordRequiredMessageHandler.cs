/*
 * Adds a password check to a command handler: a four-byte password is read and must match a user
 * of type TUser, or the command is rejected with ERR_4FH.
 */
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base
{
    /// <summary>
    /// Обработчик команды, требующей пароля пользователя с правами не ниже <typeparamref name="TUser"/>
    /// </summary>
    public abstract class PasswordRequiredMessageHandler<TUser> : AbstractMessageHandler, IPasswordRequiredMessageHandler
        where TUser : AbstractUser
    {
        /// <summary>
        /// Переданный пароль
        /// </summary>
        public uint Password { get; private set; }

        /// <summary>
        /// Пользователь, которому принадлежит пароль
        /// </summary>
        public TUser User { get; private set; }

        /// <summary>
        /// This explicit interface member exposes the found user as AbstractUser to code that does
        /// not know TUser.
        /// </summary>
        AbstractUser IPasswordRequiredMessageHandler.User
        {
            get { return User; }
        }

        protected PasswordRequiredMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override void FetchData()
        {
            base.FetchData();
            // AbstractMessageHandler.FetchData reads nothing, so the password is always the first
            // four parameter bytes. Subclasses that call this first read their own fields after
            // it.
            Password = (uint)ParametersReader.ReadUInt64(4);
        }

        protected override void Validate()
        {
            // OfType also matches users of types derived from TUser, and with duplicate passwords
            // the first match wins. This check runs before base.Validate, so a wrong password is
            // reported even when the mode is also wrong.
            User = Context.TablesManager.UsersTable.OfType<TUser>().FirstOrDefault(x => x.Password == Password);
            if (User == null)
                Return(Error.ERR_4FH);

            base.Validate();
        }
    }
}
