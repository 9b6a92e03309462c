using System.IO;
using System.Linq;
using System.Xml;
using HtmlAgilityPack;

namespace SOLVOFEN.SharedData.Xliff
{
   /// <summary>
   /// Turns HTML, well-formed or not, into an XML document through HtmlAgilityPack. A fragment is
   /// wrapped in one html element, so several top-level nodes still make one document; entities in
   /// the text become the characters they stand for.
   /// </summary>
   public static class Html2Xml
   {
      public static XmlDocument Convert(string html)
         {
         var htmlDocument = new HtmlDocument { OptionOutputAsXml = true, OptionWriteEmptyNodes = true };
         htmlDocument.LoadHtml(html ?? string.Empty);
         if (htmlDocument.DocumentNode.SelectSingleNode("html") == null)
            {
            htmlDocument.LoadHtml("<html>" + html + "</html>");
            }
         foreach (var text in htmlDocument.DocumentNode.Descendants().OfType<HtmlTextNode>().Where(t => t.ParentNode.Name != "script" && t.ParentNode.Name != "style"))
            {
            text.Text = HtmlEntity.DeEntitize(text.Text);
            }
         var xml = new StringWriter();
         htmlDocument.DocumentNode.SelectSingleNode("html").WriteTo(xml);
         var document = new XmlDocument();
         document.LoadXml(xml.ToString());
         return document;
         }
   }
}
