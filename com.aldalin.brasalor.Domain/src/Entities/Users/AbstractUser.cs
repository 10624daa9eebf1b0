/*
 * Adds login, password hash, an enabled flag and a creation timestamp to the person base; Enabled
 * fulfils IEnableable.
 */
using System;
using com.aldalin.brasalor.Domain.Entities.Interfaces;

namespace com.aldalin.brasalor.Domain.Entities.Users
{
    public class AbstractUser : AbstractPerson, IEnableable
    {
        public virtual string Login { get; set; }
        public virtual string PasswordHash { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual DateTime CreationDateTime { get; set; }
    }
}
