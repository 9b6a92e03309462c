using System.IO;
using System.Xml;
using HtmlAgilityPack;

namespace SOLVOFEN.SharedData.Xliff
{
   /// <summary>
   /// Turns HTML, well-formed or not, into an XML document through HtmlAgilityPack. The markup is
   /// wrapped in one html element, so a fragment with several top-level nodes is still one
   /// document.
   /// </summary>
   public static class Html2Xml
   {
      public static XmlDocument Convert(string html)
         {
         var htmlDocument = new HtmlDocument { OptionOutputAsXml = true, OptionWriteEmptyNodes = true };
         htmlDocument.LoadHtml("<html>" + html + "</html>");
         var xml = new StringWriter();
         htmlDocument.DocumentNode.SelectSingleNode("html").WriteTo(xml);
         var document = new XmlDocument();
         document.LoadXml(xml.ToString());
         return document;
         }
   }
}
