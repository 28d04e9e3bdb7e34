/*
 * Drives a property detail panel whose grid shows one kind of linked record at a time, picked by
 * an action string: conveyances, cranes/derricks, equipment, facades, materials, occupancies or
 * pressure vessels. InitViewEx checks the user's right for that action, keeps the action in applet
 * state and loads the property into the PropertyInformation component that SetDefaultValues
 * registers under CompListID. InitialLoad then fills the grid for the stored action through the
 * shared PropertyAppletCommon helper. OnRowAddRule and OnRowDeleteRule read the same stored action
 * and pass grid changes to per-kind methods. Those methods write the changes through link
 * components and their child records, each step in its own transaction.
 */
using System;
using System.Collections;
using Welririx.UI.Web;
using Welririx.Property;
using Welririx.Core;
using Welririx.Security;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
	/// <summary>
	/// Every per-kind method reads the same grid state (a control whose name contains gridProperty)
	/// and the same component under CompListID. So the component must have been registered by
	/// SetDefaultValues and loaded by InitViewEx before a row rule does useful work. The add
	/// methods return an error result when the component is missing. The delete methods use it
	/// without checking.
	/// </summary>
	public class PropertyDetailsDetailBrowserApplet : Welririx.UI.Web.BrowserDetailApplet
	{
		/// <summary>
		/// Component-list ID under which SetDefaultValues adds the PropertyInformation component
		/// and from which LoadProperty and every row method fetch it. InitialLoad's grid paths
		/// start with the same value followed by a dot, for example "PO.PropertyFacadeLinks".
		/// Changing this constant therefore also means changing those path strings.
		/// </summary>
		const string CompListID = "PO";
		/// <summary>
		/// Holds the grid-loading routines that InitialLoad calls. It is created with the applet
		/// object, so one helper serves all seven kinds.
		/// </summary>
		private PropertyAppletCommon common = new PropertyAppletCommon();

        /// <summary>
        /// Right identifiers passed to HasRight in InitViewEx. Each of the seven action names maps
        /// to exactly one of these values, and an action outside that set is never checked against
        /// any of them.
        /// </summary>
        const int ViewConveyance = 3140;
        const int ViewCrane = 3143;
        const int ViewEquipment = 3146;
        const int ViewFacade = 3149;
        const int ViewMaterial = 3152;
        const int ViewOccupancy = 3154;
        const int ViewPressureVessel = 3158;

        /// <summary>
        /// The panel control is found relative to PagePath, so the .ascx file must sit in the
        /// folder PagePath names.
        /// </summary>
        protected override string PageUrl
        {
            get { return this.PagePath + "/PropertyDetailPanel.ascx"; }
        }
 
        /// <summary>
        /// Name of the kind of linked record now shown. It lives in applet state rather than a
        /// field, so it is still there on later requests. It stays null until InitViewEx sets it.
        /// Every switch and if-chain that reads it treats null or an unknown name as no kind:
        /// nothing is loaded or saved, and Success is returned.
        /// </summary>
        protected string Action
        {
            get { return (string)this.GetStateValue("Action"); }
            set { this.SaveStateValue("Action", value);}
         }
        /// <summary>
        /// Removes the stored action together with the base state. After this, InitialLoad and both
        /// row rules do nothing until InitViewEx stores an action again.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("Action");
        }

        /// <summary>
        /// Adds the PropertyInformation component to CompList on top of the base defaults.
        /// LoadProperty, InitialLoad's grid paths and all row methods later depend on this entry.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result res = base.SetDefaultValues();

			// The component is registered only when the base defaults succeed. On failure the base
			// result is returned and nothing is added under CompListID.
			if(res.IsSuccess)
			{
				this.CompList.Add("Welririx.Property.PropertyInformation", PropertyDetailsDetailBrowserApplet.CompListID);
			}
			return res;
        }

        /// <summary>
        /// Entry point for showing the panel for one property and one kind. The steps run in a
        /// fixed order: the permission check for the action, storing the action, loading the
        /// property from the key, then the base InitViewEx. The key may be an int property key or
        /// an IPropertyInformation whose PropertyKey is used. Example: key 42 with action "Facade"
        /// and the facade right granted stores "Facade", loads property 42 and shows the view.
        /// Without the right, the message box result is returned, and nothing is stored or loaded.
        /// </summary>
        public Result InitViewEx(object key, string strUccControl, string action)
        {
            Result result = Result.Success;
            
            //Make any security checks here, return error if user does not have right access
            switch (action)
            {                
                // Each denied case returns the message box result before Action is assigned, so a
                // denied request leaves any earlier stored action in place. An action string that
                // matches none of the seven cases gets no check and goes on to be stored.
                case "Conveyance":
                    if (!this.HasRight(ViewConveyance))
                        return this.OpenMessageBox("You do not have permission to View Conveyances.");
                    break;
                case "CraneDerrick":
                    if (!this.HasRight(ViewCrane))
                        return this.OpenMessageBox("You do not have permission to View Cranes / Derricks.");
                    break;
                case "Equipment":
                    if (!this.HasRight(ViewEquipment))
                        return this.OpenMessageBox("You do not have permission to View Equipment.");
                    break;
                case "Facade":
                    if (!this.HasRight(ViewFacade))
                        return this.OpenMessageBox("You do not have permission to View Facades.");
                    break;
                case "Material":
                    if (!this.HasRight(ViewMaterial))
                        return this.OpenMessageBox("You do not have permission to View Materials.");
                    break;
                case "Occupancy":
                    if (!this.HasRight(ViewOccupancy))
                        return this.OpenMessageBox("You do not have permission to View Occupancies.");
                    break;
                case "PressureVessel":
                    if (!this.HasRight(ViewPressureVessel))
                        return this.OpenMessageBox("You do not have permission to View Pressure Vessels.");
                    break;
            }           

            // Action is saved in page state only after the permission check passes, since
            // InitialLoad and the row rules act on it on later requests.
            Action = action;

            // A null key skips loading altogether. result is still Success, so the base view is
            // shown with whatever the component already holds.
            if (key != null)
            {
                if (key is int)
                {
                    // Only keys above 1 are loaded. Key 2 loads property 2, while key 1, 0 or a
                    // negative value leaves result at Success and goes straight to the base view.
                    if ((int)key > 1)
                    {
                        result = this.LoadProperty((int)key);

                    }
                }
                else
                {
                    int propertyKey = 0;
                    // A key that is not an IPropertyInformation falls through with propertyKey 0, so
                    // no property is loaded and no error is reported.
                    try
                    {
                        // The cast throws for any object that is not an IPropertyInformation, and
                        // the empty catch leaves propertyKey at its initial value.
                        propertyKey = ((IPropertyInformation)key).PropertyKey;
                    }
                    catch (Exception) { }


                    // Nothing in this branch has changed result yet, so this test passes whenever
                    // the branch is reached.
                    if (result.IsSuccess)
                    {
                        // The same above-1 rule as for int keys applies to the key read from the
                        // component.
                        if (propertyKey > 1)
                        {
                            result = this.LoadProperty(propertyKey);
                        }
                    }

                }

            }

            // The view is shown only when no property was asked for or it loaded; otherwise the
            // load result is returned.
            if (result.IsSuccess && !result.IsNoDataFound)
                result = base.InitViewEx(key, strUccControl);

            return result;
        }

        /// <summary>
        /// Fills the grid for the stored action. Each call passes four things: the path of the link
        /// collection inside the component list, the type name of the linked component, the name of
        /// its key column, and the grid found under the ID gridProperty. The helper's result is
        /// returned unchanged. With no stored action, or an unknown one, the grid is left as it is
        /// and Success is returned.
        /// </summary>
        protected override Result InitialLoad(string ID)
        {
            Result result = Result.Success; 

            Grid grid = (Grid)this.FindControl("gridProperty");

            switch (Action)
            {

                case "Occupancy":
                    result = common.loadOccupancyGrid("PO.PropertyOccupancyLinks", "Welririx.Property.PropertyOccupancy", "OccupancyKey", grid);
                    break;
                case "Conveyance":
                    result = common.loadConveyanceGrid("PO.PropertyConveyanceLinks", "Welririx.Property.PropertyConveyance", "ConveyanceKey", grid);
                    break;
                case "PressureVessel":
                    // The pressure vessel names used here, PropertyVesselLinkLinks and
                    // PropertyVessels, are also used by addPressureVesselRow and
                    // deletePressureVesselRow. Renaming them in one place means renaming them in
                    // all three.
                    result = common.loadPressureVesselGrid("PO.PropertyVesselLinkLinks", "Welririx.Property.PropertyVessels", "VesselKey", grid);
                    break;
                case "Facade":
                    result = common.loadFacadeGrid("PO.PropertyFacadeLinks", "Welririx.Property.PropertyFacade", "FacadeKey", grid);
                    break;
                case "Equipment":
                    result = common.loadEquipmentGrid("PO.PropertyEquipLinks", "Welririx.Property.PropertyEquipment", "EquipKey", grid);
                    break;
                case "CraneDerrick":
                    result = common.loadCraneDerrickGrid("PO.PropCraneDerrickLinks", "Welririx.Property.PropertyCraneDerrick", "CraneDerrickKey", grid);
                    break;
                case "Material":
                    result = common.loadMaterialGrid("PO.PropertyMaterialLinks", "Welririx.Property.PropertyMaterial", "MaterialKey", grid);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Loads the property held under CompListID and then its occupancy links, and returns the
        /// property's load result.
        /// </summary>
        private Result LoadProperty(int propkey)
        {
            // The initial Success is overwritten by LoadByKey below, so it only shows the type of
            // the variable.
            Result result = Result.Success;

            // The component is cast without a null check. It exists only if SetDefaultValues
            // registered it.
            IPropertyInformation propInfo = (IPropertyInformation)this.CompList.GetByID(CompListID);
            propInfo.ProcessCollectionsRecursively = true;
            // The key is written into the shared component itself. After this call the component
            // under CompListID holds property propkey for InitialLoad and the row methods.
            propInfo.PropertyKey = propkey;
               
            result = propInfo.LoadByKey();
            // The occupancy links are loaded for every property, whatever the action. Their result
            // is not combined into the returned value, so only the property load decides success.
            propInfo.PropertyOccupancyLinks.LoadByKey();
         
            return result;

        }

        /// <summary>
        /// Runs the add method for the stored action. The names compared here must match those in
        /// InitViewEx and InitialLoad exactly, case included. Otherwise the chain falls through and
        /// Success is returned with nothing saved.
        /// </summary>
        public Welririx.Core.Result OnRowAddRule()
        {
            Welririx.Core.Result ReturnResult = Welririx.Core.Result.Success;        
            
            if (Action == "Occupancy")
                ReturnResult = this.addOccupancyRow();
            else if (Action == "Conveyance")
                ReturnResult = this.addConveyanceRow();
            else if (Action == "PressureVessel")
                ReturnResult = this.addPressureVesselRow();
            else if (Action == "Facade")
                ReturnResult = this.addFacadeRow();
            else if (Action == "Equipment")
                ReturnResult = this.addEquipmentRow();
            else if (Action == "CraneDerrick")
                ReturnResult = this.addCraneDerrickRow();
            else if (Action == "Material")
                ReturnResult = this.addMaterialRow();
            
            return ReturnResult;
        }

        /// <summary>
        /// Runs the delete method for the stored action, using the same seven names as
        /// OnRowAddRule. An unknown or missing action returns Success without touching any record.
        /// </summary>
        public Welririx.Core.Result OnRowDeleteRule()
        {
            Welririx.Core.Result ReturnResult = Welririx.Core.Result.Success;

            if (Action == "Occupancy")
                ReturnResult = this.deleteOccupancyRow();
            else if (Action == "Conveyance")
                ReturnResult = this.deleteConveyanceRow();
            else if (Action == "PressureVessel")
                ReturnResult = this.deletePressureVesselRow();
            else if (Action == "Facade")
                ReturnResult = this.deleteFacadeRow();
            else if (Action == "Equipment")
                ReturnResult = this.deleteEquipmentRow();
            else if (Action == "CraneDerrick")
                ReturnResult = this.deleteCraneDerrickRow();
            else if (Action == "Material")
                ReturnResult = this.deleteMaterialRow();
            
            return ReturnResult;
        }
        
        /// <summary>
        /// Writes the grid's added or updated occupancy rows. For each row it builds a new link for
        /// the current property, copies the cells onto it, checks the occupancy ID against the
        /// loaded links, saves the occupancy and, for added rows only, saves the link. When every
        /// row succeeds, the link collection is reloaded and the grid state refreshed. Any early
        /// return skips both steps.
        /// </summary>
        private Welririx.Core.Result addOccupancyRow()
        {
            Welririx.Core.Result ResultObject = Welririx.Core.Result.Success;

            // Decides for the whole call whether rows are inserted or updated. Added rows win:
            // when the grid holds both added and updated rows, only the added ones are handled in
            // this call.
            bool blnNewRow = false;
            IPropertyInformation PropertyInformation = (IPropertyInformation)this.CompList.GetByID(CompListID);
            if (PropertyInformation == null)
                return new Welririx.Core.Result(100, ResultSeverity.Error, "Could not load PropertyInformation from component list.");

            // The property key is taken from the occupancy link collection, not from the property,
            // and is stamped on every new link below.
            int propkey = PropertyInformation.PropertyOccupancyLinks.PropertyKey;

            // The grid state is looked up by a control name containing gridProperty, the same name
            // InitialLoad uses to find the grid.
            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
            if (grdState == null) return new Result(100, ResultSeverity.Error, "Could not find grid or modified rows");

            GridState.GridRowCollection rows = null;
            if (grdState.AddedRows.Count > 0)
            {
                blnNewRow = true;
                rows = grdState.AddedRows;
            }
            else if (grdState.UpdatedRows.Count > 0)
                rows = grdState.UpdatedRows;

            try
            {
                // When neither added nor updated rows exist, rows stays null and the foreach
                // throws, which the catch below reports in an error box and returns as a failure.
                foreach (GridState.GridRow row in rows)
                {
                    // A fresh link is created per row, so values copied for one row never carry
                    // into the next.
                    IPropertyOccupancyLink link = (IPropertyOccupancyLink)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyOccupancyLink", null, this.CurrentUser);
                    link.PropertyKey.PropertyKey = propkey;

                    // This component is only tested for successful creation. The row's occupancy
                    // data is saved through link.OccupancyKey.
                    IPropertyOccupancy occupancy = (IPropertyOccupancy)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyOccupancy", null, this.CurrentUser);
                    if (occupancy == null)
                        return new Result(100, ResultSeverity.Error, "Could not create new component Welririx.Property.PropertyOccupancy");

                    // Each grid cell is copied onto the link by its column binding, so column Bind
                    // values must name link properties, including nested ones on the occupancy.
                    // A cell that cannot be set stops the save with its result.
                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        string bind = cell.Column.Bind;
                        ResultObject = link.SetProperty(bind, cell.Value);
                        if (!ResultObject.IsSuccess)
                            return ResultObject;
                    }

                    //make sure we don't have a duplicate ID
                    foreach (IPropertyOccupancyLink item in PropertyInformation.PropertyOccupancyLinks)
                    {
                        // Example for added rows: the loaded links hold IDs "A" and "B", so a new
                        // row with ID "B" returns the error before anything is written. For
                        // updated rows the key test lets a row match its own stored entry. Editing
                        // key 7 with ID "A" passes when key 7 already has "A", but fails when key
                        // 9 holds "A".
                        if (blnNewRow)
                        {
                            if (link.OccupancyKey.PropertyOccupancyID == item.OccupancyKey.PropertyOccupancyID)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description must be unique " + link.OccupancyKey.PropertyOccupancyID);
                        }
                        else
                        {
                            if (link.OccupancyKey.PropertyOccupancyID == item.OccupancyKey.PropertyOccupancyID && link.OccupancyKey.PropertyOccupancyKey != item.OccupancyKey.PropertyOccupancyKey)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description must be unique " + link.OccupancyKey.PropertyOccupancyID);    
                        }
                    }

                    // The occupancy itself is saved and committed in its own transaction before
                    // the link row is written.
                    link.OccupancyKey.BeginTransaction();
                    // Updated rows call Update on the occupancy only. The link is inserted for new
                    // rows further down and is not rewritten for updates.
                    if (blnNewRow)
                        ResultObject = link.OccupancyKey.Add();
                    else
                        ResultObject = link.OccupancyKey.Update();

                    if (ResultObject.IsSuccess)
                    {
                        // ResultObject now holds the commit result. For new rows the link step
                        // below overwrites it.
                        ResultObject = link.OccupancyKey.CommitTransaction();
                    }
                    else
                    {
                        link.OccupancyKey.RollBackTransaction();
                        return ResultObject;                      
                    }

                    // The occupancy is committed before the link is inserted. For an updated row,
                    // work on this row ends here.
                    if (blnNewRow)
                    {
                        link.BeginTransaction();
                        ResultObject = link.Add();

                        if (ResultObject.IsSuccess)
                        {
                            ResultObject = link.CommitTransaction();
                        }
                        else
                        {
                            // A failed link insert is rolled back, the occupancy just committed
                            // is deleted again, and the save stops with the failure.
                            link.RollBackTransaction();
                            link.OccupancyKey.Delete();
                            return ResultObject;
                        }
                    }
                }

                // Reloads the link collection so it matches what was just written, then refreshes
                // the grid state. Both happen only when no row returned early.
                PropertyInformation.PropertyOccupancyLinks.Load();
                grdState.Refresh(true);
            }
            catch (System.Exception ex)
            {
                // Any exception from the row loop ends here, including the one raised when rows is
                // null. The error is shown, a rollback is requested on the property component, and
                // an error result carrying the exception is returned.
                this.OpenErrorBox(ex);
                PropertyInformation.RollBackTransaction();
                ResultObject = new Result(100, ResultSeverity.Error, ex);
            }

            return ResultObject;
        }

        /// <summary>
        /// Same steps as addOccupancyRow, for conveyance rows. Each row gets a new link with the
        /// current property key and its cells are copied by column binding. The conveyance ID is
        /// checked for uniqueness against the loaded conveyance links. The conveyance is then added
        /// or updated in one transaction, the link is inserted for added rows, and finally the
        /// collection is reloaded and the grid refreshed.
        /// </summary>
        private Welririx.Core.Result addConveyanceRow()
        {
            Welririx.Core.Result ResultObject = Welririx.Core.Result.Success;

            // As in every add method, added rows take precedence over updated rows for the whole
            // call.
            bool blnNewRow = false;
            IPropertyInformation PropertyInformation = (IPropertyInformation)this.CompList.GetByID(CompListID);
            if (PropertyInformation == null)
                return new Welririx.Core.Result(100, ResultSeverity.Error, "Could not load PropertyInformation from component list.");

            int propkey = PropertyInformation.PropertyConveyanceLinks.PropertyKey;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
            if (grdState == null) return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");

            GridState.GridRowCollection rows = null;
            if (grdState.AddedRows.Count > 0)
            {
                blnNewRow = true;
                rows = grdState.AddedRows;
            }
            else if (grdState.UpdatedRows.Count > 0)
                rows = grdState.UpdatedRows;

            try
            {
                // When the grid has neither added nor updated rows, rows is null and this loop
                // throws. The catch below reports it.
                foreach (GridState.GridRow row in rows)
                {
                    IPropertyConveyanceLink link = (IPropertyConveyanceLink)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyConveyanceLink", null, this.CurrentUser);
                    link.PropertyKey.PropertyKey = propkey;

                    IPropertyConveyance conveyance = (IPropertyConveyance)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyConveyance", null, this.CurrentUser);
                    if (conveyance == null)
                        return new Result(100, ResultSeverity.Error, "Could not create new component Welririx.Property.PropertyConveyance");

                    // A failed SetProperty returns at once. Rows handled earlier in this call have
                    // already been committed.
                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        string bind = cell.Column.Bind;
                        ResultObject = link.SetProperty(bind, cell.Value);
                        if (!ResultObject.IsSuccess)
                            return ResultObject;
                    }

                    //make sure we don't have a duplicate ID
                    foreach (IPropertyConveyanceLink item in PropertyInformation.PropertyConveyanceLinks)
                    {
                        // New rows may not reuse any loaded conveyance ID. Updated rows may keep
                        // their own ID but may not take the ID held by a different conveyance key.
                        if (blnNewRow)
                        {
                            if (link.ConveyanceKey.PropertyConveyanceID == item.ConveyanceKey.PropertyConveyanceID)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description must be unique " + link.ConveyanceKey.PropertyConveyanceID);
                        }
                        else
                        {
                            if (link.ConveyanceKey.PropertyConveyanceID == item.ConveyanceKey.PropertyConveyanceID && link.ConveyanceKey.PropertyConveyanceKey != item.ConveyanceKey.PropertyConveyanceKey)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description must be unique " + link.ConveyanceKey.PropertyConveyanceID);
                        }
                    }                   

                    // The conveyance transaction covers only this Add or Update. A failure rolls
                    // it back and returns before the link is touched.
                    link.ConveyanceKey.BeginTransaction();
                    if (blnNewRow)
                        ResultObject = link.ConveyanceKey.Add();
                    else
                        ResultObject = link.ConveyanceKey.Update();

                    if (ResultObject.IsSuccess)
                    {
                        ResultObject = link.ConveyanceKey.CommitTransaction();
                    }
                    else
                    {
                        link.ConveyanceKey.RollBackTransaction();
                        return ResultObject;
                    }

                    // If the link insert fails, the conveyance committed just above is deleted
                    // again, so a new conveyance is not left without its link.
                    if (blnNewRow)
                    {
                        link.BeginTransaction();
                        ResultObject = link.Add();

                        if (ResultObject.IsSuccess)
                        {
                            ResultObject = link.CommitTransaction();
                        }
                        else
                        {
                            link.RollBackTransaction();
                            link.ConveyanceKey.Delete();
                            return ResultObject;
                        }
                    }
                }

                // Reloads the conveyance links and refreshes the grid once all rows are written.
                PropertyInformation.PropertyConveyanceLinks.Load();
                grdState.Refresh(true);
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
                PropertyInformation.RollBackTransaction();
                ResultObject = new Result(100, ResultSeverity.Error, ex);
            }

            return ResultObject;
        }

        /// <summary>
        /// Handles pressure vessel rows with the same flow as the other add methods. The link
        /// collection here is PropertyVesselLinkLinks, the child is reached through VesselKey, and
        /// uniqueness compares PropertyVesselID. The error text names Description/Version.
        /// </summary>
        private Welririx.Core.Result addPressureVesselRow()
        {
            Welririx.Core.Result ResultObject = Welririx.Core.Result.Success;

            bool blnNewRow = false;
            IPropertyInformation PropertyInformation = (IPropertyInformation)this.CompList.GetByID(CompListID);
            if (PropertyInformation == null)
                return new Welririx.Core.Result(100, ResultSeverity.Error, "Could not load PropertyInformation from component list.");


            // Property key for every new vessel link, read from the vessel link collection.
            int propkey = PropertyInformation.PropertyVesselLinkLinks.PropertyKey;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
            if (grdState == null) return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");

            GridState.GridRowCollection rows = null;
            if (grdState.AddedRows.Count > 0)
            {
                blnNewRow = true;
                rows = grdState.AddedRows;
            }
            else if (grdState.UpdatedRows.Count > 0)
                rows = grdState.UpdatedRows;

            try
            {
                // Each row is saved on its own. A failure in row three leaves rows one and two
                // written, and returns without the reload and refresh below.
                foreach (GridState.GridRow row in rows)
                {
                    IPropertyVesselLink link = (IPropertyVesselLink)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyVesselLink", null, this.CurrentUser);
                    link.PropertyKey.PropertyKey = propkey;

                    IPropertyVessels vessel = (IPropertyVessels)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyVessels", null, this.CurrentUser);
                    if (vessel == null)
                        return new Result(100, ResultSeverity.Error, "Could not create new component Welririx.Property.PropertyVessels");

                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        string bind = cell.Column.Bind;
                        ResultObject = link.SetProperty(bind, cell.Value);
                        if (!ResultObject.IsSuccess)
                            return ResultObject;
                    }

                    //make sure we don't have a duplicate ID
                    foreach (IPropertyVesselLink item in PropertyInformation.PropertyVesselLinkLinks)
                    {
                        // Example: loaded vessel IDs "V1" and "V2". A new row "V1" fails. An
                        // updated row with key 4 and ID "V2" passes only if key 4 is the one
                        // already holding "V2".
                        if (blnNewRow)
                        {
                            if (link.VesselKey.PropertyVesselID == item.VesselKey.PropertyVesselID)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description/Version must be unique " + link.VesselKey.PropertyVesselID);
                        }
                        else
                        {
                            if (link.VesselKey.PropertyVesselID == item.VesselKey.PropertyVesselID && link.VesselKey.PropertyVesselKey != item.VesselKey.PropertyVesselKey)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description/Version must be unique " + link.VesselKey.PropertyVesselID); 
                        }
                    }
                    
                    // The vessel is added or updated and committed on its own before the link is
                    // inserted.
                    link.VesselKey.BeginTransaction();
                    if (blnNewRow)
                        ResultObject = link.VesselKey.Add();
                    else
                        ResultObject = link.VesselKey.Update();

                    if (ResultObject.IsSuccess)
                    {
                        ResultObject = link.VesselKey.CommitTransaction();
                    }
                    else
                    {
                        link.VesselKey.RollBackTransaction();
                        return ResultObject;
                    }

                    // Only new rows get a new link. On a failed insert, the link transaction is
                    // rolled back and the vessel just committed is deleted.
                    if (blnNewRow)
                    {
                        link.BeginTransaction();
                        ResultObject = link.Add();

                        if (ResultObject.IsSuccess)
                        {
                            ResultObject = link.CommitTransaction();
                        }
                        else
                        {
                            link.RollBackTransaction();
                            link.VesselKey.Delete();
                            return ResultObject;
                        }
                    }
                }

                // Reload and refresh happen after the whole loop, so the duplicate check inside
                // the loop compares against the collection as it was at the start of this call.
                PropertyInformation.PropertyVesselLinkLinks.Load();
                grdState.Refresh(true);
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
                PropertyInformation.RollBackTransaction();
                ResultObject = new Result(100, ResultSeverity.Error, ex);
            }

            return ResultObject;
        }

        /// <summary>
        /// Saves facade rows with the same flow: link per row, cell copy by binding, ID check
        /// against PropertyFacadeLinks, facade add or update, link insert for added rows, then
        /// reload and refresh.
        /// </summary>
        private Welririx.Core.Result addFacadeRow()
        {
            Welririx.Core.Result ResultObject = Welririx.Core.Result.Success;

            bool blnNewRow = false;
            IPropertyInformation PropertyInformation = (IPropertyInformation)this.CompList.GetByID(CompListID);
            if (PropertyInformation == null)
                return new Welririx.Core.Result(100, ResultSeverity.Error, "Could not load PropertyInformation from component list.");

            // Key of the property the new facade links are tied to.
            int propkey = PropertyInformation.PropertyFacadeLinks.PropertyKey;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
            if (grdState == null) return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");

            GridState.GridRowCollection rows = null;
            if (grdState.AddedRows.Count > 0)
            {
                blnNewRow = true;
                rows = grdState.AddedRows;
            }
            else if (grdState.UpdatedRows.Count > 0)
                rows = grdState.UpdatedRows;

            try
            {
                // rows is either every added row or every updated row, never a mix of both.
                foreach (GridState.GridRow row in rows)
                {
                    IPropertyFacadeLink link = (IPropertyFacadeLink)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyFacadeLink", null, this.CurrentUser);
                    link.PropertyKey.PropertyKey = propkey;

                    IPropertyFacade facade = (IPropertyFacade)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyFacade", null, this.CurrentUser);
                    if (facade == null)
                        return new Result(100, ResultSeverity.Error, "Could not create new component Welririx.Property.PropertyFacade");

                    // Column Bind values must name properties reachable from the link, such as the
                    // facade's own fields through FacadeKey. Otherwise SetProperty fails and the
                    // row stops.
                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        string bind = cell.Column.Bind;
                        ResultObject = link.SetProperty(bind, cell.Value);
                        if (!ResultObject.IsSuccess)
                            return ResultObject;
                    }

                    //make sure we don't have a duplicate ID
                    foreach (IPropertyFacadeLink item in PropertyInformation.PropertyFacadeLinks)
                    {
                        // Because the check runs after the cells are copied, it compares the ID
                        // the user typed with the IDs of the loaded facades.
                        if (blnNewRow)
                        {
                            if (link.FacadeKey.PropertyFacadeID == item.FacadeKey.PropertyFacadeID)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description/Version must be unique " + link.FacadeKey.PropertyFacadeID);
                        }
                        else
                        {
                            if (link.FacadeKey.PropertyFacadeID == item.FacadeKey.PropertyFacadeID && link.FacadeKey.PropertyFacadeKey != item.FacadeKey.PropertyFacadeKey)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description/Version must be unique " + link.FacadeKey.PropertyFacadeID); 
                        }
                    }                    

                    // The facade's own transaction is begun, used and committed or rolled back
                    // before the link's.
                    link.FacadeKey.BeginTransaction();
                    if (blnNewRow)
                        ResultObject = link.FacadeKey.Add();
                    else
                        ResultObject = link.FacadeKey.Update();

                    if (ResultObject.IsSuccess)
                    {
                        ResultObject = link.FacadeKey.CommitTransaction();
                    }
                    else
                    {
                        link.FacadeKey.RollBackTransaction();
                        return ResultObject;
                    }

                    // A failed link insert undoes the new facade by deleting it after the link
                    // rollback, then returns the link's failure.
                    if (blnNewRow)
                    {
                        link.BeginTransaction();
                        ResultObject = link.Add();

                        if (ResultObject.IsSuccess)
                        {
                            ResultObject = link.CommitTransaction();
                        }
                        else
                        {
                            link.RollBackTransaction();
                            link.FacadeKey.Delete();
                            return ResultObject;
                        }
                    }
                }

                // Runs only when every row passed, bringing the facade links and grid state up to
                // date.
                PropertyInformation.PropertyFacadeLinks.Load();
                grdState.Refresh(true);
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
                PropertyInformation.RollBackTransaction();
                ResultObject = new Result(100, ResultSeverity.Error, ex);
            }

            return ResultObject;
        }

        /// <summary>
        /// Saves equipment rows with the same flow as the other add methods. The link collection is
        /// PropertyEquipLinks, and the child is reached through EquipKey, with PropertyEquipmentID
        /// and PropertyEquipmentKey used in the uniqueness test.
        /// </summary>
        private Welririx.Core.Result addEquipmentRow()
        {
            Welririx.Core.Result ResultObject = Welririx.Core.Result.Success;

            bool blnNewRow = false;
            IPropertyInformation PropertyInformation = (IPropertyInformation)this.CompList.GetByID(CompListID);
            if (PropertyInformation == null)
                return new Welririx.Core.Result(100, ResultSeverity.Error, "Could not load PropertyInformation from component list.");

            // The property key stamped on each new equipment link comes from the equipment link
            // collection.
            int propkey = PropertyInformation.PropertyEquipLinks.PropertyKey;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
            if (grdState == null) return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");

            GridState.GridRowCollection rows = null;
            if (grdState.AddedRows.Count > 0)
            {
                blnNewRow = true;
                rows = grdState.AddedRows;
            }
            else if (grdState.UpdatedRows.Count > 0)
                rows = grdState.UpdatedRows;

            try
            {
                // Each equipment row gets its own link, transaction and commit.
                foreach (GridState.GridRow row in rows)
                {
                    IPropertyEquipLink link = (IPropertyEquipLink)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyEquipLink", null, this.CurrentUser);
                    link.PropertyKey.PropertyKey = propkey;

                    IPropertyEquipment equipment = (IPropertyEquipment)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyEquipment", null, this.CurrentUser);
                    if (equipment == null)
                        return new Result(100, ResultSeverity.Error, "Could not create new component Welririx.Property.PropertyEquipment");

                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        string bind = cell.Column.Bind;
                        ResultObject = link.SetProperty(bind, cell.Value);
                        if (!ResultObject.IsSuccess)
                            return ResultObject;
                    }

                    //make sure we don't have a duplicate ID
                    foreach (IPropertyEquipLink item in PropertyInformation.PropertyEquipLinks)
                    {
                        // New rows clash with any loaded equipment ID. Updated rows clash only
                        // with an entry that has the same ID and a different PropertyEquipmentKey.
                        if (blnNewRow)
                        {
                            if (link.EquipKey.PropertyEquipmentID == item.EquipKey.PropertyEquipmentID)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description must be unique " + link.EquipKey.PropertyEquipmentID);
                        }
                        else
                        {
                            if (link.EquipKey.PropertyEquipmentID == item.EquipKey.PropertyEquipmentID && link.EquipKey.PropertyEquipmentKey != item.EquipKey.PropertyEquipmentKey)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description must be unique " + link.EquipKey.PropertyEquipmentID); 
                        }
                    }
                   
                    // Equipment is committed before its link is added, so the link step sees
                    // equipment that already exists.
                    link.EquipKey.BeginTransaction();
                    if (blnNewRow)
                        ResultObject = link.EquipKey.Add();
                    else
                        ResultObject = link.EquipKey.Update();

                    if (ResultObject.IsSuccess)
                    {
                        ResultObject = link.EquipKey.CommitTransaction();
                    }
                    else
                    {
                        link.EquipKey.RollBackTransaction();
                        return ResultObject;
                    }

                    // Link insert for new equipment rows. On failure, the equipment committed
                    // above is deleted and the failure returned.
                    if (blnNewRow)
                    {
                        link.BeginTransaction();
                        ResultObject = link.Add();

                        if (ResultObject.IsSuccess)
                        {
                            ResultObject = link.CommitTransaction();
                        }
                        else
                        {
                            link.RollBackTransaction();
                            link.EquipKey.Delete();
                            return ResultObject;
                        }
                    }
                }

                // Reload and refresh after all equipment rows succeed.
                PropertyInformation.PropertyEquipLinks.Load();
                grdState.Refresh(true);
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
                PropertyInformation.RollBackTransaction();
                ResultObject = new Result(100, ResultSeverity.Error, ex);
            }

            return ResultObject;
        }

        /// <summary>
        /// Saves crane/derrick rows. It follows the same flow, using PropCraneDerrickLinks and the
        /// CraneDerrickKey child, whose ID property is CraneDerrickID and whose key is
        /// PropertyCraneDerrickKey.
        /// </summary>
        private Welririx.Core.Result addCraneDerrickRow()
        {
            Welririx.Core.Result ResultObject = Welririx.Core.Result.Success;

            bool blnNewRow = false;
            IPropertyInformation PropertyInformation = (IPropertyInformation)this.CompList.GetByID(CompListID);
            if (PropertyInformation == null)
                return new Welririx.Core.Result(100, ResultSeverity.Error, "Could not load PropertyInformation from component list.");

            // Note the collection name PropCraneDerrickLinks, shared with InitialLoad's path and
            // deleteCraneDerrickRow.
            int propkey = PropertyInformation.PropCraneDerrickLinks.PropertyKey;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
            if (grdState == null) return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");

            GridState.GridRowCollection rows = null;
            if (grdState.AddedRows.Count > 0)
            {
                blnNewRow = true;
                rows = grdState.AddedRows;
            }
            else if (grdState.UpdatedRows.Count > 0)
                rows = grdState.UpdatedRows;

            try
            {
                // A crane/derrick row is handled in the same order as the other kinds: copy cells,
                // check the ID, save the child, then add the link for new rows.
                foreach (GridState.GridRow row in rows)
                {
                    IPropCraneDerrickLink link = (IPropCraneDerrickLink)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropCraneDerrickLink", null, this.CurrentUser);
                    link.PropertyKey.PropertyKey = propkey;

                    IPropertyCraneDerrick craneDerrick = (IPropertyCraneDerrick)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyCraneDerrick", null, this.CurrentUser);
                    if (craneDerrick == null)
                        return new Result(100, ResultSeverity.Error, "Could not create new component Welririx.Property.PropertyCraneDerrick");

                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        string bind = cell.Column.Bind;
                        ResultObject = link.SetProperty(bind, cell.Value);
                        if (!ResultObject.IsSuccess)
                            return ResultObject;
                    }

                    //make sure we don't have a duplicate ID
                    foreach (IPropCraneDerrickLink item in PropertyInformation.PropCraneDerrickLinks)
                    {
                        // Example: loaded IDs "C1" and "C2". A new "C2" returns the error. An edit
                        // of key 3 keeping "C1" passes when key 3 is the entry holding "C1".
                        if (blnNewRow)
                        {
                            if (link.CraneDerrickKey.CraneDerrickID == item.CraneDerrickKey.CraneDerrickID)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description must be unique " + link.CraneDerrickKey.CraneDerrickID);
                        }
                        else
                        {
                            if (link.CraneDerrickKey.CraneDerrickID == item.CraneDerrickKey.CraneDerrickID && link.CraneDerrickKey.PropertyCraneDerrickKey != item.CraneDerrickKey.PropertyCraneDerrickKey)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description must be unique " + link.CraneDerrickKey.CraneDerrickID); 
                        }
                    }
                    
                    // The crane/derrick transaction wraps only the Add or Update of the child
                    // record.
                    link.CraneDerrickKey.BeginTransaction();
                    if (blnNewRow)
                        ResultObject = link.CraneDerrickKey.Add();
                    else
                        ResultObject = link.CraneDerrickKey.Update();

                    if (ResultObject.IsSuccess)
                    {
                        ResultObject = link.CraneDerrickKey.CommitTransaction();
                    }
                    else
                    {
                        link.CraneDerrickKey.RollBackTransaction();
                        return ResultObject;
                    }

                    // New rows only: the link is inserted in its own transaction, and a failure
                    // deletes the crane/derrick committed above.
                    if (blnNewRow)
                    {
                        link.BeginTransaction();
                        ResultObject = link.Add();

                        if (ResultObject.IsSuccess)
                        {
                            ResultObject = link.CommitTransaction();
                        }
                        else
                        {
                            link.RollBackTransaction();
                            link.CraneDerrickKey.Delete();
                            return ResultObject;
                        }
                    }
                }

                // Reload of PropCraneDerrickLinks and grid refresh after a fully successful loop.
                PropertyInformation.PropCraneDerrickLinks.Load();
                grdState.Refresh(true);
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
                PropertyInformation.RollBackTransaction();
                ResultObject = new Result(100, ResultSeverity.Error, ex);
            }

            return ResultObject;
        }

        /// <summary>
        /// Saves material rows with the same flow, using PropertyMaterialLinks, the MaterialKey
        /// child, PropertyMaterialID for uniqueness and PropertyMaterialKey to tell an entry from
        /// itself.
        /// </summary>
        private Welririx.Core.Result addMaterialRow()
        {
            Welririx.Core.Result ResultObject = Welririx.Core.Result.Success;

            bool blnNewRow = false;
            IPropertyInformation PropertyInformation = (IPropertyInformation)this.CompList.GetByID(CompListID);
            if (PropertyInformation == null)
                return new Welririx.Core.Result(100, ResultSeverity.Error, "Could not load PropertyInformation from component list.");

            // The property key for every new material link comes from the material link
            // collection.
            int propkey = PropertyInformation.PropertyMaterialLinks.PropertyKey;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
            if (grdState == null) return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");

            GridState.GridRowCollection rows = null;
            if (grdState.AddedRows.Count > 0)
            {
                blnNewRow = true;
                rows = grdState.AddedRows;
            }
            else if (grdState.UpdatedRows.Count > 0)
                rows = grdState.UpdatedRows;

            try
            {
                // Rows are processed in the order the grid state lists them. The first failure
                // stops the loop and returns.
                foreach (GridState.GridRow row in rows)
                {
                    IPropertyMaterialLink link = (IPropertyMaterialLink)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyMaterialLink", null, this.CurrentUser);
                    link.PropertyKey.PropertyKey = propkey;

                    IPropertyMaterial material = (IPropertyMaterial)Welririx.Core.ServerApplication.NewComponent("Welririx.Property.PropertyMaterial", null, this.CurrentUser);
                    if (material == null)
                        return new Result(100, ResultSeverity.Error, "Could not create new component Welririx.Property.PropertyMaterial");

                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        string bind = cell.Column.Bind;
                        ResultObject = link.SetProperty(bind, cell.Value);
                        if (!ResultObject.IsSuccess)
                            return ResultObject;
                    }

                    //make sure we don't have a duplicate ID
                    foreach (IPropertyMaterialLink item in PropertyInformation.PropertyMaterialLinks)
                    {
                        // New material rows must carry an ID not yet in the loaded links. Updated
                        // rows may keep their own.
                        if (blnNewRow)
                        {
                            if (link.MaterialKey.PropertyMaterialID == item.MaterialKey.PropertyMaterialID)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description must be unique " + link.MaterialKey.PropertyMaterialID);
                        }
                        else
                        {
                            if (link.MaterialKey.PropertyMaterialID == item.MaterialKey.PropertyMaterialID && link.MaterialKey.PropertyMaterialKey != item.MaterialKey.PropertyMaterialKey)
                                return new Welririx.Core.Result(100, ResultSeverity.Error, "Description must be unique " + link.MaterialKey.PropertyMaterialID); 
                        }
                    }
                   
                    // The material is saved in its own transaction before any link work.
                    link.MaterialKey.BeginTransaction();
                    if (blnNewRow)
                        ResultObject = link.MaterialKey.Add();
                    else
                        ResultObject = link.MaterialKey.Update();

                    if (ResultObject.IsSuccess)
                    {
                        ResultObject = link.MaterialKey.CommitTransaction();
                    }
                    else
                    {
                        link.MaterialKey.RollBackTransaction();
                        return ResultObject;
                    }

                    // For new rows the material link is inserted next. If that fails, the material
                    // is deleted again and the failure returned.
                    if (blnNewRow)
                    {
                        link.BeginTransaction();
                        ResultObject = link.Add();

                        if (ResultObject.IsSuccess)
                        {
                            ResultObject = link.CommitTransaction();
                        }
                        else
                        {
                            link.RollBackTransaction();
                            link.MaterialKey.Delete();
                            return ResultObject;
                        }
                    }
                }

                // Reloads material links and refreshes the grid when every row has been written.
                PropertyInformation.PropertyMaterialLinks.Load();
                grdState.Refresh(true);
            }
            catch (System.Exception ex)
            {
                this.OpenErrorBox(ex);
                PropertyInformation.RollBackTransaction();
                ResultObject = new Result(100, ResultSeverity.Error, ex);
            }

            return ResultObject;
        }

        /// <summary>
        /// Removes the occupancies whose keys the grid reports as deleted. Each deleted key is
        /// turned into text and parsed as an int, then compared with the occupancy key of every
        /// loaded link. A match deletes the link in one transaction, then the occupancy in another.
        /// Keys with no matching link are skipped without error. With no deleted keys, Success is
        /// returned. Otherwise the result is that of the last step run.
        /// </summary>
        private Welririx.Core.Result deleteOccupancyRow()
        {
            Welririx.Core.Result resultObj = Welririx.Core.Result.Success;

            IPropertyInformation propInfo = (IPropertyInformation)this.CompList.GetByID(CompListID);
            IPropertyOccupancyLinkCollection links = propInfo.PropertyOccupancyLinks;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");                                   
            // DeletedKeys holds the keys of rows removed in the grid. Example: boxed 12 and 15
            // become "12" and "15", and are then parsed back to 12 and 15 for the comparison.
            ArrayList deleted = grdState.DeletedKeys;

            for (int i = 0; i < deleted.Count; i++)
            {
                // int.Parse runs once per link in the loop below. A key whose text is not an
                // integer throws FormatException, which leaves this method unhandled here.
                string key = deleted[i].ToString();

                foreach (IPropertyOccupancyLink item in links)
                {
                    if (item.OccupancyKey.PropertyOccupancyKey == int.Parse(key))
                    {
                        // The occupancy is kept in a local before the link is deleted, so it can
                        // still be deleted afterwards.
                        IPropertyOccupancy occupancy = item.OccupancyKey;

                        item.ProcessCollectionsRecursively = true;
                        item.BeginTransaction();
                        resultObj = item.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += item.CommitTransaction();
                        else
                        {
                            item.RollBackTransaction();
                            return resultObj;
                        }

                        // resultObj is reset to the begin result, so the link's commit result is
                        // dropped once the occupancy step starts.
                        resultObj = occupancy.BeginTransaction();
                        // A failed link or occupancy delete is rolled back and returned at once.
                        resultObj += occupancy.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += occupancy.CommitTransaction();
                        else
                        {
                            occupancy.RollBackTransaction();
                            return resultObj;
                        }
                    }
                }
            }
           
            return resultObj;
        }

        /// <summary>
        /// Same order as deleteOccupancyRow: link first, then the conveyance; a failed delete
        /// is rolled back and returned.
        /// </summary>
        private Welririx.Core.Result deleteConveyanceRow()
        {
            // Starts as Success, so an empty DeletedKeys list returns Success unchanged.
            Welririx.Core.Result resultObj = Welririx.Core.Result.Success;

            IPropertyInformation propInfo = (IPropertyInformation)this.CompList.GetByID(CompListID);
            IPropertyConveyanceLinkCollection links = propInfo.PropertyConveyanceLinks;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
                        
            ArrayList deleted = grdState.DeletedKeys;

            for (int i = 0; i < deleted.Count; i++)
            {
                string key = deleted[i].ToString();

                // Every loaded link is compared with the key. After a match the loop continues
                // over the rest of the collection, which is left as loaded.
                foreach (IPropertyConveyanceLink item in links)
                {
                    if (item.ConveyanceKey.PropertyConveyanceKey == int.Parse(key))
                    {
                        IPropertyConveyance conveyance = item.ConveyanceKey;

                        item.ProcessCollectionsRecursively = true;
                        item.BeginTransaction();
                        resultObj = item.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += item.CommitTransaction();
                        else
                        {
                            item.RollBackTransaction();
                            return resultObj;
                        }

                        // The conveyance delete result is combined with its begin result through
                        // Result's + operator before the IsSuccess test.
                        resultObj = conveyance.BeginTransaction();
                        resultObj += conveyance.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += conveyance.CommitTransaction();
                        else
                        {
                            conveyance.RollBackTransaction();
                            return resultObj;
                        }
                    }
                }
            }
           
            return resultObj;
        }

        /// <summary>
        /// Deletes pressure vessels for the grid's deleted keys. Each match is found through
        /// VesselKey.PropertyVesselKey in PropertyVesselLinkLinks, and the link is deleted before
        /// the vessel.
        /// </summary>
        private Welririx.Core.Result deletePressureVesselRow()
        {
            Welririx.Core.Result resultObj = Welririx.Core.Result.Success;

            IPropertyInformation propInfo = (IPropertyInformation)this.CompList.GetByID(CompListID);
            IPropertyVesselLinkCollection links = propInfo.PropertyVesselLinkLinks;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
                      
            ArrayList deleted = grdState.DeletedKeys;

            for (int i = 0; i < deleted.Count; i++)
            {
                string key = deleted[i].ToString();

                foreach (IPropertyVesselLink item in links)
                {
                    // Example: deleted key "8" matches the link whose vessel key is 8. That link
                    // is deleted and committed, then vessel 8 is deleted and committed.
                    if (item.VesselKey.PropertyVesselKey == int.Parse(key))
                    {
                        IPropertyVessels vessel = item.VesselKey;

                        item.ProcessCollectionsRecursively = true;
                        item.BeginTransaction();
                        resultObj = item.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += item.CommitTransaction();
                        else
                        {
                            item.RollBackTransaction();
                            return resultObj;
                        }

                        // The vessel step begins a new transaction only after the link's
                        // transaction has been committed.
                        resultObj = vessel.BeginTransaction();
                        resultObj += vessel.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += vessel.CommitTransaction();
                        else
                        {
                            vessel.RollBackTransaction();
                            return resultObj;
                        }
                    }
                }
            }
           
            return resultObj;
        }

        /// <summary>
        /// Deletes facades for the grid's deleted keys, link first and facade second. The first
        /// failure is rolled back and returned, leaving later keys unprocessed.
        /// </summary>
        private Welririx.Core.Result deleteFacadeRow()
        {
            Welririx.Core.Result resultObj = Welririx.Core.Result.Success;

            IPropertyInformation propInfo = (IPropertyInformation)this.CompList.GetByID(CompListID);
            IPropertyFacadeLinkCollection links = propInfo.PropertyFacadeLinks;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");                       
            ArrayList deleted = grdState.DeletedKeys;

            for (int i = 0; i < deleted.Count; i++)
            {
                string key = deleted[i].ToString();

                foreach (IPropertyFacadeLink item in links)
                {
                    // Matching uses the facade's key, not its ID, so two facades with the same ID
                    // never collide here.
                    if (item.FacadeKey.PropertyFacadeKey == int.Parse(key))
                    {
                        IPropertyFacade facade = item.FacadeKey;

                        item.ProcessCollectionsRecursively = true;
                        item.BeginTransaction();
                        resultObj = item.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += item.CommitTransaction();
                        else
                        {
                            item.RollBackTransaction();
                            return resultObj;
                        }

                        // A failed facade delete rolls back only the facade transaction. The link
                        // deleted just before has already been committed.
                        resultObj = facade.BeginTransaction();
                        resultObj += facade.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += facade.CommitTransaction();
                        else
                        {
                            facade.RollBackTransaction();
                            return resultObj;
                        }
                    }
                }
            }
           
            return resultObj;
        }

        /// <summary>
        /// Deletes equipment for the grid's deleted keys. Each match removes the link, then the
        /// equipment, in separate transactions.
        /// </summary>
        private Welririx.Core.Result deleteEquipmentRow()
        {
            Welririx.Core.Result resultObj = Welririx.Core.Result.Success;

            IPropertyInformation propInfo = (IPropertyInformation)this.CompList.GetByID(CompListID);
            IPropertyEquipLinkCollection links = propInfo.PropertyEquipLinks;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
                        
            ArrayList deleted = grdState.DeletedKeys;

            for (int i = 0; i < deleted.Count; i++)
            {
                string key = deleted[i].ToString();

                foreach (IPropertyEquipLink item in links)
                {
                    // Example: with deleted keys 5 and 9, key 5 is matched and handled first, then
                    // the scan of links starts again for 9.
                    if (item.EquipKey.PropertyEquipmentKey == int.Parse(key))
                    {
                        IPropertyEquipment equipment = item.EquipKey;

                        item.ProcessCollectionsRecursively = true;
                        item.BeginTransaction();
                        resultObj = item.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += item.CommitTransaction();
                        else
                        {
                            item.RollBackTransaction();
                            return resultObj;
                        }

                        // The begin and delete results are combined before the check, so a failed
                        // begin also leads to rollback and return.
                        resultObj = equipment.BeginTransaction();
                        resultObj += equipment.Delete();

                        if (resultObj.IsSuccess)
                        {
                            resultObj += equipment.CommitTransaction();
                            // Only this method drops the deleted item from the in-memory link
                            // collection, and only after both commits succeed; the other delete
                            // methods leave the collection as loaded. The loop stops there, as
                            // the collection it runs over has changed.
                            if (resultObj.IsSuccess)
                            {
                                links.Remove(item);
                                break;
                            }
                        }
                        else
                        {
                            equipment.RollBackTransaction();
                            return resultObj;
                        }
                    }
                }
            }                    

            return resultObj;
        }

        /// <summary>
        /// Deletes cranes/derricks for the grid's deleted keys, matched through
        /// CraneDerrickKey.PropertyCraneDerrickKey in PropCraneDerrickLinks. Each link is deleted
        /// before its child.
        /// </summary>
        private Welririx.Core.Result deleteCraneDerrickRow()
        {
            Welririx.Core.Result resultObj = Welririx.Core.Result.Success;

            IPropertyInformation propInfo = (IPropertyInformation)this.CompList.GetByID(CompListID);
            IPropCraneDerrickLinkCollection links = propInfo.PropCraneDerrickLinks;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
                       
            ArrayList deleted = grdState.DeletedKeys;

            for (int i = 0; i < deleted.Count; i++)
            {
                string key = deleted[i].ToString();

                foreach (IPropCraneDerrickLink item in links)
                {
                    // The deleted key is parsed again for every link compared, so an unparsable
                    // key throws on the first comparison.
                    if (item.CraneDerrickKey.PropertyCraneDerrickKey == int.Parse(key))
                    {
                        IPropertyCraneDerrick craneDerrick = item.CraneDerrickKey;

                        item.ProcessCollectionsRecursively = true;
                        item.BeginTransaction();
                        resultObj = item.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += item.CommitTransaction();
                        else
                        {
                            item.RollBackTransaction();
                            return resultObj;
                        }

                        // The child crane/derrick is deleted only after its link's delete has been
                        // committed.
                        resultObj = craneDerrick.BeginTransaction();
                        resultObj += craneDerrick.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += craneDerrick.CommitTransaction();
                        else
                        {
                            craneDerrick.RollBackTransaction();
                            return resultObj;
                        }
                    }
                }
            }
           
            return resultObj;
        }

        /// <summary>
        /// Deletes materials for the grid's deleted keys, in the same order: link delete and
        /// commit, then material delete and commit. Any failure is rolled back and returned at
        /// once.
        /// </summary>
        private Welririx.Core.Result deleteMaterialRow()
        {
            Welririx.Core.Result resultObj = Welririx.Core.Result.Success;

            IPropertyInformation propInfo = (IPropertyInformation)this.CompList.GetByID(CompListID);
            IPropertyMaterialLinkCollection links = propInfo.PropertyMaterialLinks;

            GridState grdState = (GridState)this.GetControlValueContaining("gridProperty");
                                    
            ArrayList deleted = grdState.DeletedKeys;

            for (int i = 0; i < deleted.Count; i++)
            {
                string key = deleted[i].ToString();

                foreach (IPropertyMaterialLink item in links)
                {
                    // A deleted key matching no loaded material link is passed over without any
                    // result change.
                    if (item.MaterialKey.PropertyMaterialKey == int.Parse(key))
                    {
                        IPropertyMaterial material = item.MaterialKey;

                        item.ProcessCollectionsRecursively = true;
                        item.BeginTransaction();
                        resultObj = item.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += item.CommitTransaction();
                        else
                        {
                            item.RollBackTransaction();
                            return resultObj;
                        }

                        // The material transaction result replaces the earlier link result, so the
                        // returned value reflects the last material handled.
                        resultObj = material.BeginTransaction();
                        resultObj += material.Delete();

                        if (resultObj.IsSuccess)
                            resultObj += material.CommitTransaction();
                        else
                        {
                            material.RollBackTransaction();
                            return resultObj;
                        }
                    }
                }
            }
           
            // The returned value is Success when there were no deleted keys or no matches.
            // Otherwise it is the combined result of the last child commit.
            return resultObj;

        }

    }
}
