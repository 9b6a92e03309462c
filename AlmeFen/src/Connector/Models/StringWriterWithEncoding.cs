/*
 * A StringWriter whose Encoding property reports the encoding passed to its constructor, not
 * UTF-16.
 */
using System.Text;

using System.IO;

namespace Connector.Models
{
    public class StringWriterWithEncoding : StringWriter
    {
        private Encoding encoding;

        public StringWriterWithEncoding(StringBuilder builder, Encoding encoding) : base(builder)
        {
            this.encoding = encoding;
        }
        /// <summary>
        /// Writers such as XmlWriter read this property for the XML declaration, so a writer built
        /// with UTF-8 declares utf-8.
        /// </summary>
        public override Encoding Encoding
        {
            get { return encoding; }
        }
    }
}
