/*
 * Converts XliffDocument objects to XLIFF text and back using three XSLT stylesheets loaded from
 * embedded assembly resources when the class is first used. Writing takes two transforms: the
 * document's string form becomes a skeleton, and the skeleton becomes XLIFF, with a storeSkeleton
 * parameter. Reading runs a third stylesheet over the input and then walks the result with a
 * forward-only reader, taking file attributes, tool values and groups. Groups are read
 * recursively: ParseGroup reads a group's attributes, and ParseSkeleton reads either its value or
 * its nested groups.
 */
using Selvonex.Core.Xml;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security;
using System.Xml;
using System.Xml.Xsl;

namespace SOLVOFEN.SharedData.Xliff
{
  public static class XliffLibrary
  {
      /// <summary>
      /// Static readonly fields are built once, on first use of the class; a missing or invalid
      /// resource makes type initialization fail, and every later use of the class then throws
      /// TypeInitializationException.
      /// </summary>
      private static readonly XslCompiledTransform _buildSkeleton = Selvonex.Core.Xml.XmlTools.GetXslt(GetXslt("BuildSkeleton.xslt"));
      private static readonly XslCompiledTransform _fromXliff = Selvonex.Core.Xml.XmlTools.GetXslt(GetXslt("FromXliff.xslt"));
      private static readonly XslCompiledTransform _toXliff = Selvonex.Core.Xml.XmlTools.GetXslt(GetXslt("ToXliff.xslt"));

      public static string ToXliff(XliffDocument xliffDocument)
         {
         // The skeleton built from the document's ToString text is the input of the second
         // transform, which here gets storeSkeleton true.
         var xlf = XmlTools.GetXsltTransformResult(xliffDocument.ToString(), _buildSkeleton);
         var xsltParameters = new XsltArgumentList();
         xsltParameters.AddParam("storeSkeleton", string.Empty, true);
         return XmlTools.GetXsltTransformResult(xlf, _toXliff, xsltParameters);
         }

      public static string ToXliff(XliffDocument xliffDocument, out string skeleton)
         {
         // Takes the same two steps but hands the intermediate skeleton back to the caller and
         // passes false for storeSkeleton where the other overload passes true.
         skeleton = XmlTools.GetXsltTransformResult(xliffDocument.ToString(), _buildSkeleton);
         var xsltParameters = new XsltArgumentList();
         xsltParameters.AddParam("storeSkeleton", string.Empty, false);
         return XmlTools.GetXsltTransformResult(skeleton, _toXliff, xsltParameters);
         }

      public static XliffDocument FromXliff(string xmlDocument)
         {
         using (var stringReader = new StringReader(XmlTools.GetXsltTransformResult(xmlDocument, _fromXliff)))
            {
            var xmlTextReader = new XmlTextReader(stringReader);
            var xliffDocument = new XliffDocument();
            while (xmlTextReader.Read())
               {
               // Only elements are dispatched; text, whitespace and end tags are passed over at
               // this level.
               if (xmlTextReader.NodeType != XmlNodeType.Element)
                  {
                  continue;
                  }

               switch (xmlTextReader.Name)
                  {
                  case "xlf:file":
                     var sourcelanguage = xmlTextReader.GetAttribute("source-language");
                     var targetLanguage = xmlTextReader.GetAttribute("target-language");
                     var docName =  xmlTextReader.GetAttribute("original");
                     // Language attributes go through CultureInfo, which throws
                     // CultureNotFoundException for an unknown name; a missing or empty attribute
                     // leaves the document's existing value.
                     if (!string.IsNullOrEmpty(sourcelanguage))
                        xliffDocument.SourceLanguage = new CultureInfo(sourcelanguage);
                     if (!string.IsNullOrEmpty(targetLanguage))
                        xliffDocument.TargetLanguage = new CultureInfo(targetLanguage);
                     if (!string.IsNullOrEmpty(docName))
                        xliffDocument.ID = docName;

                     continue;
                  case "altevia:value":
                     AddToolInfo(xliffDocument,
                                 xmlTextReader);
                     continue;
                  case "xlf:group":
                     // A group without resname comes back null and is not added.
                     var group = ParseGroup(xmlTextReader);
                     if (group != null)
                        {
                        xliffDocument.Groups.Add(group);
                        }
                     
                     continue;
                  default:
                     continue;
                  }
               }

            return xliffDocument;
            }
         }

