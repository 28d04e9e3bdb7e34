// Stand-in for the framework's SQL Server database: an in-memory store, one table per component
// class, filled at start from the embedded seed file, with staged transactions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Welririx.Core.Business;

namespace Welririx.Core.Database
{
	/// <summary>Changes made inside a transaction, kept so that a rollback can undo them.</summary>
	public class DataTransaction
	{
		internal int Depth;
		internal readonly List<Action> Undo = new List<Action>();
	}

	public static class DataStore
	{
		static readonly object sync = new object();
		static Dictionary<Type, Dictionary<int, Dictionary<string, object>>> tables;
		static Dictionary<string, List<string>> codes;
		[ThreadStatic] static Provider ambient;
		static readonly Provider fallback = new Provider();

		/// <summary>The connection of the user whose request is running.</summary>
		public static Provider Current
		{
			get { return ambient ?? fallback; }
			set { ambient = value; }
		}

		static Dictionary<int, Dictionary<string, object>> Table(Type t)
		{
			lock (sync)
			{
				if (tables == null) Seed();
				Dictionary<int, Dictionary<string, object>> table;
				if (!tables.TryGetValue(t, out table)) tables[t] = table = new Dictionary<int, Dictionary<string, object>>();
				return table;
			}
		}

		public static Dictionary<string, object> Get(Type t, int key)
		{
			lock (sync)
			{
				Dictionary<string, object> row;
				return Table(t).TryGetValue(key, out row) ? new Dictionary<string, object>(row) : null;
			}
		}

		/// <summary>Keys and copies of the rows of a class that satisfy the filter, in key order.</summary>
		public static List<KeyValuePair<int, Dictionary<string, object>>> Select(Type t, Func<Dictionary<string, object>, bool> filter)
		{
			lock (sync)
			{
				return Table(t).Where(r => filter(r.Value)).OrderBy(r => r.Key)
					.Select(r => new KeyValuePair<int, Dictionary<string, object>>(r.Key, new Dictionary<string, object>(r.Value))).ToList();
			}
		}

		/// <summary>Keys are handed out above 1, since the module reads 0 and 1 as "no record".</summary>
		public static int NextKey(Type t)
		{
			lock (sync) return KeyAfter(Table(t));
		}

		static int KeyAfter(Dictionary<int, Dictionary<string, object>> table)
		{
			return Math.Max(1, table.Keys.DefaultIfEmpty(1).Max()) + 1;
		}

		public static bool Insert(Type t, int key, Dictionary<string, object> row)
		{
			lock (sync)
			{
				var table = Table(t);
				if (table.ContainsKey(key)) return false;
				table[key] = new Dictionary<string, object>(row);
				Log(() => table.Remove(key));
				return true;
			}
		}

		/// <summary>Writes the given fields over the stored row; false when there is no such row.</summary>
		public static bool Update(Type t, int key, Dictionary<string, object> fields)
		{
			lock (sync)
			{
				var table = Table(t);
				Dictionary<string, object> row;
				if (!table.TryGetValue(key, out row)) return false;
				var old = new Dictionary<string, object>(row);
				foreach (var f in fields) row[f.Key] = f.Value;
				Log(() => table[key] = old);
				return true;
			}
		}

		public static bool Delete(Type t, int key)
		{
			lock (sync)
			{
				var table = Table(t);
				Dictionary<string, object> row;
				if (!table.TryGetValue(key, out row)) return false;
				table.Remove(key);
				Log(() => table[key] = row);
				return true;
			}
		}

		static void Log(Action undo)
		{
			DataTransaction tx = Current.Transaction;
			if (tx.Depth > 0) tx.Undo.Add(undo);
		}

		public static Result Begin(Provider p)
		{
			p.Transaction.Depth++;
			return Result.Success;
		}

		public static Result Commit(Provider p)
		{
			DataTransaction tx = p.Transaction;
			if (tx.Depth > 0 && --tx.Depth == 0) tx.Undo.Clear();
			return Result.Success;
		}

		public static Result Rollback(Provider p)
		{
			DataTransaction tx = p.Transaction;
			lock (sync)
			{
				for (int i = tx.Undo.Count - 1; i >= 0; i--) tx.Undo[i]();
			}
			tx.Undo.Clear();
			tx.Depth = 0;
			return Result.Success;
		}

		/// <summary>The codes of one code table (Status, Type, PropertyType, ...), as the seed lists them.</summary>
		public static List<string> Codes(string table)
		{
			lock (sync)
			{
				if (tables == null) Seed();
				List<string> list;
				return codes.TryGetValue(table, out list) ? list : new List<string>();
			}
		}

		/// <summary>The component class of a short or full class name.</summary>
		public static Type ComponentType(string name)
		{
			Type t = ServerApplication.FindType(name);
			if (t != null) return t;
			foreach (string ns in new[] { "Welririx.Property.", "Welririx.AssetManagement.", "Welririx.Resources." })
				if ((t = ServerApplication.FindType(ns + name)) != null) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				t = all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
				if (t != null) return t;
			}
			return null;
		}

		/// <summary>
		/// Fills the tables from seed.xml: one element per row, named by the component class, with
		/// one attribute per field (references by key); Code elements fill the code tables.
		/// </summary>
		static void Seed()
		{
			tables = new Dictionary<Type, Dictionary<int, Dictionary<string, object>>>();
			codes = new Dictionary<string, List<string>>();
			var doc = new XmlDocument();
			using (var s = typeof(DataStore).Assembly.GetManifestResourceStream("seed.xml")) doc.Load(s);
			foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				if (e.Name == "Code")
				{
					string table = e.GetAttribute("Table");
					if (!codes.ContainsKey(table)) codes[table] = new List<string>();
					codes[table].Add(e.GetAttribute("Code"));
					continue;
				}
				Type t = ComponentType(e.Name);
				if (t == null) throw new InvalidOperationException("seed.xml: no component class " + e.Name);
				var meta = ComponentMeta.Of(t);
				var row = new Dictionary<string, object>();
				int key = 0;
				foreach (XmlAttribute a in e.Attributes)
				{
					if (a.Name == meta.KeyName) { key = int.Parse(a.Value); continue; }
					row[a.Name] = meta.Convert(a.Name, a.Value);
				}
				if (!tables.ContainsKey(t)) tables[t] = new Dictionary<int, Dictionary<string, object>>();
				if (key == 0) key = KeyAfter(tables[t]);
				tables[t][key] = row;
			}
		}
	}
}
