// Stand-in for the Welririx framework: business component and collection bases on the in-memory
// database stand-in (load, add, update, delete, references kept by key, collections by parent key).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core.Database;

namespace Welririx.Core.Business
{
	public interface IReadOnlyComponent
	{
		Result Load();
	}

	public interface IComponent : IReadOnlyComponent
	{
		Result LoadByKey();
		Result LoadByID();
		Result Inquire();
		Result Add();
		Result Update();
		Result Delete();
		Result BeginTransaction();
		Result CommitTransaction();
		Result RollBackTransaction();
		void Clear();
		Result SetProperty(string bindPath, object value);
		object PrimaryKey { get; }
		string PrettyName { get; }
		bool ProcessCollectionsRecursively { get; set; }
		bool CollectionAutoPage { get; set; }
	}

	public interface IComponentCollection : IComponent, IEnumerable
	{
		int Count { get; }
		IComponent this[int index] { get; }
		bool IsLoaded { get; }
		Result Add(IComponent item);
		Result RemoveAt(int index);
		Result Remove(IComponent item);
		IComponent NewChild();
		Result FindByKey(object key, out IComponent item);
	}

	/// <summary>A code field (Status, Type, ...): its Code is stored in the owning component's row.</summary>
	public class CodeValue
	{
		readonly Component owner;
		readonly string field;

		internal CodeValue(Component owner, string field)
		{
			this.owner = owner;
			this.field = field;
		}

		public string Code
		{
			get { return owner.GetValue<string>(field); }
			set { owner.SetValue(field, value); }
		}

		public override string ToString() { return Code; }
	}

	/// <summary>What the store needs to know of a component class: its key, fields, references and collections.</summary>
	internal class ComponentMeta
	{
		static readonly Dictionary<Type, ComponentMeta> cache = new Dictionary<Type, ComponentMeta>();
		public string KeyName;
		public readonly Dictionary<string, PropertyInfo> Scalars = new Dictionary<string, PropertyInfo>();
		public readonly Dictionary<string, PropertyInfo> Refs = new Dictionary<string, PropertyInfo>();
		public readonly HashSet<string> Codes = new HashSet<string>();

		public static ComponentMeta Of(Type t)
		{
			lock (cache)
			{
				ComponentMeta m;
				if (cache.TryGetValue(t, out m)) return m;
				m = new ComponentMeta { KeyName = ((Component)Activator.CreateInstance(t)).StoreKeyName };
				foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (p.DeclaringType == typeof(Component) || p.DeclaringType == typeof(ComponentCollection) || p.GetIndexParameters().Length > 0) continue;
					if (typeof(IComponentCollection).IsAssignableFrom(p.PropertyType)) continue;
					if (typeof(IComponent).IsAssignableFrom(p.PropertyType)) m.Refs[p.Name] = p;
					else if (p.PropertyType == typeof(CodeValue)) m.Codes.Add(p.Name);
					else if (p.CanWrite) m.Scalars[p.Name] = p;
				}
				return cache[t] = m;
			}
		}

