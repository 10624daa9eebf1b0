/*
 * Base class for users of the area applications: adds job post, default language, an access
 * schedule template, a key container, assigned roles and failed-login tracking to the AbstractUser
 * login data.
 */
using com.aldalin.brasalor.Domain.Entities.AccessRules;
using com.aldalin.brasalor.Domain.Entities.Catalogs;
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;
using com.aldalin.brasalor.Domain.Entities.EntityContexts;
using com.aldalin.brasalor.Domain.Entities.Others;
using com.aldalin.brasalor.Domain.TypeConverters;
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.aldalin.brasalor.Domain.Entities.Users
{
    public class AbstractAreaUser : AbstractUser
    {
        public virtual string Post { get; set; }
        public virtual string DefaultLanguage { get; set; }
        public virtual AccessRuleTemplate AccessRuleTemplate { get; set; }
        public virtual KeyContainer KeyContainer { get; set; }
        /// <summary>
        /// The converter attribute lets TypeDescriptor-based conversion build this list from a
        /// sequence of role code strings.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(UserRolesTypeConverter))]
        public virtual IList<UserRole> Roles { get; set; }
        /// <summary>Количество неудачных попыток аутентификации</summary>
        public virtual int AuthorizationWrongTryCount { get; set; }
        /// <summary>
        /// Together with the failure count, this records when the last failed attempt happened.
        /// </summary>
        public virtual DateTime AuthorizationLastWrongTryDateTime { get; set; }
        public virtual DateTime AuthorizationPasswordChangedDateTime { get; set; }
    }
}
