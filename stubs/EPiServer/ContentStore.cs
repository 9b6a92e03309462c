// Stand-in for the CMS host program (EPiServer): the content store. It loads the site's
// App_Data/content.xml (pages, blocks and folders with their language versions) and keeps what is
// saved in App_Data/content-store.xml, which it loads instead once it exists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using System.Xml.Serialization;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.DataAccess;
using EPiServer.Security;
using EPiServer.SpecializedProperties;

namespace EPiServer
{
    [XmlRoot("Content")]
    public sealed class ContentFile
    {
        [XmlArray("Languages"), XmlArrayItem("Language")]
        public List<string> Languages = new List<string>();

        [XmlElement("Item")]
        public List<StoredItem> Items = new List<StoredItem>();
    }

    public sealed class StoredItem
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public int Parent;
        /// <summary>Page, Block or Folder.</summary>
        [XmlAttribute] public string Kind;
        [XmlAttribute] public string Type;
        [XmlAttribute] public int TypeId;
        [XmlAttribute] public bool Deleted;
        /// <summary>Comma-separated user names that may read the page; empty for everybody.</summary>
        [XmlAttribute] public string Readers;
        [XmlElement("Version")] public List<StoredVersion> Versions = new List<StoredVersion>();
    }

    public sealed class StoredVersion
    {
        [XmlAttribute] public int WorkId;
        [XmlAttribute] public string Language;
        [XmlAttribute] public VersionStatus Status;
        [XmlAttribute] public string Name;
        [XmlAttribute] public string SavedBy;
        [XmlAttribute] public DateTime Saved;
        [XmlAttribute] public DateTime StartPublish;
        [XmlElement("Property")] public List<StoredProperty> Properties = new List<StoredProperty>();
    }

    public sealed class StoredProperty
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public PropertyDataType Type;
        /// <summary>For String and LongString: xhtml, contentarea or strings; empty for plain text.</summary>
        [XmlAttribute] public string Kind;
        [XmlText] public string Value;
        [XmlElement("Item")] public List<string> Items = new List<string>();
        [XmlElement("Link")] public List<StoredLink> Links = new List<StoredLink>();
        [XmlElement("Property")] public List<StoredProperty> Properties = new List<StoredProperty>();
    }

    public sealed class StoredLink
    {
        [XmlAttribute] public string Href;
        [XmlText] public string Text;
    }

    /// <summary>
    /// The content loader and repository, version list, language branches and publish state.
    /// </summary>
    public sealed class ContentStore : IContentRepository, IContentVersionRepository, ILanguageBranchRepository, IPublishedStateAssessor
    {
        private readonly object _lock = new object();
        private ContentFile _file;

        /// <summary>
        /// The site's App_Data folder, or App_Data beside the program when no site hosts it.
        /// </summary>
        public static string DataFolder
        {
            get { return Path.Combine(HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory, "App_Data"); }
        }

        private static string StoreFile
        {
            get { return Path.Combine(DataFolder, "content-store.xml"); }
        }

        private ContentFile File
        {
            get
            {
                if (_file == null)
                {
                    var path = System.IO.File.Exists(StoreFile) ? StoreFile : Path.Combine(DataFolder, "content.xml");
                    using (var stream = System.IO.File.OpenRead(path))
                    {
                        _file = (ContentFile)new XmlSerializer(typeof(ContentFile)).Deserialize(stream);
                    }
                }
                return _file;
            }
        }

        private StoredItem Item(ContentReference link)
        {
            var item = File.Items.FirstOrDefault(i => i.Id == link.ID);
            // An unknown ID throws ArgumentException in this stub; EPiServer's content loader
            // throws ContentNotFoundException.
            if (item == null) throw new ArgumentException(string.Format("Content {0} does not exist.", link));
            return item;
        }

        private static string Language(LoaderOptions options)
        {
            var option = options == null ? null : options.FirstOrDefault();
            return option == null ? null : option.Language.Name;
        }

        /// <summary>
        /// The version asked for: the one with the link's WorkID, else the published one of the
        /// language (the master language, the first saved, when none is given), else its latest.
        /// </summary>
        private static StoredVersion Version(StoredItem item, ContentReference link, string language)
        {
            if (link.WorkID != 0) return item.Versions.FirstOrDefault(v => v.WorkId == link.WorkID);
            language = language ?? item.Versions.First().Language;
            var versions = item.Versions.Where(v => string.Equals(v.Language, language, StringComparison.OrdinalIgnoreCase)).ToList();
            return versions.LastOrDefault(v => v.Status == VersionStatus.Published) ?? versions.LastOrDefault();
        }

        private ContentData Create(StoredItem item, StoredVersion version, bool withWorkId)
        {
            ContentData content;
            if (item.Kind == "Page")
            {
                content = new TypedPageData
                {
                    PageTypeName = item.Type,
                    ACL = new AccessControlList { Readers = (item.Readers ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList() },
                    Deleted = item.Deleted ? (DateTime?)version.Saved : null
                };
            }
            else
            {
                content = item.Kind == "Block" ? (ContentData)new BlockData() : new ContentFolder();
                content.Name = version.Name;
            }
            content.ContentLink = new ContentReference(item.Id, withWorkId ? version.WorkId : 0);
            content.ParentLink = new ContentReference(item.Parent);
            content.ContentTypeID = item.TypeId;
            content.IsDeleted = item.Deleted;
            content.LanguageBranch = version.Language;
            content.Status = version.Status;
            content.StartPublish = version.StartPublish;
            foreach (var property in version.Properties)
            {
                content.Property.Add(ToProperty(property));
            }
            return content;
        }

        private static PropertyData ToProperty(StoredProperty stored)
        {
            switch (stored.Type)
            {
                case PropertyDataType.Boolean:
                    return new PropertyData(stored.Name, stored.Type, typeof(bool), bool.Parse(stored.Value));
                case PropertyDataType.Number:
                    return new PropertyData(stored.Name, stored.Type, typeof(int), int.Parse(stored.Value, CultureInfo.InvariantCulture));
                case PropertyDataType.Date:
                    return new PropertyData(stored.Name, stored.Type, typeof(DateTime), DateTime.Parse(stored.Value, CultureInfo.InvariantCulture));
                case PropertyDataType.PageReference:
                    return new PropertyData(stored.Name, stored.Type, typeof(PageReference), new PageReference(stored.Value));
                case PropertyDataType.ContentReference:
                    return new PropertyData(stored.Name, stored.Type, typeof(ContentReference), new ContentReference(stored.Value));
                case PropertyDataType.LinkCollection:
                    var links = new LinkItemCollection();
                    links.AddRange(stored.Links.Select(l => new LinkItem { Href = l.Href, Text = l.Text }));
                    return new PropertyData(stored.Name, stored.Type, typeof(LinkItemCollection), links);
                case PropertyDataType.Block:
                    var block = new BlockData();
                    foreach (var property in stored.Properties) block.Property.Add(ToProperty(property));
                    return new PropertyData(stored.Name, stored.Type, typeof(BlockData), block);
                case PropertyDataType.Json:
                    return new PropertyList<string>(stored.Name, stored.Items.ToList());
            }
            switch (stored.Kind)
            {
                case "xhtml":
                    return new PropertyData(stored.Name, stored.Type, typeof(XhtmlString), new XhtmlString(stored.Value));
                case "contentarea":
                    return new PropertyContentArea(stored.Name, new ContentArea(stored.Value));
                case "strings":
                    return new PropertyData(stored.Name, stored.Type, typeof(string[]), stored.Items.ToArray());
                default:
                    return new PropertyData(stored.Name, stored.Type, typeof(string), stored.Value ?? string.Empty);
            }
        }

        private static StoredProperty ToStored(PropertyData property)
        {
            var stored = new StoredProperty { Name = property.Name, Type = property.Type };
            var value = property.Value;
            if (value is ContentArea) stored.Kind = "contentarea";
            else if (value is XhtmlString) stored.Kind = "xhtml";
            else if (value is string[]) stored.Kind = "strings";

            if (value is string[]) stored.Items = ((string[])value).ToList();
            else if (value is IList<string>) stored.Items = ((IList<string>)value).ToList();
            else if (value is LinkItemCollection) stored.Links = ((LinkItemCollection)value).Select(l => new StoredLink { Href = l.Href, Text = l.Text }).ToList();
            else if (value is BlockData) stored.Properties = ((BlockData)value).Property.Select(ToStored).ToList();
            else if (value is DateTime) stored.Value = ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
            else stored.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
            return stored;
        }

        /// <summary>
        /// Every save rewrites the whole content-store.xml; the CMS keeps its content in a
        /// database.
        /// </summary>
        private void Write()
        {
            Directory.CreateDirectory(DataFolder);
            using (var stream = System.IO.File.Create(StoreFile))
            {
                new XmlSerializer(typeof(ContentFile)).Serialize(stream, File);
            }
        }

        public T Get<T>(ContentReference contentLink)
        {
            return Get<T>(contentLink, null);
        }

        public T Get<T>(ContentReference contentLink, LoaderOptions options)
        {
            lock (_lock)
            {
                var item = Item(contentLink);
                var version = Version(item, contentLink, Language(options)) ?? Version(item, contentLink, null);
                if (version == null) throw new ArgumentException(string.Format("Content {0} has no such version.", contentLink));
                // Content of another type fails this cast with InvalidCastException in this stub;
                // EPiServer throws TypeMismatchException.
                return (T)(object)Create(item, version, contentLink.WorkID != 0);
            }
        }

        public bool TryGet<T>(ContentReference contentLink, out T content)
        {
            content = default(T);
            lock (_lock)
            {
                if (!File.Items.Any(i => i.Id == contentLink.ID && i.Versions.Count > 0)) return false;
            }
            var loaded = Get<IContent>(contentLink);
            if (!(loaded is T)) return false;
            content = (T)loaded;
            return true;
        }

        public IEnumerable<T> GetChildren<T>(ContentReference contentLink)
        {
            return GetChildren<T>(contentLink, null);
        }

        /// <summary>
        /// With a language given, only the children that have a version in it.
        /// </summary>
        public IEnumerable<T> GetChildren<T>(ContentReference contentLink, LoaderOptions options)
        {
            var language = Language(options);
            lock (_lock)
            {
                return File.Items.Where(i => i.Parent == contentLink.ID && i.Id != contentLink.ID)
                    .Select(i => new { Item = i, Version = Version(i, ContentReference.EmptyReference, language) })
                    .Where(c => c.Version != null)
                    .Select(c => Create(c.Item, c.Version, false))
                    .OfType<T>()
                    .ToList();
            }
        }

        public IEnumerable<IContent> GetAncestors(ContentReference contentLink)
        {
            var ancestors = new List<IContent>();
            var parent = Item(contentLink).Parent;
            while (parent != 0 && ancestors.Count < 100)
            {
                var content = Get<IContent>(new ContentReference(parent));
                ancestors.Add(content);
                parent = content.ParentLink.ID;
            }
            return ancestors;
        }

        public T CreateLanguageBranch<T>(ContentReference contentLink, LoaderOptions options) where T : IContentData
        {
            var content = Get<ContentData>(contentLink.ToReferenceWithoutVersion());
            content.LanguageBranch = Language(options);
            content.Status = VersionStatus.CheckedOut;
            return (T)(object)content;
        }

        /// <summary>
        /// Saves the content as a new version of its language; Publish makes it the published one.
        /// </summary>
        public ContentReference Save(IContent content, SaveAction action)
        {
            var data = (ContentData)content;
            lock (_lock)
            {
                var item = Item(content.ContentLink);
                var version = new StoredVersion
                {
                    WorkId = File.Items.SelectMany(i => i.Versions).Select(v => v.WorkId).DefaultIfEmpty(0).Max() + 1,
                    Language = data.LanguageBranch,
                    Status = action == SaveAction.Publish ? VersionStatus.Published : VersionStatus.CheckedOut,
                    Name = content.Name,
                    SavedBy = PrincipalAccessor.Current == null ? null : PrincipalAccessor.Current.Identity.Name,
                    Saved = DateTime.Now,
                    StartPublish = action == SaveAction.Publish ? DateTime.Now.AddSeconds(-1) : data.StartPublish,
                    Properties = content.Property.Select(ToStored).ToList()
                };
                if (action == SaveAction.Publish)
                {
                    foreach (var published in item.Versions.Where(v => v.Language == version.Language && v.Status == VersionStatus.Published))
                        published.Status = VersionStatus.PreviouslyPublished;
                }
                item.Versions.Add(version);
                Write();
                return new ContentReference(item.Id, version.WorkId);
            }
        }

        public IEnumerable<ContentVersion> List(ContentReference contentLink)
        {
            lock (_lock)
            {
                var item = Item(contentLink);
                return item.Versions.Select(v => new ContentVersion
                {
                    ContentLink = new ContentReference(item.Id, v.WorkId),
                    LanguageBranch = v.Language,
                    Name = v.Name,
                    Status = v.Status,
                    SavedBy = v.SavedBy,
                    Saved = v.Saved
                }).ToList();
            }
        }

        public IList<LanguageBranch> ListEnabled()
        {
            lock (_lock)
            {
                return File.Languages.Select(l => new LanguageBranch(l)).ToList();
            }
        }

        /// <summary>
        /// The status argument is ignored here, and only the version status and StartPublish are
        /// checked; the CMS also takes StopPublish into account.
        /// </summary>
        public bool IsPublished(IContent content, PagePublishedStatus status)
        {
            var data = (ContentData)content;
            return data.Status == VersionStatus.Published && data.StartPublish <= DateTime.Now;
        }
    }
}