		public object Convert(string field, string text)
		{
			if (Refs.ContainsKey(field) || field == KeyName) return Converter.CastToInt(text);
			PropertyInfo p;
			return Scalars.TryGetValue(field, out p) ? Converter.ChangeType(text, p.PropertyType) : text;
		}
	}

	/// <summary>
	/// Base of every business component. Field values live in a dictionary; a reference to another
	/// component is stored as that component's key and loaded when first read; a collection is
	/// loaded by its parent's key when first read.
	/// </summary>
	public abstract class Component : IComponent
	{
		internal Dictionary<string, object> values = new Dictionary<string, object>();
		internal readonly HashSet<string> setFields = new HashSet<string>();
		internal readonly Dictionary<string, object> children = new Dictionary<string, object>();
		internal bool persisted;
		internal ComponentCollection holder;
		bool loadTried;

		/// <summary>The int property that keys the row; null for links, which get an inner key.</summary>
		protected virtual string KeyName { get { return null; } }
		/// <summary>The business ID that LoadByID looks up.</summary>
		protected virtual string IdName { get { return null; } }

		internal string StoreKeyName { get { return KeyName ?? "__key"; } }
		internal ComponentMeta Meta { get { return ComponentMeta.Of(GetType()); } }

		internal int Key
		{
			get { return GetValue<int>(StoreKeyName); }
			set { values[StoreKeyName] = value; }
		}

		public object PrimaryKey { get { return Key; } }

		public virtual string PrettyName
		{
			get { return IdName != null ? GetValue<string>(IdName) : GetType().Name + " " + Key; }
		}

		public bool ProcessCollectionsRecursively { get; set; }
		public bool CollectionAutoPage { get; set; }

		/// <summary>
		/// A field's value. A component that was only given its key (link.ParcelKey.ParcelKey = 5)
		/// loads that row when another field is first read.
		/// </summary>
		internal T GetValue<T>(string name)
		{
			if (!persisted && !loadTried && KeyName != null && name != KeyName && setFields.Count == 1 && setFields.Contains(KeyName) && Key > 1)
			{
				loadTried = true;
				LoadByKey();
			}
			object v;
			if (!values.TryGetValue(name, out v) || v == null) return default(T);
			return (T)Converter.ChangeType(v, typeof(T));
		}

		internal void SetValue(string name, object value)
		{
			values[name] = value;
			setFields.Add(name);
		}

		protected T Get<T>(string name) { return GetValue<T>(name); }
		protected void Set(string name, object value) { SetValue(name, value); }
		protected CodeValue CodeOf(string name) { return new CodeValue(this, name); }

		/// <summary>The referenced component, created (and loaded by its stored key) on first read.</summary>
		protected T Ref<T>(string name) where T : class
		{
			return Ref<T>(name, typeof(T).Namespace + "." + typeof(T).Name.Substring(1));
		}

		protected T Ref<T>(string name, string moniker) where T : class
		{
			object o;
			if (!children.TryGetValue(name, out o))
			{
				var c = (Component)ServerApplication.NewComponent(moniker, null, null);
				int k = GetValue<int>(name);
				if (k > 0)
				{
					c.Key = k;
					c.LoadByKey();
				}
				children[name] = o = c;
			}
			return (T)o;
		}

		protected void SetRef(string name, object component)
		{
			children[name] = component;
			setFields.Add(name);
		}

		internal int RefKey(string name)
		{
			object o;
			if (children.TryGetValue(name, out o)) return o is Component ? ((Component)o).Key : 0;
			return GetValue<int>(name);
		}

		/// <summary>The child collection, whose items carry this component's key in parentField.</summary>
		protected T Coll<T>(string name, string parentField) where T : ComponentCollection, new()
		{
			object o;
			if (!children.TryGetValue(name, out o))
			{
				var c = new T { owner = this, parentField = parentField };
				children[name] = o = c;
				if (persisted && Key > 1) c.LoadByKey();
			}
			return (T)o;
		}

		internal Dictionary<string, object> ToRow()
		{
			var row = new Dictionary<string, object>();
			foreach (var f in values)
				if (f.Key != StoreKeyName) row[f.Key] = f.Value;
			foreach (string r in Meta.Refs.Keys)
				if (children.ContainsKey(r)) row[r] = RefKey(r);
			return row;
		}

		internal void FromRow(int key, Dictionary<string, object> row)
		{
			values = new Dictionary<string, object>(row);
			Key = key;
			children.Clear();
			setFields.Clear();
			persisted = true;
		}

		Result LoadFirst(Func<Dictionary<string, object>, bool> filter)
		{
			var rows = DataStore.Select(GetType(), filter);
			if (rows.Count == 0) return Result.NoDataFound;
			FromRow(rows[0].Key, rows[0].Value);
			return Result.Success;
		}

		static bool Same(object a, object b)
		{
			if (a is string || b is string) return string.Equals(a as string ?? "", b as string ?? "", StringComparison.OrdinalIgnoreCase);
			return Equals(a, b) || (a is int && b is int && (int)a == (int)b);
		}

		/// <summary>The reference fields a link is loaded by when it has no key of its own.</summary>
		protected virtual IEnumerable<string> LinkKeys { get { return Meta.Refs.Keys; } }

		public virtual Result LoadByKey()
		{
			if (KeyName != null)
			{
				var row = Key > 0 ? DataStore.Get(GetType(), Key) : null;
				if (row == null) return Result.NoDataFound;
				FromRow(Key, row);
				return Result.Success;
			}
			var keys = LinkKeys.ToDictionary(k => k, RefKey);
			if (keys.Count == 0 || keys.Values.All(k => k <= 0)) return Result.NoDataFound;
			return LoadFirst(row => keys.All(k => Converter.CastToInt(Field(row, k.Key)) == k.Value));
		}

		public virtual Result LoadByID()
		{
			string id = IdName == null ? null : GetValue<string>(IdName);
			if (string.IsNullOrEmpty(id)) return Result.NoDataFound;
			return LoadFirst(row => Same(Field(row, IdName), id));
		}

		/// <summary>Loads the first row that matches every field set since the component was made or cleared.</summary>
		public virtual Result Load()
		{
			if (KeyName != null && setFields.Contains(KeyName)) return LoadByKey();
			var crit = setFields.ToDictionary(f => f, f => Meta.Refs.ContainsKey(f) ? RefKey(f) : values[f]);
			if (crit.Count == 0) return Result.NoDataFound;
			return LoadFirst(row => crit.All(c => Same(Field(row, c.Key), c.Value)));
		}

		static object Field(Dictionary<string, object> row, string name)
		{
			object v;
			return row.TryGetValue(name, out v) ? v : null;
		}

		/// <summary>Tells whether the row is still in the database, without touching the loaded data.</summary>
		public virtual Result Inquire()
		{
			return Key > 0 && DataStore.Get(GetType(), Key) != null ? Result.Success : Result.NoDataFound;
		}

		public virtual Result Add()
		{
			if (Key <= 1) Key = DataStore.NextKey(GetType());
			if (!DataStore.Insert(GetType(), Key, ToRow()))
				return Result.Fail(GetType().Name + " " + Key + " already exists.");
			persisted = true;
			return ProcessCollectionsRecursively ? SaveCollections() : Result.Success;
		}

		public virtual Result Update()
		{
			if (!DataStore.Update(GetType(), Key, ToRow()))
				return Result.Fail("There is no " + GetType().Name + " " + Key + " to update.");
			persisted = true;
			return ProcessCollectionsRecursively ? SaveCollections() : Result.Success;
		}

		/// <summary>Deletes the row; a deleted component also leaves the loaded collection that holds it.</summary>
		public virtual Result Delete()
		{
			bool ok = DataStore.Delete(GetType(), Key);
			persisted = false;
			if (ok && holder != null) holder.Detach(this);
			return ok ? Result.Success : Result.NoDataFound;
		}

		Result SaveCollections()
		{
			Result r = Result.Success;
			foreach (var c in children.Values.OfType<ComponentCollection>().ToList())
				if (c.owner == this) r += c.Update();
			return r;
		}

		public Result BeginTransaction() { return DataStore.Begin(DataStore.Current); }
		public Result CommitTransaction() { return DataStore.Commit(DataStore.Current); }
		public Result RollBackTransaction() { return DataStore.Rollback(DataStore.Current); }

		public virtual void Clear()
		{
			values.Clear();
			setFields.Clear();
			children.Clear();
			persisted = false;
		}

		public Result SetProperty(string bindPath, object value)
		{
			try
			{
				PropertyPath.Set(this, bindPath, value);
				return Result.Success;
			}
			catch (Exception e)
			{
				return new Result(100, ResultSeverity.Error, e.InnerException ?? e);
			}
		}

		public override string ToString() { return PrettyName; }
	}

	/// <summary>
	/// Base of the business collections. Items are the rows of the item class whose reference fields
	/// hold the collection's keys (the owner's key, or keys set on the collection itself).
	/// </summary>
	public abstract class ComponentCollection : Component, IComponentCollection
	{
		internal Component owner;
		internal string parentField;
		readonly List<IComponent> items = new List<IComponent>();
		readonly List<Component> removed = new List<Component>();
		int provisional;

		protected abstract string ItemMoniker { get; }

		public bool IsLoaded { get; private set; }
		public int Count { get { return items.Count; } }
		public IComponent this[int index] { get { return items[index]; } }

		/// <summary>A key of the collection: the owner's key for the parent field, else the value set.</summary>
		protected int KeyOf(string field)
		{
			return owner != null && field == parentField ? owner.Key : GetValue<int>(field);
		}

		Dictionary<string, int> Filters()
		{
			var f = values.Keys.ToDictionary(k => k, k => GetValue<int>(k));
			if (owner != null && parentField != null) f[parentField] = owner.Key;
			return f;
		}

		public override Result LoadByKey()
		{
			items.Clear();
			removed.Clear();
			IsLoaded = true;
			var filters = Filters();
			if (filters.Count == 0 || filters.Values.Any(v => v <= 0)) return Result.NoDataFound;
			Type itemType = ServerApplication.FindType(ItemMoniker);
			foreach (var row in DataStore.Select(itemType, r => filters.All(f => r.ContainsKey(f.Key) && Converter.CastToInt(r[f.Key]) == f.Value)))
			{
				var item = (Component)Activator.CreateInstance(itemType);
				item.FromRow(row.Key, row.Value);
				Attach(item);
				items.Add(item);
			}
			return items.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		public override Result Load() { return LoadByKey(); }
		public override Result LoadByID() { return LoadByKey(); }
		public override Result Inquire() { return items.Count > 0 ? Result.Success : Result.NoDataFound; }

		void Attach(Component item)
		{
			item.holder = this;
			if (owner != null && parentField != null && item.Meta.Refs.ContainsKey(parentField))
				item.children[parentField] = owner;
		}

		/// <summary>Lists the item; one not yet stored gets a provisional key (-1, -2, ...) until it is saved.</summary>
		public virtual Result Add(IComponent item)
		{
			var c = (Component)item;
			if (!c.persisted && c.Key == 0) c.Key = --provisional;
			Attach(c);
			items.Add(item);
			return Result.Success;
		}

		public Result RemoveAt(int index)
		{
			var item = (Component)items[index];
			items.RemoveAt(index);
			if (item.persisted) removed.Add(item);
			return Result.Success;
		}

		public Result Remove(IComponent item)
		{
			int i = items.IndexOf(item);
			return i < 0 ? Result.NoDataFound : RemoveAt(i);
		}

		internal void Detach(Component item) { items.Remove(item); }

		public IComponent NewChild()
		{
			var item = (IComponent)ServerApplication.NewComponent(ItemMoniker, null, null);
			Add(item);
			return item;
		}

		public Result FindByKey(object key, out IComponent item)
		{
			string k = Convert.ToString(key);
			item = items.FirstOrDefault(i => Convert.ToString(i.PrimaryKey) == k);
			return item == null ? Result.NoDataFound : Result.Success;
		}

		/// <summary>Saves the items: new ones are added, loaded ones updated, removed ones deleted.</summary>
		public override Result Update()
		{
			Result r = Result.Success;
			foreach (var item in removed.Where(i => i.persisted).ToList()) r += item.Delete();
			removed.Clear();
			foreach (Component item in items.ToList())
			{
				Attach(item);
				r += item.persisted ? item.Update() : item.Add();
			}
			return r;
		}

		public override Result Add() { return Update(); }

		public override Result Delete()
		{
			Result r = Result.Success;
			foreach (Component item in items.ToList()) r += item.Delete();
			return r;
		}

		public override void Clear()
		{
			base.Clear();
			items.Clear();
			removed.Clear();
			IsLoaded = false;
		}

		public IEnumerator GetEnumerator() { return items.ToArray().GetEnumerator(); }
	}

	/// <summary>Reads and writes dotted property paths ("PO.PropertyID", "Status.Code") on components.</summary>
	public static class PropertyPath
	{
		public static PropertyInfo Member(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		/// <summary>The value at the path, or null where a step is missing.</summary>
		public static object Get(object root, string path)
		{
			object o = root;
			foreach (string part in path.Split('.'))
			{
				if (o == null) return null;
				var p = Member(o.GetType(), part);
				if (p == null) return null;
				o = p.GetValue(o, null);
			}
			return o;
		}

		/// <summary>Every value at the path, stepping into each item of a collection on the way.</summary>
		public static List<object> GetAll(object root, string path)
		{
			var current = new List<object> { root };
			foreach (string part in path.Split('.'))
			{
				var next = new List<object>();
				foreach (object o in current.Where(x => x != null))
				{
					var p = Member(o.GetType(), part);
					if (p == null) continue;
					object v = p.GetValue(o, null);
					if (v is IComponentCollection) next.AddRange(((IEnumerable)v).Cast<object>());
					else next.Add(v);
				}
				current = next;
			}
			return current;
		}

		public static void Set(object root, string path, object value)
		{
			int dot = path.LastIndexOf('.');
			object target = dot < 0 ? root : Get(root, path.Substring(0, dot));
			string name = path.Substring(dot + 1);
			var p = target == null ? null : Member(target.GetType(), name);
			if (p == null || !p.CanWrite) throw new ArgumentException("Cannot set " + path);
			p.SetValue(target, Converter.ChangeType(value, p.PropertyType), null);
		}

		/// <summary>Text of a value as a page shows it.</summary>
		public static string Format(object v)
		{
			if (v == null) return "";
			if (v is DateTime)
			{
				var d = (DateTime)v;
				return d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd") : d.ToString("yyyy-MM-dd HH:mm:ss");
			}
			if (v is double) return ((double)v).ToString(System.Globalization.CultureInfo.InvariantCulture);
			if (v is Component) return Convert.ToString(((Component)v).PrimaryKey);
			return v.ToString();
		}
	}
}
