/*
 * One named XLIFF group that holds either a value or nested child groups, along with an optional
 * size limit, extra attributes and per-field translate flags. ToString renders the group and its
 * children recursively as an xlf:group element whose skeleton wraps the content. A value taken
 * from XML is written as raw markup, while plain text goes inside a CDATA section. LoadXml and
 * LoadHtml build groups from markup strings, and XliffLibrary parses XLIFF back into this same
 * shape.
 */
using System;
using System.Security;
using System.Text;
using System.Xml;

namespace SOLVOFEN.SharedData.Xliff
{
  public sealed class XliffGroup
  {
      /// <summary>
      /// Set only by the XmlNode constructor; ToString reads it to decide whether Value is written
      /// raw or wrapped in CDATA.
      /// </summary>
      private readonly bool _isXml;
      /// <summary>
      /// Children are keyed by Name, so two children with the same name cannot both be added.
      /// </summary>
      private readonly XliffGroupList _children = new XliffGroupList();

      public XliffGroup(string pName, 
                        string pValue)
         {
         Name = pName;
         Value = pValue;
         // Groups default to character units, which show in the output only when MaxSize is
         // positive.
         SizeUnit = XliffSizeUnit.Char;
         }

      public XliffGroup(string pName, 
                        XmlNode pValue) : this(pName, 
                                               pValue.OuterXml)
         {
         // The chained constructor has already stored the node's OuterXml as Value; this flag
         // marks that value as markup.
         _isXml = true;
         }
      /// <summary>
      /// Name-only groups start with an empty string as their value.
      /// </summary>
      public XliffGroup(string pName) : this(pName, 
                                             string.Empty)
         {
         }

      public static XliffGroup LoadXml(string pName,
                                       string pXml)
         {
         try
         {
         var xmlDocument = new XmlDocument();
         // When pXml is null or empty nothing is parsed, and the empty document gives an empty
         // Value that is still marked as XML.
         if (!string.IsNullOrEmpty(pXml))
            {
            xmlDocument.LoadXml(pXml);
            }

         return new XliffGroup(pName,
                               xmlDocument);
         }
         catch (XmlException)
         {
         // Text that is not well-formed XML falls back to a plain-text group, which ToString wraps
         // in CDATA.
         return new XliffGroup(pName,
                               pXml);
         }
         }

      public static XliffGroup LoadHtml(string pName,
                                        string pHtml)
         {
         // The converted document goes through the XmlNode constructor, so its markup is written
         // without CDATA.
         XmlDocument dom = Html2Xml.Convert(pHtml);
         return new XliffGroup(pName, 
                            dom);
         }

      /// <summary>
      /// Maps a field name to its translate flag; ToString renders these as a fieldlist inside the
      /// skeleton.
      /// </summary>
      private readonly System.Collections.Generic.Dictionary<string, bool> _translatableFields = new System.Collections.Generic.Dictionary<string, bool>();

      /// <summary>
      /// Each key is written as an attribute name with an "altevia:" prefix, and its value is
      /// escaped.
      /// </summary>
      private readonly System.Collections.Generic.Dictionary<string, string> _additionalAttributes = new System.Collections.Generic.Dictionary<string, string>();

        public string Name
         {
         get; private set;
         }

      public string Value
         {
         get; set;
         }

      public int MaxSize
         {
         get; set;
         }

      public XliffSizeUnit SizeUnit
         {
         get; set;
         }

      public XliffGroupList Children
         {
         get
            {
            return _children;
            }
         }

      public System.Collections.Generic.Dictionary<string, bool> TranslatableFields
         {
         get
            {
            return _translatableFields;
            }
         }

      public System.Collections.Generic.Dictionary<string, string> AdditionalAttributes
         {
         get
            {
            return _additionalAttributes;
            }
         }

      public override string ToString()
         {
         var xliffFormat = new StringBuilder();
         xliffFormat.AppendFormat("<xlf:group resname=\"{0}\"",
                                  SecurityElement.Escape(Name));
         
         // maxwidth and size-unit appear only when MaxSize is positive; MaxSize 40 with Char gives
         // maxwidth="40" size-unit="char".
         if (MaxSize > 0)
            {
            xliffFormat.AppendFormat(" maxwidth=\"{0}\" size-unit=\"{1}\"",
                                     MaxSize,
                                     GetUnit(SizeUnit));
            }

         if (AdditionalAttributes.Count > 0)
            {
            foreach (var item in AdditionalAttributes)
               {
               xliffFormat.AppendFormat(" altevia:{0}=\"{1}\"",
                           item.Key,
                           SecurityElement.Escape(item.Value));
               }
            }

         var value = string.Empty;
         // A group with children ignores its own Value and renders its children in the order
         // XliffGroupList enumerates them.
         if (Children.Count == 0)
            {
            // For example, a plain Value of "a<b" becomes <![CDATA[a<b]]>, while an XML-sourced
            // Value is copied in unchanged.
            value = _isXml ? Value : string.Format("<![CDATA[{0}]]>",
                                                   Value);
            }
         else
            {
            var aux = new StringBuilder();
            foreach (var group in Children)
               {
               aux.Append(group.ToString());
               }

            value = aux.ToString();
            }
         
         var fieldListSb = new StringBuilder("<fieldlist>");
         foreach(var item in TranslatableFields)
         {
            // The bool is formatted with its ToString, so a key "title" set to true gives <field
            // name="title" translate="True" />.
            fieldListSb.AppendFormat("<field name=\"{0}\" translate=\"{1}\" />",
               SecurityElement.Escape(item.Key),
               item.Value);
         }
         fieldListSb.Append("</fieldlist>");

         // The placeholders are swapped so that the fieldlist comes before the value inside
         // skeleton; with no translatable fields, no fieldlist element is written at all.
         xliffFormat.AppendFormat("><skeleton>{1}{0}</skeleton></xlf:group>",
                                  value,
                                  TranslatableFields.Count > 0 ? fieldListSb.ToString() : string.Empty);

         return xliffFormat.ToString();
         }

      /// <summary>
      /// Maps each unit to its XLIFF keyword; XliffLibrary.GetUnit does the reverse, but there an
      /// unrecognized string maps to Char rather than to "unknown".
      /// </summary>
      private static string GetUnit(XliffSizeUnit pUnit)
         {
         switch (pUnit)
            {
            case XliffSizeUnit.Byte:
               return "byte";
            case XliffSizeUnit.Char:
               return "char";
            case XliffSizeUnit.Cm:
               return "cm";
            case XliffSizeUnit.DialogUnit:
               return "dlgunit";
            case XliffSizeUnit.Em:
               return "em";
            case XliffSizeUnit.Ex:
               return "ex";
            case XliffSizeUnit.Glyph:
               return "glyph";
            case XliffSizeUnit.In:
               return "in";
            case XliffSizeUnit.Mm:
               return "mm";
            case XliffSizeUnit.Percent:
               return "percent";
            case XliffSizeUnit.Pixel:
               return "pixel";
            case XliffSizeUnit.Point:
               return "point";
            default:
               return "unknown";
            }
         }
      }
}
