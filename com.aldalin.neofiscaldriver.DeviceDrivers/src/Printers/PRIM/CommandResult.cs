/*
 * Holds a two-byte command result, an error code and its supplement, with value equality.
 * Equality, hashing and text all rest on ToString, which formats both bytes as two-digit hex
 * joined by '|'; code 0x0A with supplement 0x01 gives "0A|01". Two separate instances with the
 * same bytes are therefore equal and hash alike.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{   
    public class CommandResult
    {
        #region PROPERTIES    
        public byte Код_ошибки { get; set; }
        public byte Дополнение_к_коду_ошибки { get; set; }
        #endregion

        #region IEquatable<CommandResult>
        public override bool Equals(object obj)
        {
            return Equals(obj as CommandResult);
        }

        public bool Equals(CommandResult other)
        {
            if(other == null)
                return false;

            if(ReferenceEquals(this, other))
                return true;
            
            if(other.ToString() == ToString())
                return object.Equals(other.ToString(), ToString());

            return false;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return Код_ошибки.ToString("X2")
                 + '|'
                 + Дополнение_к_коду_ошибки.ToString("X2");
        }
        #endregion   
    }
}
