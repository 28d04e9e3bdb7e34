// Stand-in for the Welririx framework (Welririx.UI.Web.Controls): pages and server controls that
// render plain HTML. A control with a Bind shows and takes the value of a component property of
// its applet; buttons post the rule they name as "__do=Rule|SourceID|Argument".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A control whose value goes into VContext.ControlValues under its ID.</summary>
	public interface IValueControl
	{
		/// <summary>A value an applet set with SetControlValueContaining, shown instead of the bound one.</summary>
		object ShownValue { get; set; }
		/// <summary>The control's value for this request; posted values also go into the bound property.</summary>
		object Collect(VisualApplet owner, NameValueCollection form);
	}

	internal static class Html
	{
		public static string E(object s) { return HttpUtility.HtmlEncode(Convert.ToString(s)); }

		/// <summary>A button that posts "Rule|SourceID|Argument"; the page's applet notes it as offered.</summary>
		public static string Button(string text, string rule, string source, string arg)
		{
			string action = rule + "|" + source + "|" + arg;
			var page = HttpContext.Current == null ? null : HttpContext.Current.Handler as Page;
			if (page != null && page.Applet != null) page.Applet.offered.Add(action);
			return "<button type=\"submit\" name=\"__do\" value=\"" + E(action) + "\">" + E(text) + "</button>";
		}
	}

	public class Page : System.Web.UI.Page
	{
		bool redirected;

		public VisualApplet Applet { get; internal set; }

		public void AddCommand(Command cmd)
		{
			if (Applet != null) Applet.commands.Add(cmd);
		}

		protected override void OnInit(EventArgs e)
		{
			EnableViewState = false;
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			AppletHost.Run(this);
		}

		internal virtual HtmlForm ViewForm { get { return Form; } }

		/// <summary>Puts the applet's view on the page; an .aspx view is already there.</summary>
		internal virtual void ShowView(VisualApplet a)
		{
			if (ViewForm != null) ViewForm.Controls.AddAt(0, new MessageArea());
		}

		internal void GoTo(string url)
		{
			redirected = true;
			Response.Redirect(AppletHost.Absolute(url), false);
			Context.ApplicationInstance.CompleteRequest();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (redirected) return;
			if (Applet != null) Applet.offered.Clear();
			base.Render(writer);
		}
	}

	public class InfoViewerPage : Page { }

	/// <summary>The host's page for views that are user controls: the control goes into its form.</summary>
	public class HostPage : Page, System.Web.SessionState.IRequiresSessionState
	{
		HtmlForm form;
		PlaceHolder holder;

		protected override void OnInit(EventArgs e)
		{
			Controls.Add(new LiteralControl("<!DOCTYPE html><html><head><title>Welririx</title></head><body>"));
			form = new HtmlForm { ID = "form1" };
			Controls.Add(form);
			holder = new PlaceHolder { ID = "view" };
			form.Controls.Add(holder);
			Controls.Add(new LiteralControl("</body></html>"));
			base.OnInit(e);
		}

		internal override HtmlForm ViewForm { get { return form; } }

		internal override void ShowView(VisualApplet a)
		{
			AppletHost.LoadView(holder, a.viewUrl);
			if (a is BrowserSearchApplet) holder.Controls.Add(new SearchGridLayout { ID = "searchBar" });
			base.ShowView(a);
		}
	}

	/// <summary>Top of every view: the applet's title, its messages, a waiting question and the way back.</summary>
	internal class MessageArea : Control
	{
		protected override void Render(HtmlTextWriter w)
		{
			VisualApplet a = ((Page)Page).Applet;
			if (a == null) return;
			w.Write("<style>table{border-collapse:collapse}td,th{border:1px solid #999;padding:2px 4px}.msg{color:#a00}</style>");
			w.Write("<input type=\"hidden\" name=\"applet\" value=\"" + Html.E(a.instanceId) + "\"/>");
			w.Write("<h3>" + Html.E(a.HostTitle) + "</h3>");
			foreach (VisualApplet shown in a.children.Where(c => c.embedded).Concat(new[] { a }))
			{
				foreach (string m in shown.messages) w.Write("<p class=\"msg\">" + Html.E(m) + "</p>");
				shown.messages.Clear();
			}
			if (a.question != null)
				w.Write("<p class=\"question\">" + Html.E(a.question.Text) + " " + Html.Button("Yes", "__answer", "", "Yes") + Html.Button("No", "__answer", "", "No") + "</p>");
			w.Write("<p>" + Html.Button("Close", "__back", "", "") + " <a href=\"" + Html.E(AppletHost.Absolute(AppletHost.StartUrl)) + "\">Start page</a></p>");
		}
	}

	public class EditBox : WebControl, IValueControl
	{
		public enum TextFormats { Text, Integer, Date }

		public EditBox() { Enabled = true; }

		public string LabelText { get; set; }
		public string Bind { get; set; }
		public bool DisabledCanEdit { get; set; }
		public TextFormats Format { get; set; }
		public string Text { get; set; }
		public object ShownValue { get; set; }
		internal string PostedText { get; private set; }

		bool Editable { get { return Enabled || DisabledCanEdit; } }

		public object Collect(VisualApplet owner, NameValueCollection form)
		{
			PostedText = form == null ? null : form[ID];
			if (PostedText != null && Editable && BindPath.IsBound(owner, Bind))
			{
				Result r = BindPath.Write(owner, Bind, PostedText);
				if (r.HasFailed) owner.messages.Add((LabelText ?? ID) + ": " + r.Message);
			}
			return PostedText ?? Shown(owner);
		}

		string Shown(VisualApplet owner)
		{
			if (ShownValue != null) return PropertyPath.Format(ShownValue);
			if (BindPath.IsBound(owner, Bind)) return PropertyPath.Format(BindPath.Read(owner, Bind));
			return PostedText ?? Text ?? "";
		}

		protected override void Render(HtmlTextWriter w)
		{
			VisualApplet owner = AppletHost.OwnerOf(this);
			w.Write("<div><label for=\"" + ID + "\">" + Html.E(LabelText ?? ID) + "</label> <input type=\"text\" id=\"" + ID + "\" name=\"" + ID +
				"\" value=\"" + Html.E(Shown(owner)) + "\"" + (Editable ? "" : " disabled=\"disabled\"") + "/></div>");
		}
	}

	public class CheckBox : WebControl, IValueControl
	{
		public CheckBox() { Enabled = true; }

		public string LabelText { get; set; }
		public string Bind { get; set; }
		public bool Checked { get; set; }
		public object ShownValue { get; set; }
		bool? posted;

		public object Collect(VisualApplet owner, NameValueCollection form)
		{
			posted = form == null || form[ID + "$cb"] == null ? (bool?)null : form[ID] == "on";
			if (posted.HasValue && Enabled && BindPath.IsBound(owner, Bind)) BindPath.Write(owner, Bind, posted.Value);
			return posted ?? Shown(owner);
		}

		bool Shown(VisualApplet owner)
		{
			if (ShownValue != null) return Converter.ChangeType(ShownValue, typeof(bool)).Equals(true);
			if (BindPath.IsBound(owner, Bind)) return Equals(BindPath.Read(owner, Bind), true);
			return posted ?? Checked;
		}

		protected override void Render(HtmlTextWriter w)
		{
			VisualApplet owner = AppletHost.OwnerOf(this);
			w.Write("<div><input type=\"hidden\" name=\"" + ID + "$cb\" value=\"1\"/><input type=\"checkbox\" id=\"" + ID + "\" name=\"" + ID + "\"" +
				(Shown(owner) ? " checked=\"checked\"" : "") + (Enabled ? "" : " disabled=\"disabled\"") + "/> <label for=\"" + ID + "\">" + Html.E(LabelText ?? ID) + "</label></div>");
		}
	}

	public class Label : WebControl
	{
		public string Text { get; set; }
		protected override void Render(HtmlTextWriter w) { w.Write("<span>" + Html.E(Text) + "</span>"); }
	}

	public class MenuCommand
	{
		public MenuCommand(string text, string ruleName)
		{
			Text = text;
			RuleName = ruleName;
		}

		public string Text { get; private set; }
		public string RuleName { get; private set; }
	}

	public class MenuCommandCollection : List<MenuCommand> { }

	/// <summary>Posts its rule (RuleId), with SourceID (or its own ID) as the source; its menu entries post theirs.</summary>
	public class Button : WebControl
	{
		readonly MenuCommandCollection menu = new MenuCommandCollection();

		public string Text { get; set; }
		public string RuleId { get; set; }
		public string SourceID { get; set; }
		public MenuCommandCollection ContextMenu { get { return menu; } }

		protected override void Render(HtmlTextWriter w)
		{
			if (!string.IsNullOrEmpty(RuleId)) w.Write(Html.Button(Text ?? RuleId, RuleId, SourceID ?? ID, ""));
			else if (menu.Count == 0) w.Write("<span>" + Html.E(Text) + "</span>");
			foreach (MenuCommand m in menu) w.Write(" " + Html.Button(m.Text, m.RuleName, ID, ""));
		}
	}

	[ParseChildren(false), PersistChildren(true)]
	public class GroupBox : WebControl
	{
		public string Title { get; set; }

		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<fieldset id=\"" + ID + "\"><legend>" + Html.E(Title) + "</legend>");
			RenderChildren(w);
			w.Write("</fieldset>");
		}
	}

	public class NavigationBar : WebControl
	{
		public string Title { get; set; }
		protected override void Render(HtmlTextWriter w) { if (Title != null) w.Write("<div>" + Html.E(Title) + "</div>"); }
	}

	/// <summary>Shows the view of the applet named by Moniker, which runs as a child of the page's applet.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class UserControlContainer : WebControl
	{
		public string Moniker { get; set; }
		internal VisualApplet Applet { get; private set; }

		internal VisualApplet Host(VisualApplet parent)
		{
			Applet = AppletHost.Embed(parent, Moniker);
			AppletHost.LoadView(this, Applet.viewUrl);
			return Applet;
		}

		protected override void Render(HtmlTextWriter w) { RenderChildren(w); }
	}

	public class Icon { }

	/// <summary>Tab headers that post the tab change rule with the tab's ID, and the shown tab's content.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class TabPane : WebControl
	{
		public TabPane() { OnTabChangeRuleId = "SwapTabPaneRule"; }

		public string ReferenceValue { get; set; }
		public string OnTabChangeRuleId { get; set; }
		public IEnumerable<TabPage> Pages { get { return Controls.OfType<TabPage>().ToList(); } }

		protected override void Render(HtmlTextWriter w)
		{
			VisualApplet owner = AppletHost.OwnerOf(this);
			var pages = Pages.Where(p => p.Visible).ToList();
			string shown;
			if (owner == null || !owner.selectedTab.TryGetValue(ID, out shown))
				shown = pages.Where(p => p.Controls.Count > 0).Select(p => p.ID).FirstOrDefault();
			w.Write("<div class=\"tabs\">");
			foreach (TabPage p in pages)
				w.Write(p.ID == shown ? "<b>[" + Html.E(p.Title ?? p.ID) + "]</b> " : Html.Button(p.Title ?? p.ID, OnTabChangeRuleId, ID, p.ID) + " ");
			w.Write("</div>");
			foreach (TabPage p in pages.Where(p => p.ID == shown)) p.RenderControl(w);
		}
	}

	[ParseChildren(false), PersistChildren(true)]
	public class TabPage : WebControl
	{
		public string Title { get; set; }
		public string Method { get; set; }
		public Icon Icon { get; set; }
		public string Moniker { get; set; }
		public string AppletId { get; set; }

		/// <summary>Replaces the tab's content with the page or user control at url.</summary>
		public Result LoadContent(string url) { return AppletHost.LoadView(this, url); }

		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<div class=\"tabpage\" id=\"" + ID + "\">");
			RenderChildren(w);
			w.Write("</div>");
		}
	}

	/// <summary>Lists the records of its Moniker's class to pick from, and posts the picked ones to the link rules.</summary>
	public class MapDrawer : WebControl, IValueControl
	{
		List<int> picked = new List<int>();

		public string Moniker { get; set; }
		public object ShownValue { get; set; }

		public object Collect(VisualApplet owner, NameValueCollection form)
		{
			string v = form == null ? null : form[ID];
			picked = v == null ? new List<int>() : v.Split(',').Select(Converter.CastToInt).ToList();
			return null;
		}

		/// <summary>The picked records, loaded, as the rule receives them.</summary>
		internal ComponentList Selection()
		{
			var list = new ComponentList();
			foreach (int key in picked)
			{
				var c = (Component)ServerApplication.NewComponent(Moniker, null, null);
				c.Key = key;
				if (c.LoadByKey().IsSuccess) list.Add(c, ID + "." + key);
			}
			return list;
		}

		protected override void Render(HtmlTextWriter w)
		{
			w.Write("<fieldset id=\"" + ID + "\"><legend>Map</legend>");
			foreach (IComponent c in DBOperativeCollection.Search(Moniker, null))
				w.Write("<label><input type=\"checkbox\" name=\"" + ID + "\" value=\"" + c.PrimaryKey + "\"/> " + Html.E(c.PrettyName) + "</label><br/>");
			w.Write(Html.Button("Link picked", "OnSelectFromMapDrawer", ID, "") + " " + Html.Button("Unlink picked", "OnRemoveFromMapDrawer", ID, "") + "</fieldset>");
		}
	}

	/// <summary>
	/// The search bar of a search view: Search, and for a popup OK (the grid's chosen row) and Quit;
	/// under a browser search it also lists the rows found, each with a button that opens it.
	/// </summary>
	public class SearchGridLayout : WebControl
	{
		protected override void Render(HtmlTextWriter w)
		{
			VisualApplet a = AppletHost.OwnerOf(this);
			w.Write("<p>" + Html.Button("Search", "__search", "", ""));
			var browser = a as BrowserSearchApplet;
			if (browser == null)
			{
				Grid grid = SearchApplet.SearchGrid(Page);
				w.Write(" " + Html.Button("OK", "__choose", grid == null ? "" : grid.ID, "") + " " + Html.Button("Quit", "QuitSearch", ID, "") + "</p>");
				return;
			}
			w.Write("</p>");
			if (browser.results == null) return;
			w.Write("<table id=\"results\"><tr><th>Key</th><th>Name</th>");
			foreach (string c in browser.results.Columns) w.Write("<th>" + Html.E(c.Substring(c.LastIndexOf('.') + 1)) + "</th>");
			w.Write("<th></th></tr>");
			foreach (IComponent row in browser.results.Rows)
			{
				w.Write("<tr><td>" + row.PrimaryKey + "</td><td>" + Html.E(row.PrettyName) + "</td>");
				foreach (string c in browser.results.Columns)
					w.Write("<td>" + Html.E(PropertyPath.Format(PropertyPath.Get(row, c.Substring(c.IndexOf('.') + 1)))) + "</td>");
				w.Write("<td>" + Html.Button("Open", "__open", "", Convert.ToString(row.PrimaryKey)) + "</td></tr>");
			}
			w.Write("</table>");
			if (browser.results.Rows.Count == 0) w.Write("<p>No property matches.</p>");
		}
	}

	public enum DataType { Text, Bool }

	/// <summary>An instruction an applet leaves for its page through Page.AddCommand.</summary>
	public abstract class Command
	{
		internal abstract void Apply(VisualApplet a);
	}

	public class CmdUpdateRecordSuccess : Command
	{
		internal override void Apply(VisualApplet a) { a.messages.Add("The record was saved."); }
	}

	public class CmdAddTreeNode : Command
	{
		readonly string tree, parent;
		readonly TreeNodeWeb node;

		public CmdAddTreeNode(string treeId, string parentNodeId, TreeNodeWeb node)
		{
			tree = treeId;
			parent = parentNodeId;
			this.node = node;
		}

		internal override void Apply(VisualApplet a) { Tree.Nodes(a, tree, parent).Add(node); }
	}

	public class CmdResetNode : Command
	{
		readonly string tree, node;

		public CmdResetNode(string treeId, string nodeId)
		{
			tree = treeId;
			node = nodeId;
		}

		internal override void Apply(VisualApplet a) { Tree.Nodes(a, tree, node).Clear(); }
	}

	/// <summary>The kinds of message box OpenMessageBox shows.</summary>
	public static class CmdShowMessageBox
	{
		public enum MessageBoxType { MessageBoxTypeonForm }
		public enum MessageBoxButton { OK, YESNO }
	}
}
