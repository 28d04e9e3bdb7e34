// Stand-in for the Welririx framework (Welririx.UI.Web.Controls): the grid, its columns and the
// grid state an applet reads after a post (added, updated, deleted and chosen rows), and the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Database;
using Welririx.Search;

namespace Welririx.UI.Web.Controls
{
	public class GridColumn : Control
	{
		public GridColumn() { }

		public GridColumn(string id, string title, string bind)
		{
			ID = id;
			Title = title;
			Bind = bind;
		}

		public string Title { get; set; }
		public string DisplayName { get; set; }
		public string Moniker { get; set; }
		public string Bind { get; set; }
		public bool HideAlways { get; set; }
		public bool Required { get; set; }
		public string ToolTip { get; set; }
		public bool HasPopup { get; set; }
		public int MaxSize { get; set; }
		public EditBox.TextFormats Format { get; set; }
		public DataType DataType { get; set; }

		protected override void Render(HtmlTextWriter writer) { }

		internal string Text(object raw)
		{
			if (DataType == DataType.Bool) return Equals(raw, true) ? "True" : "False";
			return PropertyPath.Format(raw);
		}

		/// <summary>A cell's value as the applet reads it: int, DateTime or bool by the column's format, else text.</summary>
		internal object Typed(string text)
		{
			if (DataType == DataType.Bool) return text == "True";
			if (text.Trim().Length == 0) return "";
			int i;
			DateTime d;
			if (Format == EditBox.TextFormats.Integer && int.TryParse(text.Trim(), out i)) return i;
			if (Format == EditBox.TextFormats.Date && DateTime.TryParse(text.Trim(), out d)) return d;
			return text;
		}
	}

	public class GridColumnCollection : IEnumerable<GridColumn>
	{
		readonly Grid grid;
		internal GridColumnCollection(Grid grid) { this.grid = grid; }