      private static XliffGroup ParseGroup(XmlReader xmlTextReader)
         {
         // Without resname the group is not read further, and the reader stays on its element.
         var name = xmlTextReader.GetAttribute("resname");
         if (string.IsNullOrEmpty(name))
            {
            return null;
            }

         var maxWidth = xmlTextReader.GetAttribute("maxwidth");
         var sizeUnit = xmlTextReader.GetAttribute("size-unit");

         var xliffGroup = new XliffGroup(name);
         int outMaxWidth;
         // TryParse returns false for null or non-numeric text, so a missing maxwidth leaves
         // MaxSize at 0, which ToString treats as no limit.
         if (int.TryParse(maxWidth,
                          NumberStyles.Integer,
                          CultureInfo.InvariantCulture,
                          out outMaxWidth))
            {
            xliffGroup.MaxSize = outMaxWidth;
            }
         if (!string.IsNullOrEmpty(sizeUnit))
            {
            // Unrecognized unit strings become Char here.
            xliffGroup.SizeUnit = GetUnit(sizeUnit);
            }

         // The reader goes back to the element after the attributes, because IsEmptyElement
         // below is false while it stands on an attribute.
         if (xmlTextReader.MoveToFirstAttribute()) 
            {
            // MoveToFirstAttribute already stands on the first attribute, so it is checked before
            // the loop handles the rest; an attribute such as "altevia:origin" is stored under
            // "origin".
            if (xmlTextReader.Name.StartsWith("altevia:", StringComparison.Ordinal))
               {
               AddAdditionalAttribute(xmlTextReader,
                                       xliffGroup);
               }
            while (xmlTextReader.MoveToNextAttribute())
               {
               if (xmlTextReader.Name.StartsWith("altevia:", StringComparison.Ordinal))
                  {
                  AddAdditionalAttribute(xmlTextReader,
                                          xliffGroup);
                  }
               }
            xmlTextReader.MoveToElement();
            }

            

         // A self-closing group has no skeleton, so it keeps an empty Value and no children.
         if (xmlTextReader.IsEmptyElement)
            {
            return xliffGroup;
            }

         ParseSkeleton(xliffGroup,
                       xmlTextReader);
         return xliffGroup;
         }

      /// <summary>
      /// Expects skeleton as the first child element, then takes the first text or CDATA node as
      /// Value, or the outer XML of the first element that is not a group, or else collects nested
      /// groups until the enclosing xlf:group closes.
      /// </summary>
      private static void ParseSkeleton(XliffGroup xliffGroup,
                                        XmlReader xmlTextReader)
         {
         while (xmlTextReader.Read())
            {
            if (xmlTextReader.NodeType != XmlNodeType.Element)
               {
               continue;
               }

            if (xmlTextReader.Name == "skeleton")
               {
               break;
               }

            // Whitespace and other non-element nodes are skipped first, but any element other than
            // skeleton directly inside the group is rejected.
            throw new Exception(string.Format("Invalid node found: {0}. Expected: skeleton",
                                 xmlTextReader.Name));
            }

         // An empty skeleton element leaves Value as the empty string set by the constructor.
         if (xmlTextReader.IsEmptyElement)
            {
            return;
            }

         // The skeleton is one level below its group, so a group at depth 2 has its skeleton at
         // depth 3 and a stop depth of 2; the closing tags of nested groups sit deeper and do not
         // end the loop.
         var depth = xmlTextReader.Depth - 1;

         while (xmlTextReader.Read())
            {
            if (xmlTextReader.NodeType == XmlNodeType.CDATA ||
                xmlTextReader.NodeType == XmlNodeType.Text)
               {
               // The first text or CDATA node ends the parse; its Value is the inner text, so a
               // CDATA section comes back without its wrapper.
               xliffGroup.Value = xmlTextReader.Value;
               return;
               }

            if (xmlTextReader.NodeType == XmlNodeType.EndElement &&
                xmlTextReader.Name == "xlf:group" &&
                xmlTextReader.Depth == depth)
               {
               return;
               }

            if (xmlTextReader.NodeType != XmlNodeType.Element)
               {
               continue;
               }

            if (xmlTextReader.Name == "xlf:group")
               {
               // Nested groups are parsed recursively and added under their own names, so a
               // repeated child name throws from XliffGroupList.Add.
               var childGroup = ParseGroup(xmlTextReader);
               if (childGroup != null)
                  {
                  xliffGroup.Children.Add(childGroup);
                  }

               continue;
               }

            // The first other element becomes the whole Value as markup, including its own tags,
            // and ReadOuterXml moves the reader past it.
            xliffGroup.Value = xmlTextReader.ReadOuterXml();
            return;
            }
         }

