// Stand-in for the CMS host program (EPiServer): the dynamic data store, one XML file a type under
// the site's App_Data/DynamicDataStore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using EPiServer.ServiceLocation;

namespace EPiServer.Data
{
    /// <summary>
    /// The identity of a stored object.
    /// </summary>
    public sealed class Identity
    {
        public Guid ExternalId { get; set; }

        public static Identity NewIdentity()
        {
            return new Identity { ExternalId = Guid.NewGuid() };
        }
    }
}

namespace EPiServer.Data.Dynamic
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EPiServerDataStoreAttribute : Attribute
    {
        public bool AutomaticallyRemapStore { get; set; }
        public bool AutomaticallyCreateStore { get; set; }
    }

    public static class StoreTypeExtensions
    {
        /// <summary>
        /// The store that keeps objects of the type.
        /// </summary>
        public static DynamicDataStore GetStore(this Type type)
        {
            return new DynamicDataStore(type);
        }
    }

    /// <summary>
    /// Keeps objects of one type, each under the Identity in its Id property.
    /// </summary>
    public sealed class DynamicDataStore
    {
        private static readonly object _lock = new object();
        private readonly Type _type;
        private readonly string _file;

        public DynamicDataStore(Type type)
        {
            _type = type;
            _file = Path.Combine(ContentStore.DataFolder, "DynamicDataStore", type.FullName + ".xml");
        }

        private XmlSerializer Serializer
        {
            get { return new XmlSerializer(typeof(List<>).MakeGenericType(_type)); }
        }

        private IList Load()
        {
            if (!File.Exists(_file)) return (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(_type));
            using (var stream = File.OpenRead(_file))
            {
                return (IList)Serializer.Deserialize(stream);
            }
        }

        private void Write(IList items)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            using (var stream = File.Create(_file))
            {
                Serializer.Serialize(stream, items);
            }
        }

        private static Identity IdOf(object item)
        {
            return (Identity)item.GetType().GetProperty("Id").GetValue(item, null);
        }

        public IEnumerable<T> Items<T>()
        {
            lock (_lock)
            {
                return Load().Cast<T>().ToList();
            }
        }

        public Identity Save(object item)
        {
            return Save(item, IdOf(item) ?? Identity.NewIdentity());
        }

        /// <summary>
        /// Stores the item under the identity, replacing what was stored under it.
        /// </summary>
        public Identity Save(object item, Identity id)
        {
            lock (_lock)
            {
                item.GetType().GetProperty("Id").SetValue(item, id, null);
                var items = Load();
                var stored = items.Cast<object>().FirstOrDefault(i => IdOf(i) != null && IdOf(i).ExternalId == id.ExternalId);
                if (stored != null) items.Remove(stored);
                items.Add(item);
                Write(items);
                return id;
            }
        }

        public void DeleteAll()
        {
            lock (_lock)
            {
                if (File.Exists(_file)) File.Delete(_file);
            }
        }
    }
}