		public void Add(GridColumn column) { grid.Controls.Add(column); }
		public IEnumerator<GridColumn> GetEnumerator() { return grid.Controls.OfType<GridColumn>().ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>
	/// Lists the items of the collection at Bind, one column per GridColumn (its Bind read on the
	/// item). An editable grid has inputs per cell and a Save for the changed rows, a new row with
	/// its own Add, and a Delete on each row, each offered only with the grid's right for it;
	/// every grid lets a row be chosen.
	/// </summary>
	[ParseChildren(false), PersistChildren(true)]
	public class Grid : WebControl, IValueControl
	{
		public Grid()
		{
			SortAscending = true;
			Columns = new GridColumnCollection(this);
		}

		public string Bind { get; set; }
		public string Title { get; set; }
		public string Moniker { get; set; }
		public bool CanEdit { get; set; }
		public bool CanDelete { get; set; }
		public bool CanAdd { get; set; }
		public bool InlineEdit { get; set; }
		public string OnRowAddRuleId { get; set; }
		public string OnRowChangeRuleId { get; set; }
		public string OnRowDeleteRuleId { get; set; }
		/// <summary>A rule each row's Open button posts, with the row's key as the argument.</summary>
		public string OnRowChooseRuleId { get; set; }
		public string KeyColumn { get; set; }
		public string SortColumn { get; set; }
		public bool SortAscending { get; set; }
		public int AddAccessID { get; set; }
		public int EditAccessID { get; set; }
		public int DeleteAccessID { get; set; }
		public GridColumnCollection Columns { get; private set; }
		public object ShownValue { get; set; }

		bool Editable { get { return CanEdit || InlineEdit; } }

		/// <summary>The user may do what the right guards; a right of 0 guards nothing.</summary>
		static bool Allowed(int right) { return right == 0 || AppletHost.CurrentUser.HasAccess(right); }

		bool AddOffered { get { return CanAdd && !string.IsNullOrEmpty(OnRowAddRuleId) && Allowed(AddAccessID); } }
		bool InputRow { get { return AddOffered && Editable; } }
		bool EditOffered { get { return Editable && Allowed(EditAccessID); } }
		bool ChangeOffered { get { return EditOffered && !string.IsNullOrEmpty(OnRowChangeRuleId); } }
		bool DeleteOffered { get { return CanDelete && !string.IsNullOrEmpty(OnRowDeleteRuleId) && Allowed(DeleteAccessID); } }

		internal class Row
		{
			public object Item;
			public string Key;
			public Dictionary<string, object> Raw = new Dictionary<string, object>();
		}

		internal List<Row> Rows(VisualApplet owner)
		{
			var items = BindPath.Read(owner, Bind) as IEnumerable;
			var rows = new List<Row>();
			if (items == null || items is string) return rows;
			List<GridColumn> cols = Columns.ToList();
			foreach (object item in items)
			{
				var row = new Row { Item = item };
				foreach (GridColumn c in cols) row.Raw[c.ID] = string.IsNullOrEmpty(c.Bind) ? null : PropertyPath.Get(item, c.Bind);
				GridColumn key = cols.FirstOrDefault(c => c.ID == KeyColumn);
				row.Key = key != null ? key.Text(row.Raw[key.ID]) : PropertyPath.Format(item is IComponent ? ((IComponent)item).PrimaryKey : null);
				rows.Add(row);
			}
			GridColumn sort = cols.FirstOrDefault(c => c.ID == SortColumn);
			if (sort != null)
			{
				rows = rows.OrderBy(r => sort.Text(r.Raw[sort.ID]), StringComparer.OrdinalIgnoreCase).ToList();
				if (!SortAscending) rows.Reverse();
			}
			return rows;
		}

		string Field(string part, int? row, string column) { return ID + "$" + part + (row.HasValue ? row.ToString() : "") + (column == null ? "" : "$" + column); }

		/// <summary>A row whose required cell is empty is not passed on; the page says which cell it lacks.</summary>
		static bool Complete(VisualApplet owner, GridState.GridRow row)
		{
			foreach (GridState.GridCell cell in row.Cells)
				if (cell.Column.Required && Convert.ToString(cell.Value).Trim().Length == 0)
				{
					owner.messages.Add((cell.Column.DisplayName ?? cell.Column.ID) + " is required.");
					return false;
				}
			return true;
		}

		/// <summary>
		/// The grid's rows as posted. A press of one of the grid's own buttons ("Rule|grid|+" for the
		/// new row, "*" for saving edits, "-key" for a row's Delete) gives its rule only that: the new
		/// row, the changed rows, or the one key; with nothing to give, the state is idle and no rule runs.
		/// </summary>
		public object Collect(VisualApplet owner, NameValueCollection form)
		{
			List<GridColumn> cols = Columns.ToList();
			var gs = new GridState(this) { Owner = owner, PrimaryColumn = KeyColumn ?? cols.Select(c => c.ID).FirstOrDefault() };
			if (form == null || form[Field("n", null, null)] == null) return gs;
			string[] pressed = (form["__do"] ?? "").Split('|');
			string action = pressed.Length == 3 && pressed[1] == ID ? pressed[2] : "";
			List<Row> rows = Rows(owner);
			int n = Converter.CastToInt(form[Field("n", null, null)]);
			for (int i = 0; i < n; i++)
			{
				string key = form[Field("k", i, null)] ?? "";
				Row cur = rows.FirstOrDefault(r => r.Key == key);
				var row = new GridState.GridRow();
				bool changed = false;
				foreach (GridColumn c in cols)
				{
					string before = cur == null ? "" : c.Text(cur.Raw[c.ID]), text = before;
					if (EditOffered && !c.HideAlways)
					{
						string posted = form[Field("c", i, c.ID)];
						text = c.DataType == DataType.Bool ? (posted != null ? "True" : "False") : posted ?? "";
						changed |= text != before;
					}
					row.Cells.Add(new GridState.GridCell(c, c.Typed(text)));
				}
				if (action == "*" && ChangeOffered && changed && Complete(owner, row)) gs.UpdatedRows.Add(row);
				if (action == "-" + key && DeleteOffered && cur != null) gs.DeletedKeys.Add(key);
				if (form[Field("sel", null, null)] == i.ToString())
				{
					gs.SelectedKey = key;
					gs.SelectedRows.Add(row);
				}
			}
			if (action == "+" && InputRow)
			{
				var row = new GridState.GridRow();
				bool any = false;
				foreach (GridColumn c in cols)
				{
					string posted = c.HideAlways ? null : form[Field("new", null, c.ID)];
					string text = c.DataType == DataType.Bool ? (posted != null ? "True" : "False") : posted ?? "";
					any |= c.DataType != DataType.Bool && text.Trim().Length > 0;
					row.Cells.Add(new GridState.GridCell(c, c.Typed(text)));
				}
				if (any && Complete(owner, row)) gs.AddedRows.Add(row);
			}
			if (action == "+") gs.Idle = !AddOffered || (InputRow && gs.AddedRows.Count == 0) || pressed[0] != OnRowAddRuleId;
			else if (action == "*") gs.Idle = gs.UpdatedRows.Count == 0 || pressed[0] != OnRowChangeRuleId;
			else if (action.StartsWith("-")) gs.Idle = gs.DeletedKeys.Count == 0 || pressed[0] != OnRowDeleteRuleId;
			return gs;
		}

		/// <summary>Removes the rows with these keys from the collection the grid shows.</summary>
		internal Result RemoveRows(VisualApplet owner, ArrayList keys)
		{
			var coll = BindPath.Read(owner, Bind) as IComponentCollection;
			if (coll == null) return Result.NoDataFound;
			foreach (Row r in Rows(owner).Where(r => keys.Contains(r.Key)))
				coll.Remove((IComponent)r.Item);
			return Result.Success;
		}

		string Input(GridColumn c, string name, string text)
		{
			string e = Html.E(text);
			if (c.DataType == DataType.Bool)
				return "<input type=\"checkbox\" name=\"" + name + "\"" + (text == "True" ? " checked=\"checked\"" : "") + "/>";
			if (!c.HasPopup) return "<input type=\"text\" name=\"" + name + "\" value=\"" + e + "\"/>";
			string bind = c.Bind ?? "";
			string[] parts = bind.Split('.');
			string table = parts.Length > 1 ? parts[parts.Length - 2] : bind;
			var sb = new StringBuilder("<select name=\"" + name + "\"><option value=\"\"></option>");
			List<string> codes = DataStore.Codes(table).ToList();
			if (text.Length > 0 && !codes.Contains(text)) codes.Insert(0, text);
			foreach (string code in codes)
				sb.Append("<option" + (code == text ? " selected=\"selected\"" : "") + ">" + Html.E(code) + "</option>");
			return sb.Append("</select>").ToString();
		}

		protected override void Render(HtmlTextWriter w)
		{
			VisualApplet owner = AppletHost.OwnerOf(this);
			List<GridColumn> cols = Columns.Where(c => !c.HideAlways).ToList();
			List<Row> rows = Rows(owner);
			w.Write("<fieldset id=\"" + ID + "\"><legend>" + Html.E(Title ?? ID) + "</legend>");
			w.Write("<input type=\"hidden\" name=\"" + Field("n", null, null) + "\" value=\"" + rows.Count + "\"/><table><tr><th></th>");
			foreach (GridColumn c in cols) w.Write("<th>" + Html.E(c.DisplayName ?? c.Title ?? c.ID) + "</th>");
			bool buttons = !string.IsNullOrEmpty(OnRowChooseRuleId) || DeleteOffered;
			w.Write(buttons ? "<th></th></tr>" : "</tr>");
			for (int i = 0; i < rows.Count; i++)
			{
				w.Write("<tr><td><input type=\"radio\" name=\"" + Field("sel", null, null) + "\" value=\"" + i + "\"/><input type=\"hidden\" name=\"" +
					Field("k", i, null) + "\" value=\"" + Html.E(rows[i].Key) + "\"/></td>");
				foreach (GridColumn c in cols)
				{
					string text = c.Text(rows[i].Raw[c.ID]);
					w.Write("<td>" + (EditOffered ? Input(c, Field("c", i, c.ID), text) : Html.E(text)) + "</td>");
				}
				if (buttons) w.Write("<td>" + (string.IsNullOrEmpty(OnRowChooseRuleId) ? "" : Html.Button("Open", OnRowChooseRuleId, ID, rows[i].Key)) +
					(DeleteOffered ? Html.Button("Delete", OnRowDeleteRuleId, ID, "-" + rows[i].Key) : "") + "</td>");
				w.Write("</tr>");
			}
			if (InputRow)
			{
				w.Write("<tr><td>new</td>");
				foreach (GridColumn c in cols) w.Write("<td>" + Input(c, Field("new", null, c.ID), "") + "</td>");
				w.Write("<td>" + Html.Button("Add", OnRowAddRuleId, ID, "+") + "</td></tr>");
			}
			w.Write("</table>");
			if (AddOffered && !InputRow) w.Write(Html.Button("Add", OnRowAddRuleId, ID, "+"));
			if (ChangeOffered && rows.Count > 0) w.Write(" " + Html.Button("Save", OnRowChangeRuleId, ID, "*"));
			w.Write("</fieldset>");
		}
	}

	/// <summary>A grid's rows as the last post left them.</summary>
	public class GridState
	{
		internal GridState(Grid grid)
		{
			Grid = grid;
			AddedRows = new GridRowCollection();
			UpdatedRows = new GridRowCollection();
			SelectedRows = new GridRowCollection();
			DeletedKeys = new ArrayList();
		}

		internal Grid Grid { get; private set; }
		internal VisualApplet Owner;
		/// <summary>The post pressed one of the grid's own buttons but has nothing for its rule.</summary>
		internal bool Idle;
		public GridRowCollection AddedRows { get; private set; }
		public GridRowCollection UpdatedRows { get; private set; }
		public GridRowCollection SelectedRows { get; private set; }
		public ArrayList DeletedKeys { get; private set; }
		public object SelectedKey { get; set; }
		public string PrimaryColumn { get; set; }

		/// <summary>
		/// A search grid runs its search again with the criteria last searched; any other grid shows
		/// its collection afresh on every response.
		/// </summary>
		public Result Refresh(bool reload)
		{
			var search = Owner as SearchApplet;
			return reload && search != null && SearchApplet.SearchGrid(search.page) == Grid ? search.SearchAgain(Grid) : Result.Success;
		}

		public class GridCell
		{
			internal GridCell(GridColumn column, object value)
			{
				Column = column;
				Value = value;
			}

			public GridColumn Column { get; private set; }
			public object Value { get; set; }
		}

		public class GridCellCollection : IEnumerable
		{
			readonly List<GridCell> cells = new List<GridCell>();

			internal void Add(GridCell c) { cells.Add(c); }
			public GridCell this[string columnId] { get { return GetByInternalColumnID(columnId); } }
			public GridCell GetByInternalColumnID(string columnId) { return cells.FirstOrDefault(c => c.Column.ID == columnId); }
			public GridCell GetByBindName(Predicate<string> match) { return cells.FirstOrDefault(c => c.Column.Bind != null && match(c.Column.Bind)); }
			public IEnumerator GetEnumerator() { return cells.GetEnumerator(); }
		}

		public class GridRow
		{
			public GridRow() { Cells = new GridCellCollection(); }
			public GridCellCollection Cells { get; private set; }
		}

		public class GridRowCollection : IEnumerable
		{
			readonly List<GridRow> rows = new List<GridRow>();

			internal void Add(GridRow r) { rows.Add(r); }
			internal void Only(GridRow r) { rows.Clear(); rows.Add(r); }
			public int Count { get { return rows.Count; } }
			public GridRow this[int index] { get { return rows[index]; } }
			public IEnumerator GetEnumerator() { return rows.GetEnumerator(); }
		}
	}

	public class TreeNodeWeb
	{
		public TreeNodeWeb(string id, string text)
		{
			Id = id;
			Text = text;
			MightHaveChildren = true;
		}

		public string Id { get; private set; }
		public string Text { get; private set; }
		public string IconUrl { get; set; }
		public bool IsSortedByText { get; set; }
		public bool MightHaveChildren { get; set; }
	}

	public class TreeSelectionState
	{
		public string ActionNodeId { get; set; }
	}

	/// <summary>A tree from "Root": a node that might have children has a button that posts the expand rule with its id.</summary>
	public class Tree : WebControl, IValueControl
	{
		public Tree()
		{
			RootText = "Property";
			OnExpandRuleId = "GetChildNodes";
		}

		public string RootText { get; set; }
		public string OnExpandRuleId { get; set; }
		public object ShownValue { get; set; }

		internal static List<TreeNodeWeb> Nodes(VisualApplet a, string tree, string parent)
		{
			Dictionary<string, List<TreeNodeWeb>> t;
			if (!a.trees.TryGetValue(tree, out t)) a.trees[tree] = t = new Dictionary<string, List<TreeNodeWeb>>();
			List<TreeNodeWeb> list;
			if (!t.TryGetValue(parent, out list)) t[parent] = list = new List<TreeNodeWeb>();
			return list;
		}

		public object Collect(VisualApplet owner, NameValueCollection form) { return new TreeSelectionState(); }

		void RenderNode(HtmlTextWriter w, VisualApplet a, TreeNodeWeb node)
		{
			w.Write("<li>" + Html.E(node.Text) + (node.MightHaveChildren ? " " + Html.Button("+", OnExpandRuleId, ID, node.Id) : ""));
			var kids = Nodes(a, ID, node.Id).OrderBy(k => k.IsSortedByText ? k.Text : "").ToList();
			if (kids.Count > 0)
			{
				w.Write("<ul>");
				foreach (TreeNodeWeb k in kids) RenderNode(w, a, k);
				w.Write("</ul>");
			}
			w.Write("</li>");
		}

		protected override void Render(HtmlTextWriter w)
		{
			VisualApplet a = AppletHost.OwnerOf(this);
			if (a == null) return;
			w.Write("<ul id=\"" + ID + "\">");
			RenderNode(w, a, new TreeNodeWeb("Root", RootText));
			w.Write("</ul>");
		}
	}
}
