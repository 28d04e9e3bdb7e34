// Stand-in for the Welririx framework (Welririx.UI.Web): the applet bases the module's screens
// derive from. The host (AppletHost) creates applets, keeps them in the user's session and runs
// their rules when the user acts on their page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);

	/// <summary>Names an open applet: its instance id and class.</summary>
	public class VisualDelegate
	{
		public string AppletID { get; internal set; }
		public string Moniker { get; internal set; }
	}

	/// <summary>What the current request hands an applet: the control that raised the rule and the control values.</summary>
	public class VisualContext
	{
		public VisualContext(object request, Controls.Page page, object response, object appletId, string moniker, object data)
		{
			Page = page;
			AppletID = Convert.ToString(appletId);
			Moniker = moniker;
			Data = data;
			ControlValues = new Hashtable();
		}

		public Controls.Page Page { get; private set; }
		public string AppletID { get; private set; }
		public string Moniker { get; private set; }
		public object Data { get; set; }
		public string SourceID { get; set; }
		public Hashtable ControlValues { get; internal set; }
	}
}

namespace Welririx.UI.Web
{
	public class AppletContext
	{
		public string InstanceId { get; internal set; }
	}

	public class BusObjPageItem
	{
		public BusObjPageItem(string pageUrl, string moniker, string compListId)
		{
			PageUrl = pageUrl;
			Moniker = moniker;
			CompListId = compListId;
		}

		public string PageUrl { get; private set; }
		public string Moniker { get; private set; }
		public string CompListId { get; private set; }
	}

	public class BusObjPageCollection : List<BusObjPageItem> { }

	/// <summary>A question box waiting for its Yes or No.</summary>
	internal class Question
	{
		public string Text;
		public EventDelegate Callback;
	}

	public class VisualApplet
	{
		internal string instanceId, moniker, viewUrl, title;
		internal bool modal, closed, embedded;
		internal VisualApplet parentApplet, openedChild;
		internal EventDelegate onClose;
		internal readonly List<VisualApplet> children = new List<VisualApplet>();
		internal readonly List<string> messages = new List<string>();
		internal readonly List<KeyValuePair<EventDelegate, object[]>> callbacks = new List<KeyValuePair<EventDelegate, object[]>>();
		internal readonly List<Command> commands = new List<Command>();
		/// <summary>The actions the page last rendered for this applet offered.</summary>
		internal readonly HashSet<string> offered = new HashSet<string>();
		internal readonly Dictionary<string, string> tabContent = new Dictionary<string, string>();
		internal readonly Dictionary<string, string> selectedTab = new Dictionary<string, string>();
		internal readonly Dictionary<string, Dictionary<string, List<TreeNodeWeb>>> trees = new Dictionary<string, Dictionary<string, List<TreeNodeWeb>>>();
		internal Question question;
		internal Controls.Page page;
		readonly Dictionary<string, object> state = new Dictionary<string, object>();
		readonly ComponentList compList = new ComponentList();
		VisualContext vcontext;

		public VisualApplet() { }

		protected virtual string PageUrl { get { return ""; } }
		protected virtual string DefaultTitle { get; set; }

		/// <summary>The folder of the applet's pages: "~/" and its namespace as a path, e.g. ~/Welririx/Property.</summary>
		public string PagePath { get { return "~/" + GetType().Namespace.Replace('.', '/'); } }

		public ComponentList CompList { get { return compList; } }
		public AppletContext Context { get { return new AppletContext { InstanceId = instanceId }; } }
		public User CurrentUser { get { return AppletHost.CurrentUser; } }

		public VisualContext VContext
		{
			get { return vcontext ?? (vcontext = new VisualContext(null, Page, null, instanceId, moniker, null)); }
			internal set { vcontext = value; }
		}

		/// <summary>The page of the current request, or a detached one whose commands wait for the next.</summary>
		public Controls.Page Page
		{
			get { return page ?? (page = new Controls.Page { Applet = this }); }
		}

