// Stand-in for the Welririx framework: the host that opens applets, keeps them in the user's
// session, builds their views and runs their rules when a page is posted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Database;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	/// <summary>What one user has open: the signed-in user, the applets and the start page's notes.</summary>
	public class AppletSession
	{
		internal User User;
		internal readonly Dictionary<string, VisualApplet> Applets = new Dictionary<string, VisualApplet>();
		internal readonly List<string> Messages = new List<string>();
		internal int Counter;
	}

	/// <summary>Resolves a Bind path ("PO.PropertyID") against the components an applet keeps.</summary>
	internal static class BindPath
	{
		public static IComponent Root(VisualApplet a, string bind, out string rest)
		{
			rest = "";
			if (a == null || string.IsNullOrEmpty(bind)) return null;
			int dot = bind.IndexOf('.');
			IComponent c = a.CompList.GetByID(dot < 0 ? bind : bind.Substring(0, dot));
			rest = dot < 0 ? "" : bind.Substring(dot + 1);
			return c;
		}

		public static bool IsBound(VisualApplet a, string bind)
		{
			string rest;
			return Root(a, bind, out rest) != null;
		}

		public static object Read(VisualApplet a, string bind)
		{
			string rest;
			IComponent c = Root(a, bind, out rest);
			return c == null ? null : rest.Length == 0 ? c : PropertyPath.Get(c, rest);
		}

		public static Result Write(VisualApplet a, string bind, object value)
		{
			string rest;
			IComponent c = Root(a, bind, out rest);
			return c == null || rest.Length == 0 ? Result.NoDataFound : c.SetProperty(rest, value);
		}
	}

	public static class AppletHost
	{
		[ThreadStatic] static AppletSession local;
		const string SessionKey = "Welririx.Applets";
		public const string StartUrl = "~/start.axd";

		internal static AppletSession Session
		{
			get
			{
				HttpContext ctx = HttpContext.Current;
				if (ctx == null || ctx.Session == null) return local ?? (local = new AppletSession());
				var s = ctx.Session[SessionKey] as AppletSession;
				if (s == null) ctx.Session[SessionKey] = s = new AppletSession();
				return s;
			}
		}

		public static User CurrentUser
		{
			get
			{
				AppletSession s = Session;
				return s.User ?? (s.User = new User(ServerApplication.Setting("Welririx.Rights", "")));
			}
		}

		internal static VisualApplet Find(string id)
		{
			VisualApplet a;
			return id != null && Session.Applets.TryGetValue(id, out a) ? a : null;
		}

		internal static IEnumerable<Control> Descendants(Control root)
		{
			foreach (Control c in root.Controls)
			{
				yield return c;
				foreach (Control d in Descendants(c)) yield return d;
			}
		}

		/// <summary>The applet a control belongs to: the one of its user control container, else the page's.</summary>
		internal static VisualApplet OwnerOf(Control c)
		{
			for (Control p = c.Parent; p != null; p = p.Parent)
			{
				var ucc = p as UserControlContainer;
				if (ucc != null && ucc.Applet != null) return ucc.Applet;
			}
			var page = c.Page as Controls.Page;
			return page == null ? null : page.Applet;
		}

		static VisualApplet Create(string moniker, VisualApplet parent, EventDelegate onClose)
		{
			Type t = ServerApplication.FindType(moniker);
			if (t == null) throw new InvalidOperationException("There is no applet " + moniker + ".");
			var a = (VisualApplet)Activator.CreateInstance(t);
			AppletSession s = Session;
			a.instanceId = "a" + (++s.Counter);
			a.moniker = moniker;
			a.parentApplet = parent;
			a.onClose = onClose;
			s.Applets[a.instanceId] = a;
			if (parent != null) parent.children.Add(a);
			return a;
		}

		/// <summary>The public InitView / InitViewEx overload whose parameters fit the arguments best.</summary>
		static MethodInfo Choose(Type t, string method, object[] args)
		{
			string[] names = method != null ? new[] { method } : new[] { "InitView", "InitViewEx" };
			MethodInfo best = null;
			int bestScore = -1;
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (!names.Contains(m.Name) || m.ReturnType != typeof(Result) || ps.Length != args.Length) continue;
				int score = 0;
				bool fits = true;
				for (int i = 0; i < ps.Length && fits; i++)
				{
					Type pt = ps[i].ParameterType;
					if (args[i] == null) fits = !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null;
					else if (pt == args[i].GetType()) score++;
					else fits = pt.IsInstanceOfType(args[i]);
				}
				if (fits && score > bestScore)
				{
					best = m;
					bestScore = score;
				}
			}
			return best ?? t.GetMethod("InitView", Type.EmptyTypes);
		}

		/// <summary>SetDefaultValues, then the InitView overload that fits the arguments.</summary>
		static Result Init(VisualApplet a, string method, object[] args)
		{
			DataStore.Current = CurrentUser.GetProvider();
			Result r;
			try
			{
				r = a.HostSetDefaultValues();
				MethodInfo m = Choose(a.GetType(), method, args);
				r = (Result)m.Invoke(a, m.GetParameters().Length == 0 ? null : args);
			}
			catch (Exception e)
			{
				r = new Result(100, ResultSeverity.Error, e is TargetInvocationException ? e.InnerException : e);
			}
			if (r != null && r.HasFailed) a.messages.Add("Error: " + r.Message);
			return r ?? Result.Success;
		}

		/// <summary>Opens an applet from the start page. Its messages stay on the start page when it shows no view.</summary>
		public static VisualApplet Open(string moniker, string method, object[] args)
		{
			VisualApplet a = Create(moniker, null, null);
			Init(a, method, args);
			if (a.viewUrl == null) Discard(a, Session.Messages);
			return a;
		}

		internal static Result OpenChild(VisualApplet parent, string moniker, EventDelegate onClose, object[] args, string method = null)
		{
			VisualApplet c;
			try { c = Create(moniker, parent, onClose); }
			catch (Exception e) { return parent.OpenMessageBox(e.Message); }
			Result r = Init(c, method, args);
			if (c.viewUrl == null) Discard(c, parent.messages);
			else parent.openedChild = c;
			return r;
		}

		/// <summary>An applet that chose no view is dropped; its messages go to whoever opened it.</summary>
		static void Discard(VisualApplet a, List<string> to)
		{
			to.AddRange(a.messages);
			a.closed = true;
			Session.Applets.Remove(a.instanceId);
			if (a.parentApplet != null) a.parentApplet.children.Remove(a);
		}

		static string Describe(object o)
		{
			var gs = o as GridState;
			if (gs != null) return "row " + gs.SelectedKey;
			var list = o as object[];
			if (list != null) return string.Join(", ", list.Select(Describe));
			return o == null ? "null" : o.ToString();
		}

		/// <summary>Closes an applet; its opener's callback gets the values on the opener's next request.</summary>
		internal static Result Close(VisualApplet a, object[] values)
		{
			if (a.closed) return Result.Success;
			a.closed = true;
			a.HostCleanUp();
			AppletSession s = Session;
			foreach (VisualApplet c in a.children) s.Applets.Remove(c.instanceId);
			s.Applets.Remove(a.instanceId);
			VisualApplet p = a.parentApplet;
			if (p == null)
			{
				s.Messages.AddRange(a.messages);
				s.Messages.Add(a.HostTitle + " closed" + (values.Length > 0 ? " with: " + Describe(values) : "."));
				return Result.Success;
			}
			p.children.Remove(a);
			p.messages.AddRange(a.messages);
			if (a.onClose != null) p.callbacks.Add(new KeyValuePair<EventDelegate, object[]>(a.onClose, values));
			return Result.Success;
		}

		/// <summary>Runs a public rule method of the applet with the posted argument.</summary>
		internal static Result RunRule(VisualApplet a, string rule, string source, string arg)
		{
			MethodInfo m = a.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(x => x.Name == rule && x.DeclaringType != typeof(object) && x.DeclaringType != typeof(VisualApplet))
				.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			if (m == null) return Result.Fail("There is no rule " + rule + ".");
			ParameterInfo[] ps = m.GetParameters();
			object[] call = new object[ps.Length];
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (pt == typeof(object[])) call[0] = string.IsNullOrEmpty(arg) ? new object[0] : new object[] { arg };
				else if (pt == typeof(ComponentList))
				{
					var drawer = a.FindControl(source) as MapDrawer;
					call[0] = drawer == null ? new ComponentList() : drawer.Selection();
				}
				else call[0] = Converter.ChangeType(arg, pt);
			}
			try
			{
				return m.Invoke(a, call) as Result ?? Result.Success;
			}
			catch (TargetInvocationException e)
			{
				return new Result(100, ResultSeverity.Error, e.InnerException);
			}
		}

		static Result Dispatch(VisualApplet a, string action)
		{
			if (string.IsNullOrEmpty(action)) return null;
			string[] p = action.Split(new[] { '|' }, 3);
			string rule = p[0], source = p.Length > 1 && p[1].Length > 0 ? p[1] : null, arg = p.Length > 2 ? p[2] : null;
			a.VContext.SourceID = source;
			switch (rule)
			{
				case "__answer":
					Question q = a.question;
					a.question = null;
					return q == null ? null : q.Callback(arg);
				case "__continue": return a.HostCheckContinue();
				case "__back": return a.CloseView();
				case "__search":
					return a is SearchApplet ? ((SearchApplet)a).RunSearch() : a is BrowserSearchApplet ? ((BrowserSearchApplet)a).RunSearch() : null;
				case "__choose": return a is SearchApplet ? ((SearchApplet)a).Choose(source) : null;
				case "__open": return a is BrowserSearchApplet ? ((BrowserSearchApplet)a).OpenRow(arg) : null;
			}
			// As a page validates its events, a rule runs only as the page last rendered offered it, for a shown control of this applet's view.
			Control raiser = a.FindControl(source);
			if (!a.offered.Contains(action) || raiser == null || !raiser.Visible || OwnerOf(raiser) != a) return null;
			object value = a.GetControlValue(source);
			var gs = value as GridState;
			if (gs != null && gs.Idle) return null;
			var tree = value as TreeSelectionState;
			if (tree != null) tree.ActionNodeId = arg;
			if (gs == null || gs.UpdatedRows.Count < 2) return RunRule(a, rule, source, arg);
			// A Save of several changed rows raises the rule once for each, each call seeing only its row.
			foreach (GridState.GridRow row in gs.UpdatedRows.Cast<GridState.GridRow>().ToList())
			{
				gs.UpdatedRows.Only(row);
				Note(a, RunRule(a, rule, source, arg));
			}
			return null;
		}

		static void Apply(VisualApplet a)
		{
			foreach (Command c in a.commands.ToList()) c.Apply(a);
			a.commands.Clear();
		}

		static void Note(VisualApplet a, Result r)
		{
			if (r != null && r.HasFailed) a.messages.Add(r.Message);
		}

		/// <summary>
		/// One request on an applet's view: build the view, run InitialLoad, take the posted control
		/// values into VContext and the bound properties, run waiting callbacks and the posted rule,
		/// then either show the view again or go to the applet's child or opener.
		/// </summary>
		public static void Run(Controls.Page page)
		{
			HttpRequest req = page.Request;
			VisualApplet a = Find(req["applet"]);
			if (a == null || a.closed)
			{
				page.GoTo(StartUrl);
				return;
			}
			Provider provider = CurrentUser.GetProvider();
			DataStore.Current = provider;
			a.page = page;
			page.Applet = a;
			a.VContext = new VisualContext(null, page, null, a.instanceId, a.moniker, null);
			string shown = a.viewUrl;
			bool post = req.HttpMethod == "POST";
			try
			{
				page.ShowView(a);
				var embedded = new List<VisualApplet>();
				foreach (UserControlContainer ucc in Descendants(page).OfType<UserControlContainer>().ToList())
					if (!string.IsNullOrEmpty(ucc.Moniker)) embedded.Add(ucc.Host(a));
				foreach (var t in a.tabContent)
				{
					var tab = a.FindControl(t.Key) as TabPage;
					if (tab != null) tab.LoadContent(t.Value);
				}
				Note(a, a.HostRetrieveState());
				Note(a, a.HostInitialLoad());
				foreach (VisualApplet c in embedded)
				{
					c.page = page;
					c.VContext = new VisualContext(null, page, null, c.instanceId, c.moniker, null);
					Note(c, c.HostInitialLoad());
				}
				foreach (Control c in Descendants(page).ToList())
				{
					var vc = c as IValueControl;
					VisualApplet owner = vc == null || c.ID == null ? null : OwnerOf(c);
					if (owner != null) owner.VContext.ControlValues[c.ID] = vc.Collect(owner, post ? req.Form : null);
				}
				while (a.callbacks.Count > 0)
				{
					var cb = a.callbacks[0];
					a.callbacks.RemoveAt(0);
					Note(a, cb.Key(cb.Value));
				}
				if (post) Note(a, Dispatch(a, req.Form["__do"]));
				Apply(a);
			}
			catch (Exception e)
			{
				a.messages.Add("Error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
			}
			finally
			{
				a.HostSaveState(false);
				if (provider.Transaction.Depth > 0) DataStore.Rollback(provider);
			}
			VisualApplet child = a.openedChild;
			a.openedChild = null;
			if (a.closed) page.GoTo(a.parentApplet != null && !a.parentApplet.closed ? UrlOf(a.parentApplet) : StartUrl);
			else if (child != null && !child.closed) page.GoTo(UrlOf(child));
			else if (a.viewUrl != shown) page.GoTo(UrlOf(a));
		}

		/// <summary>The applet a user control container shows, opened once as a child of the page's applet.</summary>
		internal static VisualApplet Embed(VisualApplet parent, string moniker)
		{
			VisualApplet c = parent.children.FirstOrDefault(x => x.embedded && x.moniker == moniker && !x.closed);
			if (c != null) return c;
			c = Create(moniker, parent, null);
			c.embedded = true;
			Init(c, null, new object[0]);
			return c;
		}

		/// <summary>A view into a container: "class:Type" names a control class of a stand-in, anything else a user control.</summary>
		internal static Result LoadView(Control container, string url)
		{
			container.Controls.Clear();
			if (string.IsNullOrEmpty(url)) return Result.Success;
			if (url.StartsWith("class:"))
				container.Controls.Add((Control)Activator.CreateInstance(ServerApplication.FindType(url.Substring(6))));
			else if (container.Page == null) return Result.Fail("No page to load " + url + " into.");
			else container.Controls.Add(container.Page.LoadControl(url));
			return Result.Success;
		}

		public static string Absolute(string url)
		{
			int q = url.IndexOf('?');
			return VirtualPathUtility.ToAbsolute(q < 0 ? url : url.Substring(0, q)) + (q < 0 ? "" : url.Substring(q));
		}

		/// <summary>Where an applet's view is served: an .aspx view directly, anything else inside the host page.</summary>
		public static string UrlOf(VisualApplet a)
		{
			string url = a.viewUrl != null && a.viewUrl.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase) ? a.viewUrl : "~/host.axd";
			return url + "?applet=" + a.instanceId;
		}
	}
}
