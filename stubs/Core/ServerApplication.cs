// Stand-in for the Welririx framework: the application object, the signed-in user, value
// conversion and the component list an applet keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web.Configuration;
using Welririx.Core.Business;
using Welririx.Core.Database;

namespace Welririx.Core
{
	public class SysConfiguration
	{
		public CultureInfo Culture { get; internal set; }
	}

	public static class ServerApplication
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>Reads an appSettings value of web.config, or the fallback outside a web application.</summary>
		public static string Setting(string name, string fallback)
		{
			string v = null;
			try { v = WebConfigurationManager.AppSettings[name]; } catch (Exception) { }
			return v ?? fallback;
		}

		public static SysConfiguration SysConfig
		{
			get { return new SysConfiguration { Culture = new CultureInfo(Setting("Welririx.Culture", "en-US")) }; }
		}

		public static DateTime GetDateNow() { return DateTime.Now; }

		/// <summary>Finds a class of any loaded assembly by its full name.</summary>
		public static Type FindType(string fullName)
		{
			lock (types)
			{
				Type t;
				if (!types.TryGetValue(fullName, out t))
				{
					t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(x => x != null);
					if (t != null) types[fullName] = t;
				}
				return t;
			}
		}

		/// <summary>Creates the component class named by its moniker (full class name); null when there is none.</summary>
		public static object NewComponent(string moniker, object data, User user)
		{
			Type t = FindType(moniker);
			return t == null ? null : Activator.CreateInstance(t);
		}
	}

	public static class Converter
	{
		public static int CastToInt(object o)
		{
			if (o == null || o is DBNull) return 0;
			if (o is int) return (int)o;
			string s = o.ToString().Trim();
			if (s.Length == 0) return 0;
			double d;
			return double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
		}

		public static double CastToDouble(object o)
		{
			if (o == null || o is DBNull) return 0;
			if (o is double) return (double)o;
			double d;
			return double.TryParse(o.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		/// <summary>Converts a posted or stored value to the type of the property it goes into.</summary>
		public static object ChangeType(object value, Type type)
		{
			Type inner = Nullable.GetUnderlyingType(type);
			if (value == null || value is DBNull || (value is string && ((string)value).Trim().Length == 0 && type != typeof(string)))
				return type.IsValueType && inner == null ? Activator.CreateInstance(type) : null;
			Type target = inner ?? type;
			if (target.IsInstanceOfType(value)) return value;
			if (target == typeof(string)) return value.ToString();
			if (target == typeof(int)) return CastToInt(value);
			if (target == typeof(double)) return CastToDouble(value);
			if (target == typeof(bool))
			{
				string s = value.ToString().Trim().ToLowerInvariant();
				return s == "true" || s == "on" || s == "1" || s == "yes";
			}
			if (target == typeof(DateTime))
			{
				DateTime d;
				if (DateTime.TryParse(value.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.None, out d) ||
					DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
					return d;
				throw new FormatException("'" + value + "' is not a date");
			}
			return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The components an applet works on, by ID. Adding under an ID that is already there replaces
	/// the component.
	/// </summary>
	public class ComponentList : IEnumerable
	{
		readonly OrderedDictionary items = new OrderedDictionary();

		public void Add(string moniker, string id)
		{
			Add((IComponent)ServerApplication.NewComponent(moniker, null, null), id);
		}

		public void Add(IComponent component, string id)
		{
			if (items.Contains(id)) items.Remove(id);
			items.Add(id, component);
		}

		public void Remove(IComponent component, string id)
		{
			if (items.Contains(id) && ReferenceEquals(items[id], component)) items.Remove(id);
		}

		public IComponent GetByID(string id)
		{
			return id != null && items.Contains(id) ? (IComponent)items[id] : null;
		}

		public void Clear() { items.Clear(); }

		public int Count { get { return items.Count; } }

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>
	/// The signed-in user. Rights and accesses come from the web.config setting "Welririx.Rights"
	/// (comma separated ids or ranges such as 3138-3158). Licences are never granted.
	/// </summary>
	public class User
	{
		readonly HashSet<int> rights = new HashSet<int>();
		readonly Provider provider = new Provider();

		public User(string rightsSetting)
		{
			foreach (string part in (rightsSetting ?? "").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] range = part.Split('-');
				int from = int.Parse(range[0]), to = int.Parse(range[range.Length - 1]);
				for (int i = from; i <= to; i++) rights.Add(i);
			}
		}

		public bool HasRight(int right) { return rights.Contains(right); }
		public bool HasAccess(int access) { return rights.Contains(access); }

		/// <summary>Licence check of the framework: this stand-in holds no licence, so it always refuses.</summary>
		public bool HasLicense(string product) { return false; }

		public Provider GetProvider() { return provider; }
	}

	/// <summary>The user's database connection, through which transactions run.</summary>
	public class Provider
	{
		internal readonly DataTransaction Transaction = new DataTransaction();

		public Result BeginTransaction() { return DataStore.Begin(this); }
		public Result Commit() { return DataStore.Commit(this); }
		public Result Rollback() { return DataStore.Rollback(this); }
	}
}