		// The framework's hooks, which the host calls.
		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual Result InitialLoad() { return Result.Success; }
		protected virtual Result InitialLoad(string ID) { return InitialLoad(); }
		protected virtual Result CheckContinue() { return Result.Success; }
		protected virtual Result RetrieveStateSettings() { return Result.Success; }
		protected virtual void SaveStateSettings(bool final) { }
		protected virtual void CleanUpStateSettings() { }

		internal Result HostSetDefaultValues() { return SetDefaultValues(); }
		internal Result HostInitialLoad() { return InitialLoad(null); }
		internal Result HostCheckContinue() { return CheckContinue(); }
		internal Result HostRetrieveState() { return RetrieveStateSettings(); }
		internal void HostSaveState(bool final) { SaveStateSettings(final); }
		internal void HostCleanUp() { CleanUpStateSettings(); }
		internal string HostTitle { get { return title ?? DefaultTitle ?? GetType().Name; } }

		public virtual Result InitView()
		{
			return PageUrl.Length > 0 ? SetViewPage(PageUrl) : Result.Success;
		}

		public virtual Result GetSearchParams(DBOperativeCollection oSelect, DBOperativeCollection oWhere, DBOperativeCollection orderBy, bool bKeysOnly)
		{
			return Result.Success;
		}

		public object GetStateValue(string key)
		{
			object v;
			return state.TryGetValue(key, out v) ? v : null;
		}

		public void SaveStateValue(string key, object value) { state[key] = value; }
		public void ClearStateValue(string key) { state.Remove(key); }

		public bool HasRight(int rightId) { return CurrentUser.HasRight(rightId); }

		public Result OpenMessageBox(string text)
		{
			messages.Add(text);
			return Result.Success;
		}

		public Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, CmdShowMessageBox.MessageBoxButton buttons)
		{
			question = new Question { Text = text, Callback = callback };
			return Result.Success;
		}

		public Result OpenErrorBox(Exception e)
		{
			messages.Add("Error: " + e.Message);
			return Result.Success;
		}

		public Result OpenErrorBox(Result r)
		{
			messages.Add("Error: " + r.Message);
			return Result.Success;
		}

		public Result SetViewPage(string url)
		{
			viewUrl = url;
			return Result.Success;
		}

		public Result OpenWindow(string url, int width, int height) { return SetViewPage(url); }

		public Result OpenModalWindow(string url, int width, int height, string title)
		{
			modal = true;
			this.title = title;
			return SetViewPage(url);
		}

		/// <summary>Loads a page or user control into a tab of a tab pane and shows that tab.</summary>
		public Result FillTab(string sourceId, string tabName, string url)
		{
			tabContent[tabName] = url;
			var pane = FindControl(sourceId) as TabPane;
			if (pane != null) selectedTab[pane.ID] = tabName;
			var tab = FindControl(tabName) as TabPage;
			return tab == null ? Result.Success : tab.LoadContent(url);
		}

		public Result CallChildApplet(string moniker, EventDelegate onClose, params object[] args)
		{
			return AppletHost.OpenChild(this, moniker, onClose, args ?? new object[0]);
		}

		public Result CallChildApplet(VisualDelegate child, string ruleName)
		{
			VisualApplet a = children.FirstOrDefault(c => c.instanceId == child.AppletID);
			return a == null ? Result.NoDataFound : AppletHost.RunRule(a, ruleName, null, null);
		}

		public VisualDelegate FindChild(string moniker)
		{
			VisualApplet a = children.FirstOrDefault(c => c.moniker == moniker && !c.closed);
			return a == null ? null : new VisualDelegate { AppletID = a.instanceId, Moniker = a.moniker };
		}

		public static Result GetAppletInstance(out VisualApplet applet, VisualContext ctx)
		{
			applet = AppletHost.Find(ctx.AppletID);
			return applet == null ? Result.NoDataFound : Result.Success;
		}

