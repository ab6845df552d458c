// Stand-in for the CMS host's gadget attribute and dynamic data store, which no registry serves.
// The store keeps copies of its items in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EPiServer.Shell.Gadgets
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GadgetAttribute : Attribute
    {
        public string Name { get; set; }
    }
}

namespace EPiServer.Data
{
    /// <summary>The key a saved item gets from the store; two items are the same when their Identity is.</summary>
    public class Identity
    {
    }
}

namespace EPiServer.Data.Dynamic
{
    public interface IDynamicData
    {
        Identity Id { get; set; }
    }

    public class DynamicDataStoreFactory
    {
        static readonly DynamicDataStoreFactory instance = new DynamicDataStoreFactory();
        readonly Dictionary<string, DynamicDataStore> stores = new Dictionary<string, DynamicDataStore>();

        public static DynamicDataStoreFactory Instance
        {
            get { return instance; }
        }

        public DynamicDataStore GetStore(string name)
        {
            lock (stores)
            {
                DynamicDataStore store;
                return stores.TryGetValue(name, out store) ? store : null;
            }
        }

        public DynamicDataStore CreateStore(string name, Type type)
        {
            lock (stores)
            {
                if (!stores.ContainsKey(name))
                {
                    stores[name] = new DynamicDataStore();
                }
                return stores[name];
            }
        }
    }

    public class DynamicDataStore
    {
        readonly List<object> items = new List<object>();

        /// <summary>An item without an Id gets a new one; a stored item with the same Id is replaced.</summary>
        public void Save(object item)
        {
            IDynamicData data = (IDynamicData)item;
            lock (items)
            {
                if (data.Id == null)
                {
                    data.Id = new Identity();
                }
                items.RemoveAll(i => ((IDynamicData)i).Id == data.Id);
                items.Add(Copy(item));
            }
        }

        public IEnumerable<T> Find<T>(string propertyName, object value)
        {
            lock (items)
            {
                return items.OfType<T>().Where(i => Equals(typeof(T).GetProperty(propertyName).GetValue(i), value)).Select(Copy).ToList();
            }
        }

        static T Copy<T>(T item)
        {
            return (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, null);
        }
    }
}
