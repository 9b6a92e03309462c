/*
 * Loads an XML-serialized settings object of the derived type T from a file in the configuration
 * folder, caches it in the runtime cache under its location name, and can write it back. The cache
 * entry depends on the file, so editing or saving the file drops the entry and the next Instance
 * call reads the file again.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Caching;
using Selvonex.Core.Debug;
using Selvonex.Core.ExtensionMethods;
using Selvonex.Core.Xml;
using System.Xml;
using System.Xml.Serialization;

namespace Selvonex.Web
{
    public abstract class WebConfiguration<T> where T : WebConfiguration<T>, new()
    {
        #region Fields

        private string m_file;
        /// <summary>
        /// The folder is resolved once, on first use: the configurationFolder app setting, or
        /// "~/Config/" when it is absent, passed through EnsureTrailingUrlSegmentSeparatorChar.
        /// </summary>
        private static class ConfigDefaults
        {
            internal static readonly string ConfigDirectory = (ConfigurationManager.AppSettings["selvonex:appSettings:configurationFolder"] ?? "~/Config/").EnsureTrailingUrlSegmentSeparatorChar();
        }

        #endregion Fields

        #region Methods

        public void Save()
        {
            // Writes to the path recorded at load time; the file dependency then evicts the cached
            // entry, so later Instance calls read the file again.
            Selvonex.Core.Xml.XmlSerializerFactory.Save<T>(this.m_file, (T)this);
        }

        public static T Instance(string configurationLocation)
        {
            if (string.IsNullOrEmpty(configurationLocation))
            {
                throw new ArgumentNullException(Resource.Exception_ArgumentNullConfigurationName);
            }
            // For example Instance("site") loads site.xml from the folder and caches it under
            // "site"; later calls return that cached object until the file changes.
            if (HttpRuntime.Cache[configurationLocation] == null)
            {
                string fullPath = Selvonex.Core.Application.GetFilePath(new string[] { ConfigDefaults.ConfigDirectory, configurationLocation + ".xml" });
                // A missing file is only logged; the read below then fails and the catch supplies
                // defaults.
                if (!File.Exists(fullPath))
                {
                    Trace.LogError(string.Format(Resource.Exception_CannotFindConfigurationFile, fullPath));
                }
                try
                {
                    using (XmlTextReader reader = new XmlTextReader(fullPath))
                    {
                        // With no resolver the reader fetches no external DTDs or entities that
                        // the file refers to.
                        reader.XmlResolver = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        T configuration = (T)serializer.Deserialize(reader);
                        configuration.m_file = fullPath;
                        HttpRuntime.Cache.Add(configurationLocation, configuration, new CacheDependency(fullPath), Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.Normal, null);
                    }
                }
                catch (Exception)
                {
                    // On any read or parse failure a default instance is cached as not removable,
                    // with the same file dependency, so a file that appears or is mended later is
                    // read; Save writes to the same path.
                    T configuration = new T();
                    configuration.m_file = fullPath;
                    HttpRuntime.Cache.Add(configurationLocation, configuration, new CacheDependency(fullPath), Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, null);
                }
            }
            return (T)HttpRuntime.Cache[configurationLocation];
        }
        #endregion Methods
    }
}