      /// <summary>
      /// Keys are the attribute name without its "altevia:" prefix. A repeated key throws from
      /// Dictionary.Add.
      /// </summary>
      private static void AddAdditionalAttribute(XmlReader pXmlTextReader,
                                                 XliffGroup pXliffGroup)
         {
         pXliffGroup.AdditionalAttributes.Add(pXmlTextReader.Name.Substring("altevia:".Length), pXmlTextReader.Value);
         }
      /// <summary>
      /// Stores the first text or CDATA found after a named altevia:value element in ToolInfo under
      /// that name; an element without a name is skipped.
      /// </summary>
      private static void AddToolInfo(XliffDocument pXliffDocument,
                                       XmlReader pXmlTextReader)
         {
         var name = pXmlTextReader.GetAttribute("name");

         if (string.IsNullOrEmpty(name))
            {
            return;
            }

         while (pXmlTextReader.Read())
            {
            if (pXmlTextReader.NodeType != XmlNodeType.CDATA &&
                pXmlTextReader.NodeType != XmlNodeType.Text)
               {
               continue;
               }

            pXliffDocument.ToolInfo.Add(name,
                                         pXmlTextReader.Value);
            return;
            }
         }   

      /// <summary>
      /// The reverse of XliffGroup.GetUnit; matching is case-sensitive, and anything unrecognized,
      /// including "unknown", falls back to Char.
      /// </summary>
      private static XliffSizeUnit GetUnit(string pUnit)
         {
         switch (pUnit)
            {
            case "byte":
               return XliffSizeUnit.Byte;
            case "char":
               return XliffSizeUnit.Char;
            case "cm":
               return XliffSizeUnit.Cm;
            case "dlgunit":
               return XliffSizeUnit.DialogUnit;
            case "em":
               return XliffSizeUnit.Em;
            case "ex":
               return XliffSizeUnit.Ex;
            case "glyph":
               return XliffSizeUnit.Glyph;
            case "in":
               return XliffSizeUnit.In;
            case "mm":
               return XliffSizeUnit.Mm;
            case "percent":
               return XliffSizeUnit.Percent;
            case "pixel":
               return XliffSizeUnit.Pixel;
            case "point":
               return XliffSizeUnit.Point;
            default:
               return XliffSizeUnit.Char;
            }
         }

      /// <summary>
      /// GetManifestResourceStream(Type, string) prefixes the type's namespace, so
      /// "BuildSkeleton.xslt" is looked up as
      /// SOLVOFEN.SharedData.Xliff.Resources.BuildSkeleton.xslt; a missing resource gives a null
      /// stream and loading it fails.
      /// </summary>
      private static XmlDocument GetXslt(string pResource)
         {
         var thisType = typeof(XliffLibrary);
         using (var xsltStream = thisType.Assembly.GetManifestResourceStream(
            thisType,
            "Resources." + pResource))
            {
            var output = new XmlDocument();
            output.Load(xsltStream);
            return output;
            }
         }
      }
}
