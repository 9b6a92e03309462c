// Stand-in for the CMS host program (EPiServer), which is not rebuilt: the content model the
// add-on calls, in the namespaces it names. Content lives in ContentStore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EPiServer.Core.Html.StringParsing;
using EPiServer.Security;
using EPiServer.ServiceLocation;

namespace EPiServer.Core
{
    /// <summary>
    /// Points at a content item, and at one of its versions when WorkID is set: "5" or "5_12".
    /// </summary>
    public class ContentReference
    {
        public static readonly ContentReference EmptyReference = new ContentReference(0);
        /// <summary>
        /// RootPage and GlobalBlockFolder are fixed numbers in this stub; in the CMS they come from
        /// the current site's settings.
        /// </summary>
        public static readonly ContentReference RootPage = new ContentReference(1);
        public static readonly ContentReference GlobalBlockFolder = new ContentReference(2);

        public ContentReference(int id, int workId = 0)
        {
            ID = id;
            WorkID = workId;
        }

        public ContentReference(string link)
        {
            var parts = link.Split('_');
            ID = int.Parse(parts[0], CultureInfo.InvariantCulture);
            WorkID = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0;
        }

        public int ID { get; private set; }

        public int WorkID { get; private set; }

        public ContentReference ToReferenceWithoutVersion()
        {
            return new ContentReference(ID);
        }

        public override string ToString()
        {
            return WorkID == 0 ? ID.ToString(CultureInfo.InvariantCulture) : ID + "_" + WorkID;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ContentReference;
            return other != null && other.ID == ID && other.WorkID == WorkID;
        }

        public override int GetHashCode()
        {
            return ID * 397 ^ WorkID;
        }
    }

    public class PageReference : ContentReference
    {
        public PageReference(string link) : base(link)
        {
        }

        public PageReference(int id, int workId = 0) : base(id, workId)
        {
        }
    }

    public interface IContentData
    {
        PropertyDataCollection Property { get; }
    }

    public interface IContent : IContentData
    {
        string Name { get; set; }
        ContentReference ContentLink { get; set; }
        ContentReference ParentLink { get; set; }
        int ContentTypeID { get; set; }
        bool IsDeleted { get; set; }
    }

    /// <summary>
    /// A content item in one language and version, as the store loaded it.
    /// </summary>
    public abstract class ContentData : IContent
    {
        private readonly PropertyDataCollection _property = new PropertyDataCollection();

        public virtual string Name { get; set; }
        public ContentReference ContentLink { get; set; }
        public ContentReference ParentLink { get; set; }
        public int ContentTypeID { get; set; }
        public bool IsDeleted { get; set; }
        public string LanguageBranch { get; set; }
        public VersionStatus Status { get; set; }
        public DateTime StartPublish { get; set; }

        public PropertyDataCollection Property
        {
            get { return _property; }
        }
    }

    public class PageData : ContentData
    {
        public AccessControlList ACL { get; set; } = new AccessControlList();

        public string PageTypeName { get; set; }

        /// <summary>
        /// When the page was moved to the recycle bin; null while it is not.
        /// </summary>
        public DateTime? Deleted { get; set; }

        public PageReference PageLink
        {
            get { return new PageReference(ContentLink.ID, ContentLink.WorkID); }
        }

        /// <summary>
        /// The PageName property, as in the CMS.
        /// </summary>
        public override string Name
        {
            get { return Property["PageName"] == null ? null : (string)Property["PageName"].Value; }
            set
            {
                if (Property["PageName"] == null) Property.Add(new PropertyData("PageName", PropertyDataType.String, typeof(string), value));
                else Property["PageName"].Value = value;
            }
        }

        public string PageName
        {
            get { return Name; }
        }
    }

    /// <summary>
    /// A page of one of the site's page types; in the CMS every page type derives from PageData.
    /// </summary>
    public sealed class TypedPageData : PageData
    {
    }

    public class BlockData : ContentData
    {
    }

    public class ContentFolder : ContentData
    {
    }

    public enum VersionStatus
    {
        /// <summary>
        /// This stub has only three states; the CMS's VersionStatus also has others, such as
        /// CheckedIn and Rejected.
        /// </summary>
        CheckedOut,
        Published,
        PreviouslyPublished
    }

    public enum PropertyDataType
    {
        Boolean,
        Number,
        Date,
        String,
        LongString,
        Category,
        PageReference,
        ContentReference,
        LinkCollection,
        Block,
        Json
    }

    /// <summary>
    /// A named value of a content item.
    /// </summary>
    public class PropertyData
    {
        public PropertyData(string name, PropertyDataType type, Type valueType, object value)
        {
            Name = name;
            Type = type;
            PropertyValueType = valueType;
            Value = value;
        }

