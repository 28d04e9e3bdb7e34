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
	/// item). An editable grid has inputs per cell, an add row, delete marks and buttons that post
	/// its row rules; every grid lets a row be chosen.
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

		public object Collect(VisualApplet owner, NameValueCollection form)
		{
			List<GridColumn> cols = Columns.ToList();
			var gs = new GridState(this) { PrimaryColumn = KeyColumn ?? cols.Select(c => c.ID).FirstOrDefault() };
			if (form == null || form[Field("n", null, null)] == null) return gs;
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
					if (Editable && !c.HideAlways)
					{
						string posted = form[Field("c", i, c.ID)];
						text = c.DataType == DataType.Bool ? (posted != null ? "True" : "False") : posted ?? "";
						changed |= text != before;
					}
					row.Cells.Add(new GridState.GridCell(c, c.Typed(text)));
				}
				if (changed) gs.UpdatedRows.Add(row);
				if (form[Field("d", i, null)] == "on") gs.DeletedKeys.Add(key);
				if (form[Field("sel", null, null)] == i.ToString())
				{
					gs.SelectedKey = key;
					gs.SelectedRows.Add(row);
				}
			}
			if (CanAdd && Editable)
			{
				var added = new GridState.GridRow();
				bool any = false;
				foreach (GridColumn c in cols)
				{
					string posted = c.HideAlways ? null : form[Field("new", null, c.ID)];
					string text = c.DataType == DataType.Bool ? (posted != null ? "True" : "False") : posted ?? "";
					any |= c.DataType != DataType.Bool && text.Trim().Length > 0;
					added.Cells.Add(new GridState.GridCell(c, c.Typed(text)));
				}
				if (any) gs.AddedRows.Add(added);
			}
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
			if (!string.IsNullOrEmpty(OnRowChooseRuleId)) w.Write("<th></th>");
			w.Write(CanDelete ? "<th>Delete</th></tr>" : "</tr>");
			for (int i = 0; i < rows.Count; i++)
			{
				w.Write("<tr><td><input type=\"radio\" name=\"" + Field("sel", null, null) + "\" value=\"" + i + "\"/><input type=\"hidden\" name=\"" +
					Field("k", i, null) + "\" value=\"" + Html.E(rows[i].Key) + "\"/></td>");
				foreach (GridColumn c in cols)
				{
					string text = c.Text(rows[i].Raw[c.ID]);
					w.Write("<td>" + (Editable ? Input(c, Field("c", i, c.ID), text) : Html.E(text)) + "</td>");
				}
				if (!string.IsNullOrEmpty(OnRowChooseRuleId)) w.Write("<td>" + Html.Button("Open", OnRowChooseRuleId, ID, rows[i].Key) + "</td>");
				w.Write(CanDelete ? "<td><input type=\"checkbox\" name=\"" + Field("d", i, null) + "\"/></td></tr>" : "</tr>");
			}
			if (CanAdd && Editable)
			{
				w.Write("<tr><td>new</td>");
				foreach (GridColumn c in cols) w.Write("<td>" + Input(c, Field("new", null, c.ID), "") + "</td>");
				w.Write("</tr>");
			}
			w.Write("</table>");
			if (!string.IsNullOrEmpty(OnRowAddRuleId) && (CanAdd || CanEdit)) w.Write(Html.Button(Editable ? "Save" : "Add", OnRowAddRuleId, ID, ""));
			if (!string.IsNullOrEmpty(OnRowChangeRuleId) && CanEdit && OnRowChangeRuleId != OnRowAddRuleId) w.Write(" " + Html.Button("Save changes", OnRowChangeRuleId, ID, ""));
			if (!string.IsNullOrEmpty(OnRowDeleteRuleId) && CanDelete && OnRowDeleteRuleId != OnRowAddRuleId && OnRowDeleteRuleId != OnRowChangeRuleId)
				w.Write(" " + Html.Button("Delete marked", OnRowDeleteRuleId, ID, ""));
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
		public GridRowCollection AddedRows { get; private set; }
		public GridRowCollection UpdatedRows { get; private set; }
		public GridRowCollection SelectedRows { get; private set; }
		public ArrayList DeletedKeys { get; private set; }
		public object SelectedKey { get; set; }
		public string PrimaryColumn { get; set; }

		/// <summary>The grid shows its collection afresh on every response, so there is nothing left to do.</summary>
		public Result Refresh(bool reload) { return Result.Success; }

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
