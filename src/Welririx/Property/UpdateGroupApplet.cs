/*
 * Runs a modal dialog that creates or renames a property group. InitView splits the action string
 * into Action and Parent, keeps the node as ParentKey in applet state, checks the user's right,
 * registers the group under "NEWGROUP" (and for Property2Group the loaded property under "PO") in
 * CompList, then opens UpdateGroup.aspx. UpdateGroup reads those same entries and state values to
 * save and link the group, then closes the dialog with a result array.
 */
namespace Welririx.Property
{
  using System;
  using System.Collections.Generic;
  using Welririx.Core;
  using Welririx.Core.Business;
  using Welririx.Core.Business.DataAccess;
  using Welririx.UI.Web.Controls;
  using System.Web;

  public class UpdateGroupApplet : Welririx.UI.Web.ChildVisualApplet
  {
    /// <summary>
    /// Right that HasRight checks before a create; UpdateCategory, two above it, guards a rename.
    /// </summary>
    private const int CreateCategory = 0x00000C3F; 
    private const int UpdateCategory = CreateCategory + 2;
    /// <summary>
    /// Both are read back from state in RetrieveStateSettings.
    /// </summary>
    private string method;
    private string currentNode;

    protected override string PageUrl
    {
      get { return base.PagePath + "/UpdateGroup.aspx"; }
    }

    /// <summary>
    /// Action, Parent and ParentKey are kept in applet state, so the values InitView sets are the
    /// ones UpdateGroup and InitialLoad read later; CleanUpStateSettings clears all three.
    /// </summary>
    protected string Action
    {
      get { return (string)this.GetStateValue("Action"); }
      set { this.SaveStateValue("Action", value); }
    }

    protected string Parent
    {
      get { return (string)this.GetStateValue("Parent"); }
      set { this.SaveStateValue("Parent", value); }
    }

    protected string ParentKey
    {
      get { return (string)this.GetStateValue("ParentKey"); }
      set { this.SaveStateValue("ParentKey", value); }
    }

    protected override Result SetDefaultValues()
    {
      return base.SetDefaultValues();
    }

    protected override Result RetrieveStateSettings()
    {
      Result res = base.RetrieveStateSettings();

      method = (string)GetStateValue("method");
      currentNode = (string)GetStateValue("currentNode");

      return res;
    }

    protected override void SaveStateSettings(bool final)
    {
      base.SaveStateSettings(final);
    }

    protected override void CleanUpStateSettings()
    {
      ClearStateValue("Action");
      ClearStateValue("Parent");
      ClearStateValue("ParentKey");
      base.CleanUpStateSettings();
    }

    /// <summary>
    /// A missing action or node shows a message and returns Success without opening the dialog. The
    /// action has the form "Action,Parent": "CreateGroup,Property2Group" gives Action "CreateGroup"
    /// and Parent "Property2Group".
    /// </summary>
    public Result InitView(string action, string node)
    {
      Result res = Result.Success;

      if ((action == null) || (action == ""))
      {
        OpenMessageBox("No action");
        return res;
      }

      if ((node == null) || (node == ""))
      {
        OpenMessageBox("No Parent Node");
        return res;
      }

      // Split always returns at least one element, so Action is always set; with no comma Parent
      // is not assigned and keeps whatever value state already holds.
      string[] arrAction = action.Split(',');
      if (arrAction.Length >= 1)
        this.Action = arrAction[0].Trim();

      if (arrAction.Length >= 2)
        this.Parent = arrAction[1].Trim();

      this.ParentKey = node;

      // For a property parent the node is parsed as a property key, and int.Parse throws on a
      // non-numeric node. The property and its group links are loaded and kept under "PO" for
      // UpdateGroup.
      if (this.Parent == "Property2Group")
      {
        IPropertyInformation propertyInformation =
          (IPropertyInformation)ServerApplication.NewComponent("Welririx.Property.PropertyInformation",
                                                              null, CurrentUser);
        if (propertyInformation != null)
        {
          propertyInformation.PropertyKey = int.Parse(this.ParentKey);
          propertyInformation.LoadByKey();
          propertyInformation.ProcessCollectionsRecursively = true;
          propertyInformation.PropertyInformationGroupLinks.LoadByKey();

          CompList.Add(propertyInformation, "PO");
        }
      }
      IPropertyGroup group = (IPropertyGroup)ServerApplication.NewComponent("Welririx.Property.PropertyGroup",
                                                                          null, CurrentUser);

      // Any action other than "CreateGroup" takes the rename path. A denied right shows a message
      // and still returns Success.
      if (this.Action == "CreateGroup")
      {
        if (!HasRight(CreateCategory))
        {
          OpenMessageBox("You do not have permission to Create a new Category.");
          return res;
        }

        if (group != null)
        {
          CompList.Add(group, "NEWGROUP");
        }
        OpenModalWindow(base.PagePath + "/UpdateGroup.aspx", 410, 166, "Create Category");
      }
      else
      {
        if (!HasRight(UpdateCategory))
        {
          OpenMessageBox("You do not have permission to Rename Category.");
          return res;
        }

        // Here the node is parsed as a group key, and the loaded group is the one edited in the
        // dialog; the LoadByKey result is what InitView returns.
        group.GroupKey = int.Parse(ParentKey);
        res = group.LoadByKey();


        if (group != null)
        {
          CompList.Add(group, "NEWGROUP");
        }
        OpenModalWindow(base.PagePath + "/UpdateGroup.aspx", 410, 166, "Rename Category");

      }

      return res;
    }