        public string Name { get; private set; }
        public PropertyDataType Type { get; private set; }
        public Type PropertyValueType { get; private set; }
        public virtual object Value { get; set; }
    }

    public class PropertyContentArea : PropertyData
    {
        public PropertyContentArea(string name, ContentArea value) : base(name, PropertyDataType.LongString, typeof(ContentArea), value)
        {
        }
    }

    public class PropertyList<T> : PropertyData
    {
        public PropertyList(string name, IList<T> list) : base(name, PropertyDataType.Json, typeof(IList<T>), list)
        {
        }

        public IList<T> List
        {
            get { return (IList<T>)Value; }
        }
    }

    public class PropertyDataCollection : IEnumerable<PropertyData>
    {
        private readonly List<PropertyData> _properties = new List<PropertyData>();

        public int Count
        {
            get { return _properties.Count; }
        }

        public PropertyData this[string name]
        {
            get { return _properties.FirstOrDefault(p => p.Name == name); }
        }

        public void Add(PropertyData property)
        {
            _properties.Add(property);
        }

        public IEnumerator<PropertyData> GetEnumerator()
        {
            return _properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// XHTML split into fragments: static markup, and the content placed in it as
    /// &lt;div data-contentlink="N"&gt;&lt;/div&gt;.
    /// </summary>
    public class XhtmlString
    {
        public XhtmlString(string xhtml)
        {
            Fragments = StringFragments.Parse(xhtml ?? string.Empty);
        }

        public IList<IStringFragment> Fragments { get; private set; }

        public override string ToString()
        {
            return string.Concat(Fragments.Select(f => f.GetEditFormat()));
        }
    }

    /// <summary>
    /// A list of content placed in an area: its fragments are content fragments.
    /// </summary>
    public class ContentArea : XhtmlString
    {
        public ContentArea(string xhtml) : base(xhtml)
        {
        }
    }

    public sealed class LoaderOptions : List<LanguageLoaderOption>
    {
    }

    public sealed class LanguageLoaderOption
    {
        public CultureInfo Language { get; private set; }

        public static LanguageLoaderOption Specific(CultureInfo language)
        {
            return new LanguageLoaderOption { Language = language };
        }
    }

    public enum PagePublishedStatus
    {
        /// <summary>
        /// This stub has a single value; the CMS's PagePublishedStatus also has values such as
        /// Ignore and PublishedIgnoreDates.
        /// </summary>
        Published
    }

    public interface IPublishedStateAssessor
    {
        bool IsPublished(IContent content, PagePublishedStatus status);
    }
}

namespace EPiServer.Core.Html.StringParsing
{
    public interface IStringFragment
    {
        string GetEditFormat();
    }

    public sealed class StaticFragment : IStringFragment
    {
        private readonly string _markup;

        public StaticFragment(string markup)
        {
            _markup = markup;
        }

        public string GetEditFormat()
        {
            return _markup;
        }
    }

    public sealed class ContentFragment : IStringFragment
    {
        public ContentFragment(EPiServer.Core.ContentReference contentLink)
        {
            ContentLink = contentLink;
        }

        public EPiServer.Core.ContentReference ContentLink { get; private set; }

        /// <summary>
        /// The content placed here, or null when it cannot be loaded.
        /// </summary>
        public EPiServer.Core.IContent Content
        {
            get
            {
                EPiServer.Core.IContent content;
                return ServiceLocator.Current.GetInstance<IContentLoader>().TryGet(ContentLink, out content) ? content : null;
            }
        }

        public string GetEditFormat()
        {
            return "<div data-contentlink=\"" + ContentLink + "\"></div>";
        }
    }

    internal static class StringFragments
    {
        private static readonly System.Text.RegularExpressions.Regex _content =
            new System.Text.RegularExpressions.Regex("<div data-contentlink=\"([0-9_]+)\"></div>");

        public static IList<IStringFragment> Parse(string xhtml)
        {
            var fragments = new List<IStringFragment>();
            var position = 0;
            foreach (System.Text.RegularExpressions.Match match in _content.Matches(xhtml))
            {
                if (match.Index > position) fragments.Add(new StaticFragment(xhtml.Substring(position, match.Index - position)));
                fragments.Add(new ContentFragment(new EPiServer.Core.ContentReference(match.Groups[1].Value)));
                position = match.Index + match.Length;
            }
            if (position < xhtml.Length) fragments.Add(new StaticFragment(xhtml.Substring(position)));
            return fragments;
        }
    }
}

namespace EPiServer.SpecializedProperties
{
    public sealed class LinkItem
    {
        public string Href { get; set; }
        public string Text { get; set; }
    }

    public sealed class LinkItemCollection : List<LinkItem>
    {
    }
}
