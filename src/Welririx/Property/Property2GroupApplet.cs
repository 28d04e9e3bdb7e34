/*
 * Shows a property's associated groups in a grid and saves groups added to it. InitViewEx puts
 * either a loaded group hierarchy collection or a property loaded by its int key into the
 * component list under "PO", and InitialLoad reads that entry back to choose the grid's binding
 * and columns. OnRowAddRule takes the grid's added rows, looks up each group by its Group ID, adds
 * it to the property's group links and saves the property inside a transaction.
 */
using System.Web.UI;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
  public class Property2GroupApplet : BrowserDetailApplet
  {
    private const string CompListID = "PO";

    protected override string PageUrl
    {
      get
      {
        return PagePath + "/" + "PropertyDetailPanel.ascx";
      }
    }

    protected override Result SetDefaultValues()
    {
      Result result = base.SetDefaultValues();
      if(result.IsSuccess)
      {
        CompList.Add("Welririx.Property.PropertyInformation", CompListID);
      }
      return result;
    }

    public override Result InitViewEx(object item, string strUccControl)
    {
      Result result = Result.Success;
      // Any item that is not an IGroupHierarchyCollection must be a boxed int property key,
      // because the cast in the else branch throws for anything else, null included.
      if (item is IGroupHierarchyCollection)
      {
        ((IGroupHierarchyCollection)item).Load();
        CompList.Add((IComponent)item, CompListID);
      }
      else
      {
        IPropertyInformation propInfo = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation");
        propInfo.PropertyKey = (int)item;
        propInfo.Load();
        CompList.Add(propInfo, CompListID);
      }
      result = base.InitViewEx(item, strUccControl);
      return result;
    }

    protected override Result InitialLoad(string ID)
    {
      Result result = Result.Success;
      Grid grid;
      GridColumn col;

      grid = (Grid)FindControl("gridProperty");

      IComponent component = CompList.GetByID(CompListID); 
      // The type of the "PO" entry picks the layout: a property binds to its
      // PropertyInformationGroupLinks, whose rows reach the group through GroupKey, while a
      // hierarchy collection binds the list itself and reaches it through ChildKey; any other type
      // leaves the grid untouched.
      if (component is IPropertyInformation)
      {
        grid.Bind = "PO.PropertyInformationGroupLinks";
        grid.Title = "Associated Groups";
        grid.CanEdit = false;
        grid.CanDelete = false;
        grid.CanAdd = false;
        // Although CanAdd is off, OnRowAddRuleId still names the OnRowAddRule method below as the
        // handler for added rows.
        grid.OnRowAddRuleId = "OnRowAddRule";

        // The hidden GroupKey column holds the value that KeyColumn points to below, so each row
        // is identified by group key while only Group ID is shown.
        col = new GridColumn("GroupKey", "title", "GroupKey.GroupKey");
        col.DisplayName = "GroupKey";
        col.Moniker = "Welririx.Property.PropertyInformationGroupLink";
        col.Bind = "GroupKey.GroupKey";
        col.HideAlways = true;
        grid.Columns.Add(col);

        col = new GridColumn("GroupID", "title", "GroupKey.GroupID");
        col.DisplayName = "Group ID";
        col.Moniker = "Welririx.Property.PropertyInformationGroupLink";
        col.Bind = "GroupKey.GroupID";
        col.Required = true;
        grid.Columns.Add(col);


        grid.KeyColumn = "GroupKey";
        grid.Visible = true;
      }
      else if (component is IGroupHierarchyCollection)
      {
        // Binding to the "PO" ID directly makes each item of the hierarchy collection a row.
        grid.Bind = CompListID;
        grid.Title = "Associated Groups";
        grid.CanEdit = false;
        grid.CanDelete = false;
        grid.CanAdd = false;
        grid.OnRowAddRuleId = "OnRowAddRule";

        col = new GridColumn("GroupKey", "title", "ChildKey.GroupKey");
        col.DisplayName = "GroupKey";
        col.Moniker = "Welririx.Property.PropertyInformationGroupLink";
        col.Bind = "ChildKey.GroupKey";
        col.HideAlways = true;
        grid.Columns.Add(col);

        col = new GridColumn("GroupID", "title", "ChildKey.GroupID");
        col.DisplayName = "Group ID";
        col.Moniker = "Welririx.Property.PropertyInformationGroupLink";
        col.Bind = "ChildKey.GroupID";
        col.Required = true;
        grid.Columns.Add(col);

        grid.KeyColumn = "GroupKey";
        grid.Visible = true;
      }
      return result;
    }



    private Result LoadProperty(int propkey)
    {
      Result result = Result.Success;
      IPropertyInformation prop;
      
      prop = (IPropertyInformation)CompList.GetByID(CompListID);
      prop.ProcessCollectionsRecursively = true;
      prop.PropertyKey = propkey;
      prop.LoadByKey();
      prop.PropertyInformationGroupLinks.LoadByKey();
      int c = prop.PropertyInformationGroupLinks.Count;
      string id = prop.PropertyID;
      int groupkey = prop.PropertyInformationGroupLinks.GroupKey;
      int linksPropkey = prop.PropertyInformationGroupLinks.PropertyKey;

      prop.PropertyOccupancyLinks.LoadByKey();
      int occupancyCount = prop.PropertyOccupancyLinks.Count;

      prop.PropertyVesselLinkLinks.LoadByKey();
      int vesselCount = prop.PropertyVesselLinkLinks.Count;

      return result;
    }

    public Result OnRowAddRule()
    {
      Result result = Result.Success;
      // The "PO" entry is cast to a property here, so this handler works only when InitViewEx was
      // given a property key.
      IPropertyInformation prop = (IPropertyInformation)CompList.GetByID(CompListID);

      int c = prop.PropertyInformationGroupLinks.Count;

      // The posted grid state is read back and only its added rows are processed; an added row
      // without a GroupID cell adds nothing.
      GridState state = (GridState)GetControlValueContaining("gridProperty");
      foreach (GridState.GridRow row in state.AddedRows)
      {
        IPropertyGroup group = null;
        foreach (GridState.GridCell cell in row.Cells)
        {
          // The group is loaded by the entered ID before it is added to the property's group
          // links, and the row's remaining cells are skipped.
          if (cell.Column.ID == "GroupID")
          {
            IPropertyInformationGroupLinkCollection coll = prop.PropertyInformationGroupLinks;
            group = (IPropertyGroup)NewComponent("Welririx.Property.PropertyGroup");
            group.GroupID = cell.Value.ToString();
            group.LoadByID();
            int propertyKey = coll.PropertyKey;
            coll.Add(group);

            state.Refresh(true);
            break;
          }
        }
      }

      c = prop.PropertyInformationGroupLinks.Count;
      prop.ProcessCollectionsRecursively = true;
      result += prop.BeginTransaction();
      // Stops right after a failed begin or add, rolling back a failed add; the transaction is
      // committed only when both succeed.
      if (result != Result.Success)
        return result;
      result += prop.Add();
      if (result != Result.Success)
      {
        prop.RollBackTransaction();
        return result;
      }
      if(result.IsSuccess)
        prop.CommitTransaction();
      return result;
    }
  }
}
