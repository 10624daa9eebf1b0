/*
 * Closed set of barcode kinds identified by string codes, built with a self-registering pattern.
 * Each static instance adds itself to a map in its constructor, GetByCode finds an instance by
 * exact code or returns null, and two instances are equal when their codes match.
 */
using System;
using System.Collections.Generic;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill {
    public sealed class BarcodeType {
        public static readonly BarcodeType EAN13 = new BarcodeType( "EAN13" );
        public static readonly BarcodeType QRCODE = new BarcodeType( "QRCODE" );
        public static readonly BarcodeType CODE39 = new BarcodeType( "CODE39" );
        public static readonly BarcodeType CODE93 = new BarcodeType( "CODE93" );
        public static readonly BarcodeType CODE128 = new BarcodeType( "CODE128" );
        public static readonly BarcodeType DATAMATRIX = new BarcodeType( "DATAMATRIX" );

        public string Code { get; private set; }

        /// <summary>
        /// Created lazily in the constructor, because an initializer here would run after the
        /// instances above and replace the map they filled.
        /// </summary>
        private static Dictionary<string, BarcodeType> Map { get; set; }
        public static IEnumerable<string> Codes {
            get { return Map.Keys; }
        }

        public static IEnumerable<BarcodeType> Values {
            get { return Map.Values; }
        }

        private BarcodeType(string code) {
            if (code == null) {
                throw new Exception( "Значение поля 'Code' не может быть NULL." );
            }

            Code = code;

            if (Map == null) {
                Map = new Dictionary<string, BarcodeType>();
            }

            // Duplicate codes are rejected, so Codes and Values list each kind exactly once.
            if (Map.ContainsKey( Code )) {
                throw new Exception( "Значение поля 'Code' должно быть уникальным." );
            }

            Map.Add( code, this );
        }

        public static BarcodeType GetByCode(string code) {
            if(Map.ContainsKey(code))
                return Map[ code ];
            return null;
        }

        public override string ToString() {
            return Code;
        }

        public override bool Equals(object obj) {
            return Equals( obj as BarcodeType );
        }

        /// <summary>
        /// Reference identity short-circuits; otherwise two instances match when their Code strings
        /// are equal under ordinal comparison.
        /// </summary>
        public bool Equals(BarcodeType other) {
            if (( object ) other == null)
                return false;

            if (( object ) ( this ) == ( object ) other)
                return true;

            if (other.Code == Code)
                return Equals( ( object ) other.Code, ( object ) Code );
            return false;
        }

        public override int GetHashCode() {
            return Code.GetHashCode();
        }

        /// <summary>
        /// Handles null on either side: two nulls are equal, and one null is not.
        /// </summary>
        public static bool operator ==(BarcodeType x, BarcodeType y) {
            if (( object ) x == null) {
                return ( object ) y == null;
            }

            return x.Equals( y );
        }

        public static bool operator !=(BarcodeType x, BarcodeType y) {
            return !( x == y );
        }
    }
}
