/*
 * Converts EPiServer properties and content into XLIFF-style objects for translation, and collects
 * the IDs of content that a property refers to. ToTransUnit chooses an id prefix and source text
 * by property type. Block properties become content-area items whose own properties go through
 * ToTransUnit again, so nested blocks recurse to any depth. GetUsedContentIds walks similar
 * values, reading content fragments out of rich text and recursing through block properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EPiServer;
using EPiServer.Core;
using EPiServer.Core.Html.StringParsing;
using EPiServer.ServiceLocation;
using EPiServer.SpecializedProperties;
using Newtonsoft.Json;

namespace AlmeFen.Models
{
    public static class GPIEpiserverExtensions
    {
        public static XliffTransUnit ToTransUnit(this PropertyData property)
        {
            // Each unit starts with the property name as both id and resname; some cases below add
            // a marker prefix such as _BLOCK_ to both.
            XliffTransUnit transUnit = new XliffTransUnit()
            {
                resname = property.Name,
                restype = property.Type.ToString(),
                datatype = "text|html",
                id = property.Name
            };

            var val = string.Empty;
            switch (property.Type)
            {
                // A block property becomes a unit named _BLOCK_ plus the property name, holding
                // one content-area item. The BlockData cast selects the BlockData overload of
                // ToContentAreaItem, which converts every property of the block in turn.
                case PropertyDataType.Block:
                    transUnit.resname = "_BLOCK_" + transUnit.resname;
                    transUnit.id = "_BLOCK_" + transUnit.id;
                    transUnit.ContentAreaItems = new List<XliffContentAreaItem>();
                    var blockItem = ((BlockData)property.Value).ToContentAreaItem();
                    transUnit.ContentAreaItems.Add(blockItem);
                    break;

                // Date, number and category properties yield a unit with only names, type and id;
                // source and target are left unset.
                case PropertyDataType.Date:
                    break;

                case PropertyDataType.Number:
                    break;

                case PropertyDataType.Category:
                    break;

                case PropertyDataType.Boolean:
                case PropertyDataType.PageReference:
                case PropertyDataType.String:
                case PropertyDataType.LongString:
                case PropertyDataType.ContentReference:


                    // process xhtmlHtml  only select GetEditFormat()
                    if (property.Value != null && property.Value.GetType() == typeof(EPiServer.Core.XhtmlString))
                    {

                        // Rich text is flattened by joining every fragment's edit format, so
                        // embedded content keeps the markup used in edit mode.
                        val =
                            string.Join("", ((XhtmlString)property.Value).Fragments.Select(f => f.GetEditFormat()));
                    }
                    else
                    {
                        if (property.PropertyValueType == typeof(System.String[]))
                        {
                            string[] stringarray = (string[])property.Value;
                            if (stringarray != null && stringarray.Count() > 0)
                            {
                                // String arrays are joined with a pipe, so ["a", "b"] becomes
                                // "a|b"; a null or empty array leaves val empty.
                                val = string.Join("|", stringarray);
                                // Control characters U+0000–U+0008, U+000B, U+000C and
                                // U+000E–U+001F become commas, while tab, line feed and carriage
                                // return are kept.
                                if (val != null) val = Regex.Replace(val, @"[\u0000-\u0008,\u000B,\u000C,\u000E-\u001F]", ",");
                                else val = "";
                            }

                        }
                        else if (property.GetType() == typeof(PropertyContentArea))
                        {
                            // Content areas get the _CONTENTAREA_ prefix. A null value gives a
                            // null val, which the assignments after this branch turn into an empty
                            // string.
                            transUnit.resname = "_CONTENTAREA_" + transUnit.resname;
                            transUnit.id = "_CONTENTAREA_" + transUnit.id;
                            val = ((XhtmlString)property.Value)!=null?string.Join("", ((XhtmlString)property.Value).Fragments.Select(f => f.GetEditFormat())):null;
                            transUnit.source = val;
                            transUnit.target = transUnit.source;
                        }
                        else
                        {
                            // Any other value uses its ToString text, and null becomes empty.
                            val = property.Value != null ? (property.Value).ToString() : "";
                        }


                    }

                    // Every branch of this case reaches these lines, so source and target both
                    // hold val (empty when null) and the target starts as a copy of the source.
                    transUnit.source = val != null ? val : "";
                    transUnit.target = val != null ? val : "";

                    break;

                case PropertyDataType.LinkCollection:
                    var linkCollection = (LinkItemCollection)property.Value;
                    transUnit.resname = "_LINKCOLLECTION_" + transUnit.resname;
                    transUnit.id = "_LINKCOLLECTION_" + transUnit.id;
                    // The link collection object itself goes into source and target, not a string.
                    transUnit.source = linkCollection;
                    transUnit.target = transUnit.source;
                    break;

                case PropertyDataType.Json:
                    // The property is cast to PropertyList<string> and its list serialized as a
                    // JSON array, so a list of "x" and "y" becomes ["x","y"].
                    val = JsonConvert.SerializeObject(((PropertyList<string>)property).List);

                    transUnit.source = val;
                    transUnit.target = transUnit.source;
                    break;
            }

            return transUnit;
        }


        /// <summary>
        /// The content must also implement IContent, because the name, type ID and content ID are
        /// read through that cast. The property count is stored as text, and each property adds one
        /// unit.
        /// </summary>
        public static XliffContentAreaItem ToContentAreaItem(this ContentData content)
        {
            XliffContentAreaItem xliffContent =
                new XliffContentAreaItem()
                {
                    name = ((IContent)content).Name,
                    TypeId = ((IContent)content).ContentTypeID.ToString(),
                    TypeName = ((IContent)content).GetType().Name,
                    propertiesCount = content.Property.Count.ToString(),
                    id = ((IContent)content).ContentLink.ID.ToString()
                };

            foreach (PropertyData prop in content.Property)
            {
                xliffContent.transUnits.Add(prop.ToTransUnit());
            }

            return xliffContent;
        }



        /// <summary>
        /// This overload reads nothing through IContent: name and id are both the fixed text
        /// BlockContent, and only the type name and property units vary.
        /// </summary>
        public static XliffContentAreaItem ToContentAreaItem(this BlockData content)
        {
            XliffContentAreaItem xliffContent =
                new XliffContentAreaItem()
                {
                    name = "BlockContent",
                    TypeName = content.GetType().Name,
                    propertiesCount = content.Property.Count.ToString(),
                    transUnits = new List<XliffTransUnit>(),
                    id = "BlockContent"
                };

            foreach (PropertyData prop in content.Property)
            {
                xliffContent.transUnits.Add(prop.ToTransUnit());
            }

            return xliffContent;
        }


        /// <summary>
        /// Gets the related content identifiers.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="sourceLanguage">The source language.</param>
        /// <param name="withName">if set to <c>true</c> [with name].</param>
        /// <returns></returns>
        public static IEnumerable<string> GetUsedContentIds(this PropertyData property, string sourceLanguage, bool withName = false)
        {
            // The result is empty when the value is null or matches none of the three cases below.
            var retList = new List<string>();
            if (property.Value != null && property.Value.GetType().IsSubclassOf(typeof(IContent)))
            {
                if (withName)
                {
                    retList.Add(String.Format("{0} - {1}", ((IContent)property.Value).ContentLink.ID.ToString(), ((IContent)property.Value).Name));
                }
                else
                {
                    retList.Add(((IContent)property.Value).ContentLink.ID.ToString());
                }

            }
            else if (property.Value != null && (property.Value.GetType() == typeof(XhtmlString) || property.Value.GetType() == typeof(ContentArea)))
            {
                //select only content
                foreach (var item in ((XhtmlString)property.Value).Fragments)
                {
                    // Only fragments of exactly the ContentFragment type count, and those whose
                    // link ID is 0 are skipped.
                    if (item.GetType() == typeof(ContentFragment))
                    {
                        if (((ContentFragment)item).ContentLink.ID.ToString() != "0")
                        {
                            if (withName)
                            {
                                string contentName = string.Empty;
                                if (((ContentFragment)item).Content != null)
                                {
                                    contentName = ((ContentFragment)item).Content.Name;
                                }
                                // With withName, a fragment pointing at content 42 named Teaser
                                // yields "42 - Teaser". When the fragment's content is null, the
                                // name part is empty, giving "42 - ".
                                retList.Add(String.Format("{0} - {1}", ((ContentFragment)item).ContentLink.ID.ToString(), contentName));
                            }
                            else
                            {
                                retList.Add(((ContentFragment)item).ContentLink.ID.ToString());
                            }
                        }
                    }
                }
            }
            else if (property.Value != null && (property.Value.GetType().IsSubclassOf(typeof(BlockData)) || property.Value.GetType() == typeof(BlockData)))
            {
                // Block properties are searched recursively.
                var subList = new List<string>();
                BlockData blockData = (BlockData)property.Value;
                foreach (PropertyData prop in blockData.Property)
                {
                    // Each nested property is searched with the same arguments, so IDs inside
                    // blocks within blocks are gathered too.
                    subList.AddRange(prop.GetUsedContentIds(sourceLanguage, withName));
                }

                if (subList.Count > 0)
                {
                    retList.AddRange(subList);
                }
            }

            return retList;
        }
    }
}
