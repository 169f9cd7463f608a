// Stand-in for the torneTec EIF tool: its plug-in objects, created by name, and the
// parameter bag Container handed to the data manager.
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.EIF.GUI
{
    /// <summary>A plug-in object of the tool: the interfaces it implements and its named children.</summary>
    public class Object
    {
        /// <summary>the tool's plug-ins by name</summary>
        private static readonly Dictionary<string, Func<Object>> plugins = new Dictionary<string, Func<Object>>();

        private readonly object[] interfaces;
        private readonly List<KeyValuePair<string, Object>> children = new List<KeyValuePair<string, Object>>();

        /// <summary>an object implementing the given interfaces</summary>
        public Object(params object[] interfaces)
        {
            this.interfaces = interfaces;
        }

        /// <summary>makes a plug-in known to the tool under its name</summary>
        public static void Register(string name, Func<Object> create)
        {
            plugins[name] = create;
        }

        /// <summary>creates the plug-in of the given name</summary>
        public static T CreateObject<T>(string name) where T : Object
        {
            return (T)plugins[name]();
        }

        /// <summary>adds a named child plug-in</summary>
        public void AddChild(string name, Object child)
        {
            children.Add(new KeyValuePair<string, Object>(name, child));
        }

        /// <summary>the names of the child plug-ins</summary>
        public IEnumerable<string> GetChildNames()
        {
            return children.Select(c => c.Key).ToList();
        }

        /// <summary>the object's implementation of T, null when it has none</summary>
        public T GetInterface<T>() where T : class
        {
            return interfaces.OfType<T>().FirstOrDefault();
        }

        /// <summary>the named child's implementation of T, null when there is none</summary>
        public T GetInterface<T>(string childName) where T : class
        {
            Object child = children.Where(c => c.Key == childName).Select(c => c.Value).FirstOrDefault();
            return child == null ? null : child.GetInterface<T>();
        }

        /// <summary>the object's implementation of T</summary>
        public static T GetInterface<T>(Object obj) where T : class
        {
            return obj.GetInterface<T>();
        }

        /// <summary>the implementation of T of the object's named child</summary>
        public static T GetInterface<T>(Object obj, string childName) where T : class
        {
            return obj.GetInterface<T>(childName);
        }
    }

    /// <summary>A named bag of parameters, keyed by name or by type.</summary>
    public class Container : IDisposable
    {
        private readonly Dictionary<object, object> entries = new Dictionary<object, object>();
        private readonly string name;
        private readonly string description;

        /// <summary>an empty container</summary>
        public Container(string name, string description)
        {
            this.name = name;
            this.description = description;
        }

        /// <summary>adds a value under a name</summary>
        public void Add(string key, object value)
        {
            entries[key] = value;
        }

        /// <summary>adds a value under a type</summary>
        public void Add(Type key, object value)
        {
            entries[key] = value;
        }

        /// <summary>adds a value under its own type</summary>
        public void Add(object value)
        {
            entries[value.GetType()] = value;
        }

        /// <summary>the value under the key, null when absent</summary>
        internal object Find(object key)
        {
            object value;
            return entries.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>adds every entry of another container</summary>
        internal void AddAll(Container other)
        {
            foreach (KeyValuePair<object, object> entry in other.entries)
                entries[entry.Key] = entry.Value;
        }

        /// <summary>a copy holding the same entries</summary>
        public Container Clone()
        {
            Container copy = new Container(name, description);
            copy.AddAll(this);
            return copy;
        }

        /// <summary>releases the entries</summary>
        public void Dispose()
        {
            entries.Clear();
        }
    }
}

namespace torneTec.EIF.Container
{
    using Container = torneTec.EIF.GUI.Container;

    /// <summary>Typed reading of a container.</summary>
    public static class ContainerExtensions
    {
        /// <summary>the value under the name as T, null when absent</summary>
        public static T Get<T>(this Container container, string key) where T : class
        {
            return container.Find(key) as T;
        }
    }
}

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    /// <summary>Flags of a data manager session.</summary>
    public enum SessionFlags
    {
        Refresh
    }
}
