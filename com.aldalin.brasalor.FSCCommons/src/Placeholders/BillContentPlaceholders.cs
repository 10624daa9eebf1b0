/*
 * Defines the bracketed tokens that may appear in stored receipt text, plus two text checks the
 * parser runs on each assembled row. Each instance registers itself in a static map keyed by its
 * code, so codes can be looked up and must be unique, and equality compares codes. IsOldCheck
 * spots a receipt-link row. ReplaceOFDDocumentNumberToOfflineMode rewrites the tail of a row that
 * begins with "ФП" when the document was registered offline.
 */
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill;

namespace com.aldalin.brasalor.FSCCommons.Classes.Placeholders {
    public sealed class BillContentPlaceholders {
        public static readonly BillContentPlaceholders OFD_DN = new BillContentPlaceholders( "OFD_DN" );
        public static readonly BillContentPlaceholders DN = new BillContentPlaceholders( "DN" );
        public static readonly BillContentPlaceholders QR_CODE = new BillContentPlaceholders( "QR_CODE" );
        public static readonly BillContentPlaceholders QR_CODE_MARK = new BillContentPlaceholders( "QR_CODE_MARK" );
        public static readonly BillContentPlaceholders LINE = new BillContentPlaceholders( "LINE" );
        public static readonly BillContentPlaceholders IS_SYNC = new BillContentPlaceholders( "IS_SYNC" );
        public static readonly BillContentPlaceholders BR = new BillContentPlaceholders( "BR" );

        public string Code { get; private set; }
        public string Placeholder { get; private set; }

        /// <summary>
        /// The instance constructors fill this map while the static fields above are initialised in
        /// textual order, so it is created lazily there. An initializer here would run after those
        /// fields and replace the map they filled.
        /// </summary>
        private static Dictionary<string, BillContentPlaceholders> Map { get; set; }
        public static IEnumerable<string> Codes {
            get { return Map.Keys; }
        }

        public static IEnumerable<BillContentPlaceholders> Values {
            get { return Map.Values; }
        }

        private BillContentPlaceholders(string code) {
            if (code == null) {
                throw new Exception( "Значение поля 'Code' не может быть NULL." );
            }

            Code = code;
            // Rows are searched for this bracketed form, for example [LINE] for the LINE code.
            Placeholder = "[{0}]".FillWith(code);

            if (Map == null) {
                Map = new Dictionary<string, BillContentPlaceholders>();
            }

            // A second instance with the same code throws during type initialisation.
            if (Map.ContainsKey( Code )) {
                throw new Exception( "Значение поля 'Code' должно быть уникальным." );
            }

            Map.Add( code, this );
        }

        /// <summary>
        /// An unknown code gives null, and a null code throws from the dictionary lookup.
        /// </summary>
        public static BillContentPlaceholders GetByCode(string code) {
            if(Map.ContainsKey(code))
                return Map[ code ];
            return null;
        }

        public override string ToString() {
            return Code;
        }

        public override bool Equals(object obj) {
            return Equals( obj as BillContentPlaceholders );
        }

        public bool Equals(BillContentPlaceholders other) {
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

        public static bool operator ==(BillContentPlaceholders x, BillContentPlaceholders y) {
            if (( object ) x == null) {
                return ( object ) y == null;
            }

            return x.Equals( y );
        }

        public static bool operator !=(BillContentPlaceholders x, BillContentPlaceholders y) {
            return !( x == y );
        }

        /// <summary>
        /// True for a row holding an http or https link up to its first "?", or a dotted
        /// four-number host followed by a path and "/?". The parser stops reading after such a row,
        /// and RowFactory renders it as a QR code.
        /// </summary>
        public static bool IsOldCheck(string rowText) {
            //URL для чека
            string pattern = @"^http.?://.*?\?|(?:\d{1,3}\.){3}\d{1,3}/.+/\?";
            return Regex.IsMatch( rowText, pattern );
        }

        public static string ReplaceOFDDocumentNumberToOfflineMode(string text, FiscalItemBillDetails fiscalItem) {
            // Only rows starting with "ФП" are touched; empty rows and all other rows come back
            // unchanged.
            if (text.Length == 0 || !text.StartsWith( "ФП" )) {
                return text;
            }

            string gOfflineModeMark = "(автономный)";
            // Example: a 30-character row and DocumentNumber "77" give 30 - (12 + 2) = 16. The
            // first 16 characters are kept and "77(автономный)" replaces the last 14. The mark
            // here is the literal text and is not localized.
            int index = text.Length - ( gOfflineModeMark.Length + fiscalItem.DocumentNumber.Length );

            return fiscalItem.IsRegisteredInOFDOffline ? text.Substring( 0, index ) + fiscalItem.DocumentNumber + gOfflineModeMark : text;
        }
    }
}
