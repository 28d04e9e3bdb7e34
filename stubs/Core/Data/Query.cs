// Stand-in for the Welririx framework: the query terms applets build (select lists and where
// clauses), evaluated on the component graph of the in-memory database stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core.Business;
using Welririx.Core.Database;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator { Equals, Like, IsNull, GreaterThan }
	public enum Concatinator { AND, OR }

	public abstract class DBOperative
	{
		/// <summary>How this term joins the terms before it.</summary>
		internal virtual Concatinator Join { get { return Concatinator.AND; } }
		internal abstract bool Matches(IComponent c);
		internal abstract string Entity { get; }
	}

	/// <summary>One term: a dotted path from the entity ("PropertyInformation.PropertyID"), an operator and a value.</summary>
	public class IDOperativeByCommonID : DBOperative
	{
		public string Path { get; private set; }
		public ComparisonOperator Operator { get; private set; }
		public object Value { get; private set; }

		public IDOperativeByCommonID(string entity, string path) : this(entity, path, ComparisonOperator.Equals, null) { }

		public IDOperativeByCommonID(string entity, string path, ComparisonOperator op, object value)
		{
			Path = path;
			Operator = op;
			Value = value;
		}

		internal override string Entity { get { return Path.Split('.')[0]; } }

		/// <summary>The values at the path below the entity; a collection on the way yields each item's value.</summary>
		internal List<object> ValuesOf(IComponent c)
		{
			int dot = Path.IndexOf('.');
			return PropertyPath.GetAll(c, dot < 0 ? Path : Path.Substring(dot + 1));
		}

		internal override bool Matches(IComponent c)
		{
			List<object> found = ValuesOf(c);
			switch (Operator)
			{
				case ComparisonOperator.IsNull:
					return found.Count == 0 || found.Any(v => v == null || (v is string && ((string)v).Length == 0));
				case ComparisonOperator.Like:
					var like = new Regex("^" + Regex.Escape(Convert.ToString(Value)).Replace("%", ".*").Replace("_", ".") + "$",
						RegexOptions.IgnoreCase | RegexOptions.Singleline);
					return found.Any(v => v != null && like.IsMatch(PropertyPath.Format(v is CodeValue ? ((CodeValue)v).Code : v)));
				case ComparisonOperator.GreaterThan:
					return found.Any(v => v is IComparable && Value != null && ((IComparable)v).CompareTo(Converter.ChangeType(Value, v.GetType())) > 0);
				default:
					return found.Any(v => v != null && (Equals(v, Value) || PropertyPath.Format(v) == PropertyPath.Format(Value)));
			}
		}
	}

	/// <summary>A bracketed group of terms joined by Inner, itself joined to the terms before it by Outer.</summary>
	public class IDOpNestCollection : DBOperative
	{
		readonly DBOperativeCollection items;
		readonly Concatinator inner, outer;

		public IDOpNestCollection(DBOperativeCollection items, Concatinator inner, Concatinator outer)
		{
			this.items = items;
			this.inner = inner;
			this.outer = outer;
		}

		internal override Concatinator Join { get { return outer; } }
		internal override string Entity { get { return items.Cast<DBOperative>().Select(i => i.Entity).FirstOrDefault(); } }

		internal override bool Matches(IComponent c)
		{
			if (items.Count == 0) return true;
			bool acc = inner == Concatinator.AND;
			foreach (DBOperative t in items)
				acc = inner == Concatinator.AND ? acc && t.Matches(c) : acc || t.Matches(c);
			return acc;
		}
	}

	public class DBOperativeCollection : IEnumerable
	{
		readonly List<DBOperative> terms = new List<DBOperative>();

		public void Add(IDOperativeByCommonID term) { terms.Add(term); }
		public void Add(IDOpNestCollection nest) { terms.Add(nest); }
		public int Count { get { return terms.Count; } }
		public IEnumerator GetEnumerator() { return terms.GetEnumerator(); }

		/// <summary>True when the component satisfies the terms, each joined to the ones before it as it says.</summary>
		public bool Matches(IComponent c)
		{
			bool acc = true;
			foreach (DBOperative t in terms)
				acc = t.Join == Concatinator.AND ? acc && t.Matches(c) : acc || t.Matches(c);
			return acc;
		}

		internal string Entity { get { return terms.Select(t => t.Entity).FirstOrDefault(e => e != null); } }

		/// <summary>Every stored component of the entity class that the where terms select.</summary>
		public static List<IComponent> Search(string entity, DBOperativeCollection where)
		{
			Type t = DataStore.ComponentType(entity);
			var found = new List<IComponent>();
			foreach (var row in DataStore.Select(t, r => true))
			{
				var c = (Component)Activator.CreateInstance(t);
				c.FromRow(row.Key, row.Value);
				if (where == null || where.Matches(c)) found.Add(c);
			}
			return found;
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	using Welririx.Core.Business;

	/// <summary>One page of search results: the matching components and the selected column paths.</summary>
	public class DataSetPager
	{
		public List<IComponent> Rows { get; private set; }
		public List<string> Columns { get; private set; }

		public DataSetPager(List<IComponent> rows, List<string> columns)
		{
			Rows = rows;
			Columns = columns;
		}
	}
}
