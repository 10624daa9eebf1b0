/*
 * Closed set of formatting kinds that a receipt metadata line can name, looked up by string code.
 * Instances register themselves in a static map from the constructor, so each code exists once,
 * GetByCode returns the instance or null, and equality and hashing go by code. NORMAL is the
 * parser's fallback for lines without metadata. TOTAL and SHTRIH_2 wrap at half width, and BARCODE
 * is matched as a prefix of the metadata line.
 */
using System;
using System.Collections.Generic;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill {
    public sealed class BillMetadataType {
        public static readonly BillMetadataType DEFAULT = new BillMetadataType( "DEFAULT" );
        public static readonly BillMetadataType NORMAL = new BillMetadataType( "NORMAL" );
        public static readonly BillMetadataType TOTAL = new BillMetadataType( "TOTAL" );
        public static readonly BillMetadataType BOLD = new BillMetadataType( "BOLD" );
        public static readonly BillMetadataType SHTRIH_1 = new BillMetadataType( "SHTRIH_1" );
        public static readonly BillMetadataType SHTRIH_2 = new BillMetadataType( "SHTRIH_2" );
        public static readonly BillMetadataType SHTRIH_3 = new BillMetadataType( "SHTRIH_3" );
        public static readonly BillMetadataType SHTRIH_4 = new BillMetadataType( "SHTRIH_4" );
        public static readonly BillMetadataType SHTRIH_5 = new BillMetadataType( "SHTRIH_5" );
        public static readonly BillMetadataType SHTRIH_6 = new BillMetadataType( "SHTRIH_6" );
        public static readonly BillMetadataType SHTRIH_7 = new BillMetadataType( "SHTRIH_7" );
        public static readonly BillMetadataType QRCODE = new BillMetadataType( "QRCODE" );
        public static readonly BillMetadataType BARCODE = new BillMetadataType( "BARCODE" );

        public string Code { get; private set; }

        /// <summary>
        /// Left without an initializer and created in the constructor, because the static instances
        /// above are built first. An initializer here would replace the map they filled.
        /// </summary>
        private static Dictionary<string, BillMetadataType> Map { get; set; }
        public static IEnumerable<string> Codes {
            get { return Map.Keys; }
        }

        public static IEnumerable<BillMetadataType> Values {
            get { return Map.Values; }
        }

        private BillMetadataType(string code) {
            if (code == null) {
                throw new Exception( "Значение поля 'Code' не может быть NULL." );
            }

            Code = code;

            if (Map == null) {
                Map = new Dictionary<string, BillMetadataType>();
            }

            // A repeated code throws while the type is being initialised, which makes the whole
            // type unusable.
            if (Map.ContainsKey( Code )) {
                throw new Exception( "Значение поля 'Code' должно быть уникальным." );
            }

            Map.Add( code, this );
        }

        /// <summary>
        /// Exact, case-sensitive lookup, whereas RowFactory matches BARCODE case-insensitively as a
        /// prefix.
        /// </summary>
        public static BillMetadataType GetByCode(string code) {
            if(Map.ContainsKey(code))
                return Map[ code ];
            return null;
        }

        public override string ToString() {
            return Code;
        }

        public override bool Equals(object obj) {
            return Equals( obj as BillMetadataType );
        }

        public bool Equals(BillMetadataType other) {
            if (( object ) other == null)
                return false;

            if (( object ) ( this ) == ( object ) other)
                return true;

            if (other.Code == Code)
                return Equals( ( object ) other.Code, ( object ) Code );
            return false;
        }

        /// <summary>
        /// The hash uses the code, matching Equals, so instances work as dictionary keys.
        /// </summary>
        public override int GetHashCode() {
            return Code.GetHashCode();
        }

        /// <summary>
        /// Null-aware: comparing two nulls gives true without calling Equals.
        /// </summary>
        public static bool operator ==(BillMetadataType x, BillMetadataType y) {
            if (( object ) x == null) {
                return ( object ) y == null;
            }

            return x.Equals( y );
        }

        public static bool operator !=(BillMetadataType x, BillMetadataType y) {
            return !( x == y );
        }
    }
}
