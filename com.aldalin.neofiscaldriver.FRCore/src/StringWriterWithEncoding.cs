using System.IO;
using System.Text;

namespace com.aldalin.neofiscaldriver.FRCore.Classes
{
    /// <summary>
    /// Provides the ability to specify encoding in constructor.
    /// </summary>
    public class StringWriterWithEncoding : StringWriter
    {
        private readonly Encoding encoding;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringWriterWithEncoding"/> class with the specified encoding.
        /// </summary>
        /// <param name="encoding">The encoding to be used.</param>
        public StringWriterWithEncoding(Encoding encoding)
        {
            // Stored without a check, so passing null makes Encoding return null.
            this.encoding = encoding;
        }

        /// <summary>
        /// Gets the <see cref="T:System.Text.Encoding"/> in which the output is written.
        /// </summary>
        /// <returns>
        /// The Encoding in which the output is written.
        /// </returns>
        public override Encoding Encoding
        {
            // StringWriter otherwise reports UTF-16, so an XmlWriter over this writer would
            // declare UTF-16; returning the chosen encoding makes the XML declaration match it.
            get { return encoding; }
        }
    }
}
