// Stand-in for the torneTec EIF tool: its data manager. Objects of named entity types
// hold named values; named relations keep ordered children and leave out objects marked
// IsDeleted; every change made in an undoable write transaction can be undone.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorneTec.Hbc.Data
{
    using Container = torneTec.EIF.GUI.Container;

    /// <summary>An object of the data manager.</summary>
    public interface IObjectBase
    {
    }

    /// <summary>Reads and writes one named value of objects.</summary>
    public interface IDataAccessor<T>
    {
        /// <summary>the object's value, the type's default when unset</summary>
        T GetValue(IObjectBase obj);

        /// <summary>sets the object's value</summary>
        void SetValue(IObjectBase obj, T value);
    }

    /// <summary>Reads and writes one named relation between objects.</summary>
    public interface IRelationAccessor
    {
        /// <summary>the objects without a parent, in their order</summary>
        IEnumerable<IObjectBase> TopNodes { get; }

        /// <summary>the children of a parent, in their order</summary>
        IEnumerable<IObjectBase> Children(IObjectBase parent);

        /// <summary>adds a child at the end of the parent's children (a top node when parent is null)</summary>
        void Add(IObjectBase child, IObjectBase parent, Container flags);

        /// <summary>replaces the children of a parent</summary>
        void Set(IObjectBase parent, IEnumerable<IObjectBase> children);
    }

    /// <summary>Creates objects of one entity type.</summary>
    public interface IGenerator<T>
    {
        /// <summary>a new object</summary>
        T Generate();
    }
}

namespace torneTec.EIF.Datamanager
{
    using TorneTec.Hbc.Data;
    using torneTec.EIF.Container;
    using Container = torneTec.EIF.GUI.Container;

    /// <summary>A read or write transaction.</summary>
    public interface IAccessTransaction
    {
    }

    /// <summary>The tool's data manager sessions.</summary>
    public interface IFDataManager
    {
        /// <summary>a session handle: the handle's entries with the flags</summary>
        Container GetHandle(Container handle, Container flags);
    }

    /// <summary>Access to the tool's data: its data and transaction aspects.</summary>
    public class Access
    {
        private readonly HashSet<string> entityTypes;
        private readonly List<IObjectBase> objects = new List<IObjectBase>();
        private readonly Dictionary<string, Relation> relations = new Dictionary<string, Relation>();
        private readonly List<Action> undoLog = new List<Action>();

        /// <summary>an empty data access knowing the given entity types</summary>
        public Access(params string[] entityTypes)
        {
            this.entityTypes = new HashSet<string>(entityTypes);
            DataAspect = new DataAspect(this);
            TransactionAspect = new TransactionAspect();
        }

        /// <summary>values, relations and generators</summary>
        public DataAspect DataAspect { get; private set; }

        /// <summary>transactions</summary>
        public TransactionAspect TransactionAspect { get; private set; }

        /// <summary>every object created and not undone</summary>
        public IEnumerable<IObjectBase> Objects
        {
            get { return objects.ToList(); }
        }

        internal int UndoPosition
        {
            get { return undoLog.Count; }
        }

        internal bool IsKnownType(string entityType)
        {
            return entityTypes.Contains(entityType);
        }

        internal Relation GetRelation(string name)
        {
            Relation relation;
            if (!relations.TryGetValue(name, out relation))
                relations[name] = relation = new Relation(this);
            return relation;
        }

        internal IObjectBase Create(string entityType)
        {
            DataObject obj = new DataObject();
            obj.Values["EntityTypeName"] = entityType;
            Change(() => objects.Add(obj), () => objects.Remove(obj));
            return obj;
        }

        /// <summary>makes a change inside the open write transaction, and records how to undo it</summary>
        internal void Change(Action change, Action undo)
        {
            Transaction trans = TransactionAspect.Current;
            if (trans == null || !trans.Writing)
                throw new InvalidOperationException("Data may only be changed in a write transaction.");
            change();
            if (trans.Undoable)
                undoLog.Add(undo);
        }

        internal void UndoTo(int position)
        {
            for (int i = undoLog.Count - 1; i >= position; i--)
                undoLog[i]();
            undoLog.RemoveRange(position, undoLog.Count - position);
        }

        internal static bool IsDeleted(IObjectBase obj)
        {
            object deleted;
            return ((DataObject)obj).Values.TryGetValue("IsDeleted", out deleted) && (bool)deleted;
        }
    }

    /// <summary>The data aspect: accessors of values and relations, and generators.</summary>
    public class DataAspect
    {
        private readonly Access access;

        internal DataAspect(Access access)
        {
            this.access = access;
        }

        /// <summary>the relation of the given name</summary>
        public IRelationAccessor GetRelationAccessor(string name, Container handle)
        {
            return access.GetRelation(name);
        }

        /// <summary>the relation handed in the handle under the name (else the named relation), filtered by Name</summary>
        public IRelationAccessor GetRelationAccessor(string name, Container handle, string objectName, Container flags)
        {
            IRelationAccessor relation = handle.Get<IRelationAccessor>(name) ?? access.GetRelation(name);
            return new NameFilter(relation, new DataAccessor<string>(access, "Name"), objectName);
        }

        /// <summary>the accessor of the named value</summary>
        public IDataAccessor<T> GetDataAccessor<T>(string name)
        {
            return new DataAccessor<T>(access, name);
        }

        /// <summary>the generator of the named entity type, null for a type the tool does not know</summary>
        public IGenerator<T> GetGenerator<T>(string entityType)
        {
            return access.IsKnownType(entityType) ? new Generator<T>(access, entityType) : null;
        }

