using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Connector.Models;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAccess;
using EPiServer.ServiceLocation;
using EPiServer.SpecializedProperties;
using SOLVOFEN.SharedData.POCOs;
using SOLVOFEN.SharedData.Xliff;

namespace AlmeFen.Models
{
    /// <summary>
    /// A content item as the connector translates it: exported as XLIFF in the source language,
    /// imported as a version in the target language, and published as the publish setting says.
    /// </summary>
    public class ALTEVIATranslatableItem : IGPITranslatable
    {
        private readonly ContentReference _contentLink;
        private readonly string _sourceLanguage;
        private readonly string _targetLanguage;
        private GPIPublishSetting _publishSetting = GPIPublishSetting.DoNotPublish;

        public ALTEVIATranslatableItem(string id) : this(id, "", "")
        {
        }

        public ALTEVIATranslatableItem(string id, string sourceLanguage, string targetLanguage)
        {
            _contentLink = new ContentReference(id);
            _sourceLanguage = sourceLanguage;
            _targetLanguage = targetLanguage;
        }

        private static IContentRepository Repository
        {
            get { return ServiceLocator.Current.GetInstance<IContentRepository>(); }
        }

        private static LoaderOptions Language(string language)
        {
            var options = new LoaderOptions();
            if (!string.IsNullOrEmpty(language)) options.Add(LanguageLoaderOption.Specific(new CultureInfo(language)));
            return options;
        }

        /// <summary>
        /// The content in the source language; in its master language when none is given.
        /// </summary>
        private ContentData Load()
        {
            return Repository.Get<ContentData>(_contentLink, Language(_sourceLanguage));
        }

        public bool Exists()
        {
            IContent content;
            return Repository.TryGet(_contentLink, out content);
        }

        public bool IsDeleted()
        {
            return Load().IsDeleted;
        }

        public IEnumerable<string> GetUsedContentIds(bool withName = false)
        {
            return Load().Property.SelectMany(p => p.GetUsedContentIds(_sourceLanguage, withName)).Distinct().ToList();
        }

        public IEnumerable<string> GetParentsIds()
        {
            return Repository.GetAncestors(_contentLink).Select(c => c.ContentLink.ToString()).ToList();
        }

        /// <summary>
        /// The content's properties as an XLIFF document, one group a property; the log names the
        /// properties that could not be written.
        /// </summary>
        public RemoteDocument CreateXliffFile(out string log)
        {
            var content = Load();
            var document = new XliffDocument
            {
                ID = _contentLink.ToString(),
                SourceLanguage = new CultureInfo(content.LanguageBranch),
                TargetLanguage = new CultureInfo(string.IsNullOrEmpty(_targetLanguage) ? content.LanguageBranch : _targetLanguage)
            };
            document.ToolInfo["ContentType"] = content.GetType().Name;

            var skipped = new List<string>();
            foreach (var property in content.Property)
            {
                try
                {
                    document.Groups.Add(ToGroup(property.ToTransUnit()));
                }
                catch (Exception e)
                {
                    skipped.Add(property.Name + ": " + e.Message);
                }
            }
            log = skipped.Count == 0 ? string.Empty : string.Format("Properties of {0} left out: {1}", _contentLink, string.Join("; ", skipped));

            var xliff = new XmlDocument();
            xliff.LoadXml(XliffLibrary.ToXliff(document));
            var text = new StringBuilder();
            using (var writer = new StringWriterWithEncoding(text, Encoding.UTF8))
            {
                xliff.Save(writer);
            }
            return new RemoteDocument(_contentLink.ToString(), content is PageData ? "Page" : "Block", text.ToString())
            {
                Title = content.Name,
                Language = content.LanguageBranch,
                LastModified = DateTime.UtcNow
            };
        }

        /// <summary>
        /// A block or content-area unit becomes a group of its items' units, a link collection a
        /// group of the link texts, any other unit a group holding its source.
        /// </summary>
        private static XliffGroup ToGroup(XliffTransUnit unit)
        {
            XliffGroup group;
            var links = unit.source as LinkItemCollection;
            if (unit.ContentAreaItems != null)
            {
                group = new XliffGroup(unit.id);
                foreach (var item in unit.ContentAreaItems)
                {
                    var itemGroup = new XliffGroup(item.id);
                    foreach (var itemUnit in item.transUnits)
                    {
                        itemGroup.Children.Add(ToGroup(itemUnit));
                    }
                    group.Children.Add(itemGroup);
                }
            }
            else if (links != null)
            {
                group = new XliffGroup(unit.id);
                for (var i = 0; i < links.Count; i++)
                {
                    group.Children.Add(new XliffGroup(i.ToString(CultureInfo.InvariantCulture), links[i].Text ?? string.Empty));
                }
            }
            else
            {
                group = new XliffGroup(unit.id, Convert.ToString(unit.source, CultureInfo.InvariantCulture));
            }
            group.AdditionalAttributes["restype"] = unit.restype;
            return group;
        }