    /// <summary>
    /// Clears a new property component, sets its key from ParentKey and loads it, in that order;
    /// the Load result is returned.
    /// </summary>
    protected override Result InitialLoad()
    {
      Result res = Result.Success;

      IPropertyInformation propinfo = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation", CurrentUser);

      propinfo.Clear();
      propinfo.PropertyKey = int.Parse(ParentKey);
      res = propinfo.Load();


      return res;
    }


    /// <summary>
    /// Saves the dialog. Rename updates in place and closes with "Replace". Create adds the group,
    /// then links it to either a parent group or a property, and closes with "Add". A failed
    /// rename or group add is rolled back and returned, and the dialog stays open.
    /// </summary>
    public Result UpdateGroup()
    {
      Result res = Result.Success;

      IPropertyGroup group = (IPropertyGroup)CompList.GetByID("NEWGROUP");

      string name = group.GroupID;

      if (Action == "RenameGroup")
      {
        group.BeginTransaction();
        res = group.Update();
        if (!res.IsSuccess)
        {
          group.RollBackTransaction();
          return res;
        }
        res = group.CommitTransaction();

          // The opener receives ParentKey and "Replace"; this path returns the commit result
          // without reaching the NEWGROUP removal below.
          CloseModalView(true, new Object[] { ParentKey, "Replace" });
          return res;

      }

      // The group is added and committed before the hierarchy row is built from group.GroupKey as
      // child and ParentKey as parent group. Each hierarchy call overwrites res, so only the
      // hierarchy commit result is kept.
      if (Parent == "Group2Group" && Action == "CreateGroup")
      {
        group.BeginTransaction();
        res = group.Add();
        if (!res.IsSuccess)
        {
          group.RollBackTransaction();
          return res;
        }
        res = group.CommitTransaction();

        int currentGroupKey = group.GroupKey;

        IGroupHierarchy groupHierarchy = (IGroupHierarchy)ServerApplication.NewComponent("Welririx.Property.GroupHierarchy",
                                                                                         null, CurrentUser);

        groupHierarchy.ChildKey.GroupKey = group.GroupKey;
        groupHierarchy.ParentKey.GroupKey = int.Parse(ParentKey);

        res = groupHierarchy.BeginTransaction();
        res = groupHierarchy.Add();
        res = groupHierarchy.CommitTransaction();
      }


      if (Parent == "Property2Group" && Action == "CreateGroup")
      {
        // Uses the property that InitView registered under "PO". The order is group add, then the
        // link saved in its own transaction, then the property update.
        IPropertyInformation propertyInformation = ((IPropertyInformation)CompList.GetByID("PO"));
        propertyInformation.ProcessCollectionsRecursively = true;
          
        group.BeginTransaction();
        res = group.Add();
        if (!res.IsSuccess)
        {
          group.RollBackTransaction();
          return res;
        }
        res = group.CommitTransaction();

        int currentGroupKey = group.GroupKey;

        IPropertyInformationGroupLink propertyInformationGroupLink =
          (IPropertyInformationGroupLink)ServerApplication.NewComponent("Welririx.Property.PropertyInformationGroupLink",
                                                                                        null, CurrentUser);

        propertyInformationGroupLink.GroupKey.GroupKey = group.GroupKey;
        propertyInformationGroupLink.PropertyKey.PropertyKey = propertyInformation.PropertyKey;

        // The link goes into the property's collection as well as being saved on its own.
        res = propertyInformation.PropertyInformationGroupLinks.Add(propertyInformationGroupLink);
        res = propertyInformationGroupLink.BeginTransaction();
        res = propertyInformationGroupLink.Add();
        res = propertyInformationGroupLink.CommitTransaction();
          
        int count = propertyInformation.PropertyInformationGroupLinks.Count;

        res = propertyInformation.BeginTransaction();
        res = propertyInformation.Update();

          // The property transaction is committed only when Update succeeded, else rolled back.
          if (res.IsSuccess)
          res = propertyInformation.CommitTransaction();
          else
          propertyInformation.RollBackTransaction();
      }
     
      // The opener receives ParentKey and "Add", and res holds the last step's result, such as the
      // property commit for Property2Group.
      CompList.Remove(group, "NEWGROUP");
      CloseModalView(true, new Object[] { ParentKey, "Add" });

      return res;

    }

    /// <summary>
    /// Closes with no result array, unlike UpdateGroup, and saves nothing.
    /// </summary>
    public void CancelChanges()
    {
      CloseModalView();
    }

  }
}