		public Result CloseModalView() { return AppletHost.Close(this, new object[0]); }
		public Result CloseModalView(bool ok) { return AppletHost.Close(this, new object[] { ok }); }

		public Result CloseModalView(bool ok, params object[] values)
		{
			return AppletHost.Close(this, values != null && values.Length > 0 ? values : new object[] { ok });
		}

		public Result CloseView() { return AppletHost.Close(this, new object[0]); }

		public Control FindControl(string id)
		{
			return page == null || id == null ? null : AppletHost.Descendants(page).FirstOrDefault(c => c.ID == id);
		}

		public object GetControlValue(string id)
		{
			return id == null ? null : VContext.ControlValues[id];
		}

		public object GetControlValueContaining(string idPart)
		{
			foreach (DictionaryEntry e in VContext.ControlValues)
				if (((string)e.Key).Contains(idPart)) return e.Value;
			return null;
		}

		public T GetControlValueContaining<T>(string idPart)
		{
			object v = GetControlValueContaining(idPart);
			return v is T ? (T)v : default(T);
		}

		public Result SetControlValueContaining(string idPart, object value)
		{
			foreach (Control c in page == null ? Enumerable.Empty<Control>() : AppletHost.Descendants(page))
			{
				var vc = c as IValueControl;
				if (vc != null && c.ID != null && c.ID.Contains(idPart))
				{
					vc.ShownValue = value;
					VContext.ControlValues[c.ID] = value;
					return Result.Success;
				}
			}
			return Result.NoDataFound;
		}

		public string GetDecoratedName(string id)
		{
			Control c = FindControl(id);
			return c == null ? id : c.ID;
		}

		ResourceManager Strings
		{
			get { return new ResourceManager(GetType().Namespace + ".Strings", GetType().Assembly); }
		}

		string Lookup(string key)
		{
			try { return Strings.GetString(key); }
			catch (MissingManifestResourceException) { return null; }
		}

		/// <summary>The module's string for the key, with {0}... filled from the arguments; the key itself when missing.</summary>
		public string LoadLocalString(string key, params object[] args)
		{
			string s = Lookup(key);
			if (s == null) return key;
			return args == null || args.Length == 0 ? s : string.Format(s, args);
		}

		public Result LoadLocalString(ref string text, string key)
		{
			string s = Lookup(key);
			if (s == null) return Result.NoDataFound;
			text = s;
			return Result.Success;
		}

		public object NewComponent(string moniker) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }
		public object NewComponent(string moniker, User user) { return ServerApplication.NewComponent(moniker, null, user); }

		/// <summary>Creates the component class of a business interface: IAsset gives Welririx.AssetManagement.Asset.</summary>
		public T NewComponent<T>()
		{
			return (T)NewComponent(typeof(T).Namespace + "." + typeof(T).Name.Substring(1));
		}

		/// <summary>Takes the grid's rows marked for deletion out of the collection the grid shows.</summary>
		public Result DeleteGridRows(GridState gs)
		{
			return gs.Grid == null ? Result.NoDataFound : gs.Grid.RemoveRows(this, gs.DeletedKeys);
		}
	}

	public class ChildVisualApplet : VisualApplet { }

	public class InfoViewerApplet : VisualApplet
	{
		public virtual Result InitView(object key) { return Result.Success; }

		/// <summary>Makes sure the viewed component is registered under its id.</summary>
		public Result InitInfoViewer(object key, string compListId)
		{
			return CompList.GetByID(compListId) == null ? Result.NoDataFound : Result.Success;
		}

		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection coll)
		{
			coll = new BusObjPageCollection();
			return Result.Success;
		}
	}

	public class BrowserDetailApplet : VisualApplet
	{
		public virtual Result InitViewEx(object key, string strUccControl) { return SetViewPage(PageUrl); }
	}

	/// <summary>
	/// A search screen: its panel, a search button that runs DoSearch, and the rows found; opening a
	/// row shows it in the paired detail applet (XSearchApplet pairs with XDetailApplet).
	/// </summary>
	public class BrowserSearchApplet : VisualApplet
	{
		internal DataSetPager results;

		public virtual Result DoSearch(out DataSetPager data)
		{
			data = null;
			return Result.Success;
		}

		public Result GetSearchResults(out DataSetPager data, DBOperativeCollection select, DBOperativeCollection where)
		{
			string entity = where.Entity ?? select.Entity;
			var columns = select.Cast<DBOperative>().OfType<IDOperativeByCommonID>().Select(t => t.Path).ToList();
			data = new DataSetPager(entity == null ? new List<IComponent>() : DBOperativeCollection.Search(entity, where), columns);
			return Result.Success;
		}

		internal Result RunSearch()
		{
			DataSetPager data;
			Result r = DoSearch(out data);
			results = data;
			return r;
		}

		internal Result OpenRow(string key)
		{
			string detail = GetType().FullName.Replace("SearchApplet", "DetailApplet");
			return AppletHost.OpenChild(this, detail, null, new object[] { int.Parse(key), null }, "InitViewEx");
		}
	}
}