        /// <summary>
        /// Writes the translated texts into the target language version, made from the master
        /// language when the content has none yet, and saves it, published when the publish
        /// setting says so.
        /// </summary>
        public bool Translate(RemoteDocument xliffFile)
        {
            var document = XliffLibrary.FromXliff(Encoding.UTF8.GetString(xliffFile.Contents));
            var language = string.IsNullOrEmpty(_targetLanguage) ? document.TargetLanguage.Name : _targetLanguage;
            var hasLanguage = ServiceLocator.Current.GetInstance<IContentVersionRepository>().List(_contentLink)
                .Any(v => string.Equals(v.LanguageBranch, language, StringComparison.OrdinalIgnoreCase));
            var content = hasLanguage
                ? Repository.Get<ContentData>(_contentLink, Language(language))
                : Repository.CreateLanguageBranch<ContentData>(_contentLink, Language(language));

            Apply(document.Groups, content.Property);
            Repository.Save(content, Publishes(content) ? SaveAction.Publish : SaveAction.Save);
            return true;
        }

        private static void Apply(XliffGroupList groups, PropertyDataCollection properties)
        {
            foreach (var property in properties)
            {
                var group = groups[property.ToTransUnit().id];
                if (group == null) continue;
                switch (property.Type)
                {
                    case PropertyDataType.Block:
                        var item = group.Children.FirstOrDefault();
                        if (item != null) Apply(item.Children, ((BlockData)property.Value).Property);
                        break;
                    case PropertyDataType.LinkCollection:
                        var links = (LinkItemCollection)property.Value;
                        for (var i = 0; i < links.Count; i++)
                        {
                            var link = group.Children[i.ToString(CultureInfo.InvariantCulture)];
                            if (link != null) links[i].Text = link.Value;
                        }
                        break;
                    case PropertyDataType.String:
                    case PropertyDataType.LongString:
                        // The content placed in an area is translated as content of its own.
                        if (property is PropertyContentArea) break;
                        if (property.Value is XhtmlString) property.Value = new XhtmlString(group.Value);
                        else if (property.PropertyValueType == typeof(string[])) property.Value = group.Value.Split('|');
                        else property.Value = group.Value;
                        break;
                }
            }
        }

        public void SetPublishSetting(GPIPublishSetting publishSetting)
        {
            _publishSetting = publishSetting;
        }

        /// <summary>
        /// Whether an imported translation of the content is published at once: pages only with
        /// PublishPagesAndBlocks, blocks with any setting but DoNotPublish.
        /// </summary>
        private bool Publishes(ContentData content)
        {
            return _publishSetting == GPIPublishSetting.PublishPagesAndBlocks
                || (_publishSetting != GPIPublishSetting.DoNotPublish && content is BlockData);
        }

        /// <summary>
        /// Publishes the drafts of the content and of the blocks it uses: both with
        /// PublishPagesAndBlocks, the content only if it is a block and its blocks with
        /// PublishOnlyBlocks, only its blocks with PublishOnlyChildBlocks.
        /// </summary>
        public string Publish(GPIPublishSetting publishSetting)
        {
            if (publishSetting == GPIPublishSetting.DoNotPublish) return "Not published: the publish setting is not to publish.";

            var published = new List<string>();
            var content = Load();
            if (publishSetting == GPIPublishSetting.PublishPagesAndBlocks
                || (publishSetting == GPIPublishSetting.PublishOnlyBlocks && content is BlockData))
            {
                published.AddRange(PublishDrafts(_contentLink));
            }
            foreach (var id in GetUsedContentIds())
            {
                BlockData block;
                if (Repository.TryGet(new ContentReference(id), out block)) published.AddRange(PublishDrafts(block.ContentLink));
            }
            return published.Count == 0 ? "No drafts to publish." : "Published " + string.Join(", ", published) + ".";
        }

        /// <summary>
        /// Publishes each language's latest version that is a draft.
        /// </summary>
        private static IEnumerable<string> PublishDrafts(ContentReference contentLink)
        {
            var published = new List<string>();
            var versions = ServiceLocator.Current.GetInstance<IContentVersionRepository>().List(contentLink).ToList();
            foreach (var language in versions.Select(v => v.LanguageBranch).Distinct().ToList())
            {
                var latest = versions.Last(v => v.LanguageBranch == language);
                if (latest.Status != VersionStatus.CheckedOut) continue;
                Repository.Save(Repository.Get<ContentData>(latest.ContentLink), SaveAction.Publish);
                published.Add(contentLink.ID + " (" + language + ")");
            }
            return published;
        }
    }
}