        /// <summary>the generator of the named entity type, null for a type the tool does not know</summary>
        public IGenerator<T> GetGenerator<T>(string entityType, Container initParameter, Container flags)
        {
            return GetGenerator<T>(entityType);
        }
    }

    /// <summary>The transaction aspect: nested read and write transactions.</summary>
    public class TransactionAspect
    {
        private readonly Stack<Transaction> open = new Stack<Transaction>();

        internal Transaction Current
        {
            get { return open.Count == 0 ? null : open.Peek(); }
        }

        /// <summary>starts a read transaction</summary>
        public IAccessTransaction StartReadTransaction()
        {
            return Start(new Transaction(false, false));
        }

        /// <summary>ends a read transaction</summary>
        public void EndReadTransaction(IAccessTransaction trans)
        {
            open.Pop();
        }

        /// <summary>starts a write transaction; its changes can be undone when undoable</summary>
        public IAccessTransaction StartWriteTransaction(bool undoable)
        {
            return Start(new Transaction(true, undoable));
        }

        /// <summary>ends a write transaction</summary>
        public void EndWriteTransaction(IAccessTransaction trans)
        {
            open.Pop();
        }

        /// <summary>lets a write transaction only read until it switches back</summary>
        public void SwitchToReadingState(IAccessTransaction trans)
        {
            ((Transaction)trans).Writing = false;
        }

        /// <summary>lets a write transaction write again</summary>
        public void SwitchToWritingState(IAccessTransaction trans)
        {
            ((Transaction)trans).Writing = true;
        }

        private IAccessTransaction Start(Transaction trans)
        {
            open.Push(trans);
            return trans;
        }
    }

    internal class Transaction : IAccessTransaction
    {
        /// <summary>a read transaction never writes; a write transaction writes until switched to reading</summary>
        internal Transaction(bool isWrite, bool undoable)
        {
            Writing = isWrite;
            Undoable = undoable;
        }

        internal bool Writing { get; set; }
        internal bool Undoable { get; private set; }
    }

    internal class DataObject : IObjectBase
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
    }

    internal class DataAccessor<T> : IDataAccessor<T>
    {
        private readonly Access access;
        private readonly string name;

        internal DataAccessor(Access access, string name)
        {
            this.access = access;
            this.name = name;
        }

        public T GetValue(IObjectBase obj)
        {
            object value;
            return ((DataObject)obj).Values.TryGetValue(name, out value) ? (T)value : default(T);
        }

        public void SetValue(IObjectBase obj, T value)
        {
            Dictionary<string, object> values = ((DataObject)obj).Values;
            object old;
            bool wasSet = values.TryGetValue(name, out old);
            access.Change(() => values[name] = value, () =>
            {
                if (wasSet)
                    values[name] = old;
                else
                    values.Remove(name);
            });
        }
    }

    internal class Relation : IRelationAccessor
    {
        private readonly Access access;
        private readonly List<IObjectBase> top = new List<IObjectBase>();
        private readonly Dictionary<IObjectBase, List<IObjectBase>> children = new Dictionary<IObjectBase, List<IObjectBase>>();

        internal Relation(Access access)
        {
            this.access = access;
        }

        public IEnumerable<IObjectBase> TopNodes
        {
            get { return top.Where(o => !Access.IsDeleted(o)).ToList(); }
        }

        public IEnumerable<IObjectBase> Children(IObjectBase parent)
        {
            return List(parent).Where(o => !Access.IsDeleted(o)).ToList();
        }

        public void Add(IObjectBase child, IObjectBase parent, Container flags)
        {
            List<IObjectBase> list = parent == null ? top : List(parent);
            access.Change(() => list.Add(child), () => list.Remove(child));
        }

        public void Set(IObjectBase parent, IEnumerable<IObjectBase> newChildren)
        {
            List<IObjectBase> list = List(parent);
            List<IObjectBase> old = list.ToList();
            List<IObjectBase> replaced = newChildren.ToList();
            access.Change(() => Replace(list, replaced), () => Replace(list, old));
        }

        private static void Replace(List<IObjectBase> list, List<IObjectBase> content)
        {
            list.Clear();
            list.AddRange(content);
        }

        private List<IObjectBase> List(IObjectBase parent)
        {
            List<IObjectBase> list;
            if (!children.TryGetValue(parent, out list))
                children[parent] = list = new List<IObjectBase>();
            return list;
        }
    }

    internal class NameFilter : IRelationAccessor
    {
        private readonly IRelationAccessor relation;
        private readonly IDataAccessor<string> datName;
        private readonly string name;

        internal NameFilter(IRelationAccessor relation, IDataAccessor<string> datName, string name)
        {
            this.relation = relation;
            this.datName = datName;
            this.name = name;
        }

        public IEnumerable<IObjectBase> TopNodes
        {
            get { return relation.TopNodes.Where(o => datName.GetValue(o) == name).ToList(); }
        }

        public IEnumerable<IObjectBase> Children(IObjectBase parent)
        {
            return relation.Children(parent).Where(o => datName.GetValue(o) == name).ToList();
        }

        public void Add(IObjectBase child, IObjectBase parent, Container flags)
        {
            relation.Add(child, parent, flags);
        }

        public void Set(IObjectBase parent, IEnumerable<IObjectBase> children)
        {
            relation.Set(parent, children);
        }
    }

    internal class Generator<T> : IGenerator<T>
    {
        private readonly Access access;
        private readonly string entityType;

        internal Generator(Access access, string entityType)
        {
            this.access = access;
            this.entityType = entityType;
        }

        public T Generate()
        {
            return (T)(object)access.Create(entityType);
        }
    }
}
