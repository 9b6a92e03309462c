using System.IO;
using System.Xml;
using System.Xml.Xsl;

namespace Selvonex.Core.Xml
{
    /// <summary>
    /// Loads XSLT stylesheets and runs them on XML text.
    /// </summary>
    public static class XmlTools
    {
        public static XslCompiledTransform GetXslt(XmlDocument stylesheet)
        {
            var transform = new XslCompiledTransform();
            transform.Load(stylesheet);
            return transform;
        }

        /// <summary>
        /// Transforms the XML text and returns the output as text.
        /// </summary>
        public static string GetXsltTransformResult(string xml, XslCompiledTransform transform, XsltArgumentList arguments = null)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            using (var writer = new StringWriter())
            {
                transform.Transform(reader, arguments, writer);
                return writer.ToString();
            }
        }
    }
}
