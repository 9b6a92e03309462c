/*
 * Builds a summary of one EPiServer content item from its ID string. The constructor loads the
 * item and records its ID, its name and whether it is a page or a block. It then adds one entry
 * per stored version, holding that version's link, language, status, saver and save time.
 */
using System;
using System.Collections.Generic;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using EPiServer;
using log4net.Core;
using SOLVOFEN.WebClient;

namespace AlmeFen.Models
{
    public class ContentInfo : IContentInfo
    {
        private IContent content;
        /// <summary>
        /// Both services are fetched from the service locator for each new instance, before the
        /// constructor body runs.
        /// </summary>
        private IContentLoader loader = ServiceLocator.Current.GetInstance<IContentLoader>();
        private IContentVersionRepository versionLoader = ServiceLocator.Current.GetInstance<IContentVersionRepository>();

        public ContentInfo(string idContent)
        {
            try
            {
                this.Versions = new List<IContentInfoLanguageBranch>();
                this.content = loader.Get<IContent>(new ContentReference(idContent));

                this.ID = this.content.ContentLink.ID.ToString();
                Name = this.content.Name;
                // Only types that derive from PageData are labelled Page; any other content type
                // gets the label Block.
                ContentType = this.content.GetType().IsSubclassOf(typeof(PageData)) ? "Page" : "Block";

                // Every version the repository lists for the item becomes one entry, in the order
                // the list returns them.
                foreach (var version in versionLoader.List(this.content.ContentLink))
                {
                    this.Versions.Add(new ContentInfoLanguageBranch()
                    {
                        ID = version.ContentLink.ID,
                        Link = version.ContentLink.ToString(),
                        Language = version.LanguageBranch,
                        Name = version.Name,
                        Status = version.Status.ToString(),
                        SavedBy = version.SavedBy,
                        SavedOn = version.Saved
                    });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public string ID { get; set; }

        public string Name { get; set; }

        public string ContentType { get; set; }

        public List<IContentInfoLanguageBranch> Versions { get; set; }
    }




    public class ContentInfoLanguageBranch : IContentInfoLanguageBranch
    {
        public int ID { get; set; }

        public string Link { get; set; }

        public string Language { get; set; }

        public string Name { get; set; }

        public string SavedBy { get; set; }

        public DateTime SavedOn { get; set; }

        public string Status { get; set; }
    }

}