namespace Welririx.Search
{
	using Welririx.UI.Web;

	/// <summary>
	/// A search popup: its search button lists in the grid the rows of the grid's component class that
	/// match the view's edit boxes by their Bind; OK closes with the grid's state.
	/// </summary>
	public class SearchApplet : VisualApplet
	{
		public SearchApplet() { }

		public Result InitView(bool modal, string url)
		{
			this.modal = modal;
			return SetViewPage(url);
		}

		public Result InitView(bool modal, bool showGrid, string url)
		{
			return InitView(modal, url);
		}

		public virtual Result QuitSearch() { return CloseModalView(false); }

		/// <summary>The view's search grid: the first grid that names the component class it lists.</summary>
		internal static Grid SearchGrid(Control view)
		{
			return view == null ? null : AppletHost.Descendants(view).OfType<Grid>().FirstOrDefault(g => !string.IsNullOrEmpty(g.Moniker));
		}

		DBOperativeCollection lastWhere;

		internal Result RunSearch()
		{
			Grid grid = SearchGrid(page);
			if (grid == null) return Result.Fail("This view has no search grid.");
			string entity = grid.Moniker.Substring(grid.Moniker.LastIndexOf('.') + 1);
			var where = lastWhere = new DBOperativeCollection();
			foreach (EditBox box in AppletHost.Descendants(page).OfType<EditBox>())
			{
				string text = box.PostedText;
				if (!string.IsNullOrEmpty(box.Bind) && !string.IsNullOrEmpty(text) && !BindPath.IsBound(this, box.Bind))
					where.Add(new IDOperativeByCommonID(entity, entity + "." + box.Bind, ComparisonOperator.Like, "%" + text.Trim() + "%"));
			}
			return SearchAgain(grid);
		}

		/// <summary>Lists in the view's search grid the rows that match the criteria last searched.</summary>
		internal Result SearchAgain(Grid grid)
		{
			if (lastWhere == null) return Result.Success;
			string entity = grid.Moniker.Substring(grid.Moniker.LastIndexOf('.') + 1);
			CompList.Add(new ResultCollection(grid.Moniker, DBOperativeCollection.Search(entity, lastWhere)), grid.Bind);
			return Result.Success;
		}

		internal Result Choose(string gridId)
		{
			var gs = GetControlValue(gridId) as GridState;
			if (gs == null || gs.SelectedKey == null) return OpenMessageBox("Choose a row first.");
			return CloseModalView(true, gs);
		}
	}

	/// <summary>The rows a search found, shown by the search grid.</summary>
	public class ResultCollection : ComponentCollection
	{
		readonly string itemMoniker;

		public ResultCollection() { }

		public ResultCollection(string itemMoniker, IEnumerable<IComponent> items)
		{
			this.itemMoniker = itemMoniker;
			foreach (var i in items) Add(i);
		}

		protected override string ItemMoniker { get { return itemMoniker; } }
	}
}
