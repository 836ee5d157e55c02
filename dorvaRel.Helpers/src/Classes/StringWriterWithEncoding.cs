/*
 * StringWriter whose Encoding property returns the encoding given at construction, so an XmlWriter
 * over it declares that encoding instead of UTF-16.
 */
using System.IO;
using System.Text;

namespace dorvaRel.Helpers.Classes
{
    public sealed class StringWriterWithEncoding : StringWriter
    {
        private readonly Encoding encoding;

        public StringWriterWithEncoding(Encoding encoding)
        {
            this.encoding = encoding;
        }

        public override Encoding Encoding
        {
            get { return encoding; }
        }
    }
}
