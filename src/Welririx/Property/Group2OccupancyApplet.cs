/*
 * Runs a detail screen listing one property group's linked items of a single kind, picked by an
 * action string: occupancies, pressure vessels, conveyances, facades, equipment, cranes/derricks
 * or materials. InitViewEx checks the user's right for the action and stores the action in page
 * state. It then registers the matching collection in CompList under one shared ID and loads it
 * for the given group key. InitialLoad fills the grid through PropertyAppletCommon, and
 * OnRowAddRule and OnRowDeleteRule send grid edits to per-kind add and delete methods. Those
 * methods fetch the same registered collection and read the grid state, so InitViewEx must have
 * run first.
 */
using System;
using System.Collections.Generic;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Core;

namespace Welririx.Property
{
	/// <summary>
	/// Group2OccupancyApplet performs all logic for the GROUP2 OCCUPANCY screen.
	/// </summary>
	public class Group2OccupancyApplet : Welririx.UI.Web.BrowserDetailApplet
	{
		/// <summary>
		/// ID under which InitViewEx registers the single collection for the current action in
		/// CompList. LoadGroup and each add and delete handler fetch it back with GetByID, so they
		/// all work on that one collection.
		/// </summary>
		const string CompListID = "PO";

		/// <summary>
		/// Right numbers passed to HasRight in InitViewEx, one per kind of item. ViewCrane guards
		/// both crane action strings.
		/// </summary>
		const int ViewConveyance = 3140;
		const int ViewCrane = 3143;
		const int ViewEquipment = 3146;
		const int ViewFacade = 3149;
		const int ViewMaterial = 3152;
		const int ViewOccupancy = 3154;
		const int ViewPressureVessel = 3158;

		protected override string PageUrl
		{
			get
			{
				// Path of the user control that renders this screen, built by appending the
				// control file name to the base PagePath.
				return this.PagePath + "/PropertyDetailPanel.ascx";
			}
		}

		/// <summary>
		/// This is kept in state rather than a field so it survives postbacks. InitialLoad,
		/// LoadGroup and the grid add and delete handlers all branch on it, so it must be set
		/// before any of them run.
		/// </summary>
		protected string Action
		{
			set { SaveStateValue("Action", value); }
			get { return (string)GetStateValue("Action"); }
		}

		#region Overridden Methods

		/// <summary>
		/// Clears Action from state along with the base class's values, so a later use of the
		/// applet does not branch on a stale action.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("Action");
		}

		/// <summary>
		/// Sets the default values when creating a new property.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			// Adds nothing of its own; the defaults and the result are whatever the base class
			// produces.
			return base.SetDefaultValues();
		}

		/// <summary>
		/// Load screen based on screen state
		/// </summary>
		public Result InitViewEx(object key, string strUccControl, string action)
		{
			// result stays Success when a rights check fails. A denied user sees the message box,
			// and the method reports success without registering a collection or calling
			// base.InitViewEx.
			Result result = Result.Success;

			//Check user/group rights
			if (action == "Group2Conveyance" && !this.HasRight(ViewConveyance))
			{
				OpenMessageBox("You do not have permission to View Conveyances.");
				return result; //don't load the applet
			}

			// Both crane action strings need the same right. The checks run in order, and the
			// first failing one ends the method.
			if ((action == "Group2CraneDerrick" || action == "Group2Cranes") && !this.HasRight(ViewCrane))
			{
				OpenMessageBox("You do not have permission to View Cranes / Derricks.");
				return result; //don't load the applet
			}

			if (action == "Group2Equipment" && !this.HasRight(ViewEquipment))
			{
				OpenMessageBox("You do not have permission to View Equipment.");
				return result; //don't load the applet
			}

			if (action == "Group2Facade" && !this.HasRight(ViewFacade))
			{
				OpenMessageBox("You do not have permission to View Facades.");
				return result; //don't load the applet
			}

			if (action == "Group2Material" && !this.HasRight(ViewMaterial))
			{
				OpenMessageBox("You do not have permission to View Materials.");
				return result; //don't load the applet
			}

			if (action == "Group2Occupancy" && !this.HasRight(ViewOccupancy))
			{
				OpenMessageBox("You do not have permission to View Occupancies.");
				return result; //don't load the applet
			}

			if (action == "Group2PressureVessel" && !this.HasRight(ViewPressureVessel))
			{
				OpenMessageBox("You do not have permission to View Pressure Vessels.");
				return result; //don't load the applet
			}

			// Saved only once the rights check passed, as the grid rules act on it later.
			Action = action;

			// Registers one collection type per recognised action, all under CompListID. An action
			// that matches no branch registers nothing, and LoadGroup, InitialLoad and the grid
			// handlers then match no branch either.
			if (Action == "Group2Occupancy")
			{
				CompList.Add("Welririx.Property.GroupOccupancyLinkCollection", CompListID);
			}
			else if (Action == "Group2PressureVessel")
			{
				CompList.Add("Welririx.Property.GroupVesselLinkCollection", CompListID);
			}
			else if (Action == "Group2Conveyance")
			{
				CompList.Add("Welririx.Property.GroupConveyanceLinkCollection", CompListID);
			}
			else if (Action == "Group2Facade")
			{
				CompList.Add("Welririx.Property.GroupFacadeCollection", CompListID);
			}
			else if (Action == "Group2Equipment")
			{
				CompList.Add("Welririx.Property.GroupEquipmentCollection", CompListID);
			}
			else if (Action == "Group2Cranes")
			{
				CompList.Add("Welririx.Property.GroupCraneDerrickCollection", CompListID);
			}
			else if (Action == "Group2Material")
			{
				CompList.Add("Welririx.Property.GroupMaterialLinkCollection", CompListID);
			}

			// A null key skips loading. An int key loads only when it is above 1: key 5 calls
			// LoadGroup(5), while 0 or 1 loads nothing. Any other object is read as an occupancy
			// link collection for its GroupKey.
			if (key != null)
			{
				if (key is int)
				{
					if ((int)key > 1)
					{
						result = LoadGroup((int)key);
					}
				}
				else
				{
					// Any key that is not an occupancy link collection makes the cast throw. The
					// exception is swallowed, groupKey stays 0, and nothing is loaded.
					int groupKey = 0;
					try
					{
						groupKey = ((IGroupOccupancyLinkCollection)key).GroupKey;
					}
					catch (Exception)
					{ }

					// result is still Success at this point, so only groupKey decides, with the
					// same above-1 rule as the int case.
					if (result.IsSuccess && groupKey > 1)
					{
						result = LoadGroup(groupKey);
					}
				}
			}

			// This overwrites any failure result from LoadGroup, so the method reports only the
			// base initialisation outcome.
			result = base.InitViewEx(key, strUccControl);
			return result;
		}

		protected override Result InitialLoad(string ID)
		{
			// Stays Success when Action matches no branch, leaving the grid untouched.
			Result result = Result.Success;
			Grid propertyGrid = (Grid)FindControl("gridProperty");

			if (Action == "Group2Occupancy")
			{
				// Each loader gets the collection ID, the component type name for one grid row,
				// and a property name that differs per kind. The loader's Result is returned
				// unchanged.
				result = common.loadOccupancyGrid(CompListID, "Welririx.Property.GroupOccupancyLink", "OccupancyKey", propertyGrid);
			}
			else if (Action == "Group2Conveyance")
			{
				result = common.loadConveyanceGrid(CompListID, "Welririx.Property.GroupConveyanceLink", "Conveyance", propertyGrid);
			}
			else if (Action == "Group2PressureVessel")
			{
				result = common.loadPressureVesselGrid(CompListID, "Welririx.Property.GroupVesselLink", "VesselKey", propertyGrid);
			}
			else if (Action == "Group2Facade")
			{
				result = common.loadFacadeGrid(CompListID, "Welririx.Property.GroupFacade", "Facade", propertyGrid);
			}
			else if (Action == "Group2Equipment")
			{
				result = common.loadEquipmentGrid(CompListID, "Welririx.Property.GroupEquipment", "Equipment", propertyGrid);
			}
			else if (Action == "Group2Cranes")
			{

				result = common.loadCraneDerrickGrid(CompListID, "Welririx.Property.GroupCraneDerrick", "CraneDerrick", propertyGrid);
			}
			else if (Action == "Group2Material")
			{
				result = common.loadMaterialGrid(CompListID, "Welririx.Property.GroupMaterialLink", "Material", propertyGrid);
			}

			return result;
		}

		/// <summary>
		/// Points the registered collection at groupKey and loads it. Occupancy and vessel
		/// collections take the key through GroupKey, the others through Group, which is why each
		/// branch casts to its own interface. It relies on InitViewEx having already registered the
		/// collection for this same Action. The result is Success unless a call throws.
		/// </summary>
		private Result LoadGroup(int groupKey)
		{
			Result result = Result.Success;
			if (Action == "Group2Occupancy")
			{
				IGroupOccupancyLinkCollection links = (IGroupOccupancyLinkCollection)CompList.GetByID(CompListID);
				// Recursive processing is switched on, and the group key is set, before LoadByKey
				// is called.
				links.ProcessCollectionsRecursively = true;
				links.GroupKey = groupKey;
				links.LoadByKey();
			}
			else if (Action == "Group2PressureVessel")
			{
				IGroupVesselLinkCollection links = (IGroupVesselLinkCollection)CompList.GetByID(CompListID);
				links.ProcessCollectionsRecursively = true;
				links.GroupKey = groupKey;
				links.LoadByKey();
			}
			else if (Action == "Group2Conveyance")
			{
				IGroupConveyanceLinkCollection links = (IGroupConveyanceLinkCollection)CompList.GetByID(CompListID);
				links.ProcessCollectionsRecursively = true;
				links.Group = groupKey;
				links.LoadByKey();
			}
			else if (Action == "Group2Facade")
			{
				IGroupFacadeCollection links = (IGroupFacadeCollection)CompList.GetByID(CompListID);
				links.ProcessCollectionsRecursively = true;
				links.Group = groupKey;
				links.LoadByKey();
			}
			else if (Action == "Group2Equipment")
			{
				IGroupEquipmentCollection links = (IGroupEquipmentCollection)CompList.GetByID(CompListID);
				links.ProcessCollectionsRecursively = true;
				links.Group = groupKey;
				links.LoadByKey();
			}
			else if (Action == "Group2Cranes")
			{
				IGroupCraneDerrickCollection links = (IGroupCraneDerrickCollection)CompList.GetByID(CompListID);
				links.ProcessCollectionsRecursively = true;
				links.Group = groupKey;
				links.LoadByKey();
			}
			else if (Action == "Group2Material")
			{
				IGroupMaterialLinkCollection links = (IGroupMaterialLinkCollection)CompList.GetByID(CompListID);
				links.ProcessCollectionsRecursively = true;
				links.Group = groupKey;
				links.LoadByKey();
			}
			return result;
		}
		#endregion

		#region Grid Code
		/// <summary>
		/// One PropertyAppletCommon per applet instance; InitialLoad uses it for every kind of grid
		/// load.
		/// </summary>
		PropertyAppletCommon common = new PropertyAppletCommon();

		/// <summary>
		/// Grid's add row so user can add new rows the data.
		/// </summary>
		public Result OnRowAddRule()
		{
			// Sends the grid's pending added or updated rows to the add method for the stored
			// Action. With no matching action, nothing is saved and Success is returned.
			Result result = Result.Success;

			if (Action == "Group2Occupancy")
			{
				result = addOccupancyRow();
			}
			else if (Action == "Group2Conveyance")
			{
				result = addConveyanceRow();
			}
			else if (Action == "Group2PressureVessel")
			{
				result = addPressureVesselRow();
			}
			else if (Action == "Group2Facade")
			{
				result = addFacadeRow();
			}
			else if (Action == "Group2Equipment")
			{
				result = addEquipmentRow();
			}
			else if (Action == "Group2Cranes")
			{
				result = addCraneDerrickRow();
			}
			else if (Action == "Group2Material")
			{
				result = addMaterialRow();
			}

			return result;
		}
		/// <summary>
		/// Grid's delete row
		/// </summary>
		public Result OnRowDeleteRule()
		{
			// Sends the grid's deleted keys to the delete method for the stored Action. With no
			// matching action, nothing is deleted and Success is returned.
			Result result = Result.Success;

			if (Action == "Group2Occupancy")
			{
				result = deleteOccupancyRow();
			}
			else if (Action == "Group2Conveyance")
			{
				result = deleteConveyanceRow();
			}
			else if (Action == "Group2PressureVessel")
			{
				result = deletePressureVesselRow();
			}
			else if (Action == "Group2Facade")
			{
				result = deleteFacadeRow();
			}
			else if (Action == "Group2Equipment")
			{
				result = deleteEquipmentRow();
			}
			else if (Action == "Group2Cranes")
			{
				result = deleteCraneDerrickRow();
			}
			else if (Action == "Group2Material")
			{
				result = deleteMaterialRow();
			}

			return result;
		}


		/// <summary>
		/// Saves the grid's pending rows as occupancy records linked to the loaded group. Each row
		/// gets a new link component and its filled cells are bound onto it. Its description is
		/// checked against the collection, then the occupancy record is added or updated, and on
		/// add the link is added as well. Once every row has gone through, the collection reloads
		/// and the grid refreshes.
		/// </summary>
		private Result addOccupancyRow()
		{
			Result result = Result.Success;
			bool add = false;
			IGroupOccupancyLinkCollection links = (IGroupOccupancyLinkCollection)CompList.GetByID(CompListID);

			// Read once before the loop and copied into every new link; it is the GroupKey that
			// LoadGroup set on the collection.
			int groupkey = links.GroupKey;
			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			GridState.GridRowCollection newRows = null;
			// Added rows win. If the grid holds both added and updated rows, only the added ones
			// are handled in this call and add is true; otherwise updated rows are handled with
			// add false. Example: 2 added and 3 updated rows give two inserts and no updates.
			if (grid.AddedRows.Count > 0)
			{
				add = true;
				newRows = grid.AddedRows;
			}
			else if (grid.UpdatedRows.Count > 0)
			{
				newRows = grid.UpdatedRows;
			}

			try
			{
				// If the grid has neither added nor updated rows, newRows is still null here, and
				// the exception this raises is caught below, shown through OpenErrorBox and returned
				// as a failure.
				foreach (GridState.GridRow row in newRows)
				{
					// A fresh link component per row, with the group key written into its group
					// reference before any cell value is bound.
					IGroupOccupancyLink rowLink = (IGroupOccupancyLink)ServerApplication.NewComponent(
							"Welririx.Property.GroupOccupancyLink", null, CurrentUser);
					rowLink.GroupKey.GroupKey = groupkey;

					// This occupancy component is only tested for null. A null return ends the
					// method with an error result, and rows saved earlier in the loop stay saved
					// without the reload and refresh at the end.
					IPropertyOccupancy item = (IPropertyOccupancy)ServerApplication.NewComponent(
						"Welririx.Property.PropertyOccupancy", null, CurrentUser);
					if (item == null)
					{
						return new Result(100, ResultSeverity.Error, "Could not create new component " + "Welririx.Property.PropertyOccupancy");
					}

					foreach (GridState.GridCell cell in row.Cells)
					{
						// Cells with empty text are skipped, so SetProperty runs only for filled
						// cells, using the column's Bind path as the property name. The first
						// failing SetProperty ends the method with its result.
						if (cell.Value.ToString().Length > 0)
						{
							string bind = cell.Column.Bind;
							result = rowLink.SetProperty(bind, cell.Value);
							if (!result.IsSuccess)
							{
								return result;
							}
						}
					}

					// Checks uniqueness against the loaded collection. On add, any existing link
					// with the same PropertyOccupancyID rejects the row. On update, a match counts
					// only when the key differs, so a row keeping its own description passes. With
					// links A (key 10) and B (key 11), updating key 10 to A passes, but changing
					// it to B fails because 10 differs from 11.
					foreach (IGroupOccupancyLink link in links)
					{
						if (add)
						{
							if (rowLink.OccupancyKey.PropertyOccupancyID == link.OccupancyKey.PropertyOccupancyID)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.OccupancyKey.PropertyOccupancyID);
							}
						}
						else
						{
							//its an update
							if (rowLink.OccupancyKey.PropertyOccupancyID == link.OccupancyKey.PropertyOccupancyID
								&& rowLink.OccupancyKey.PropertyOccupancyKey != link.OccupancyKey.PropertyOccupancyKey)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.OccupancyKey.PropertyOccupancyID);
							}
						}
					}

					//add to FLN or update occupancy key in FLN
					result = rowLink.OccupancyKey.BeginTransaction();
					// The record is saved in its own transaction before the link: inserted on add,
					// updated otherwise. A failed save is rolled back and its result returned,
					// ending the loop.
					if (add)
					{
						result = rowLink.OccupancyKey.Add();
					}
					else
					{
						result = rowLink.OccupancyKey.Update();
					}

					if (result.IsSuccess)
					{
						// Commit happens only after a successful save, and its result replaces the
						// save result.
						result = rowLink.OccupancyKey.CommitTransaction();
					}
					else
					{
						rowLink.OccupancyKey.RollBackTransaction();
						return result;
					}

					// On add, a second transaction joins the committed record to the group. If
					// that insert fails, the link transaction is rolled back and the record
					// committed above is deleted. On update, the existing link is not touched.
					if (add)
					{
						//link Occupancy to Group
						result = rowLink.BeginTransaction();
						result = rowLink.Add();
						if (result.IsSuccess)
						{
							result = rowLink.CommitTransaction();
						}
						else
						{
							rowLink.RollBackTransaction();
							rowLink.OccupancyKey.Delete();
							return result;
						}
					}
				}//end for each

				// Reached only when every row went through. Reloading the collection and
				// refreshing the grid makes the saved rows and their keys show.
				links.Load();
				grid.Refresh(true);
			}
			catch (Exception e)
			{
				// Any exception in the loop, including the null newRows case, is shown to the
				// user. A rollback is then requested on the collection, and an error Result
				// wrapping the exception is returned.
				OpenErrorBox(e);
				links.RollBackTransaction();
				result = new Result(100, ResultSeverity.Error, e);
			}
			return result;
		}

		/// <summary>
		/// Same flow as addOccupancyRow, for conveyances. The group key comes from the collection's
		/// Group property, the record is reached through the link's Conveyance property, and rows
		/// are matched on PropertyConveyanceID and PropertyConveyanceKey.
		/// </summary>
		private Result addConveyanceRow()
		{
			Result result = Result.Success;
			bool add = false;
			IGroupConveyanceLinkCollection links = (IGroupConveyanceLinkCollection)CompList.GetByID(CompListID);

			int groupkey = links.Group;
			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			GridState.GridRowCollection newRows = null;
			// As in the occupancy case, added rows take priority over updated ones and set add to
			// true.
			if (grid.AddedRows.Count > 0)
			{
				add = true;
				newRows = grid.AddedRows;
			}
			else if (grid.UpdatedRows.Count > 0)
			{
				newRows = grid.UpdatedRows;
			}

			try
			{
				foreach (GridState.GridRow row in newRows)
				{
					IGroupConveyanceLink rowLink = (IGroupConveyanceLink)ServerApplication.NewComponent(
							"Welririx.Property.GroupConveyanceLink", null, CurrentUser);
					rowLink.Group.GroupKey = groupkey;

					// Only tested for null. The values from the row go onto rowLink and its
					// Conveyance record, not onto this component.
					IPropertyConveyance item = (IPropertyConveyance)ServerApplication.NewComponent(
						"Welririx.Property.PropertyConveyance", null, CurrentUser);
					if (item == null)
					{
						return new Result(100, ResultSeverity.Error, "Could not create new component " + "Welririx.Property.PropertyConveyance");
					}

					foreach (GridState.GridCell cell in row.Cells)
					{
						if (cell.Value.ToString().Length > 0)
						{
							string bind = cell.Column.Bind;
							result = rowLink.SetProperty(bind, cell.Value);
							if (!result.IsSuccess)
							{
								return result;
							}
						}
					}

					// On add, an equal PropertyConveyanceID rejects the row. On update, only an
					// equal ID held by a different PropertyConveyanceKey does.
					foreach (IGroupConveyanceLink link in links)
					{
						if (add)
						{
							if (rowLink.Conveyance.PropertyConveyanceID == link.Conveyance.PropertyConveyanceID)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.Conveyance.PropertyConveyanceID);
							}
						}
						else
						{
							//its an update
							if (rowLink.Conveyance.PropertyConveyanceID == link.Conveyance.PropertyConveyanceID
								&& rowLink.Conveyance.PropertyConveyanceKey != link.Conveyance.PropertyConveyanceKey)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.Conveyance.PropertyConveyanceID);
							}
						}
					}

					//add to FLN or update Conveyance key in FLN
					result = rowLink.Conveyance.BeginTransaction();
					// The conveyance record is inserted or updated in its own transaction. A
					// failed save is rolled back and ends the method.
					if (add)
					{
						result = rowLink.Conveyance.Add();
					}
					else
					{
						result = rowLink.Conveyance.Update();
					}

					if (result.IsSuccess)
					{
						result = rowLink.Conveyance.CommitTransaction();
					}
					else
					{
						rowLink.Conveyance.RollBackTransaction();
						return result;
					}

					// The group link is inserted only on add. A failed link insert rolls back and
					// deletes the conveyance record committed just before.
					if (add)
					{
						//link Conveyance to Group
						result = rowLink.BeginTransaction();
						result = rowLink.Add();
						if (result.IsSuccess)
						{
							result = rowLink.CommitTransaction();
						}
						else
						{
							rowLink.RollBackTransaction();
							rowLink.Conveyance.Delete();
							return result;
						}
					}
				}//end for each

				// Skipped by every early return above, in which case the grid keeps its unsaved
				// state.
				links.Load();
				grid.Refresh(true);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
				links.RollBackTransaction();
				result = new Result(100, ResultSeverity.Error, e);
			}
			return result;
		}

		/// <summary>
		/// Same flow as addOccupancyRow, for pressure vessels. Like occupancies, the group key
		/// comes from GroupKey, and the record is the link's VesselKey, matched on PropertyVesselID
		/// and PropertyVesselKey.
		/// </summary>
		private Result addPressureVesselRow()
		{
			Result result = Result.Success;
			bool add = false;
			IGroupVesselLinkCollection links = (IGroupVesselLinkCollection)CompList.GetByID(CompListID);

			int groupkey = links.GroupKey;
			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			GridState.GridRowCollection newRows = null;
			// Added rows are handled when present; otherwise updated rows are, with add false.
			if (grid.AddedRows.Count > 0)
			{
				add = true;
				newRows = grid.AddedRows;
			}
			else if (grid.UpdatedRows.Count > 0)
			{
				newRows = grid.UpdatedRows;
			}

			try
			{
				foreach (GridState.GridRow row in newRows)
				{
					IGroupVesselLink rowLink = (IGroupVesselLink)ServerApplication.NewComponent(
							"Welririx.Property.GroupVesselLink", null, CurrentUser);
					rowLink.GroupKey.GroupKey = groupkey;

					IPropertyVessels item = (IPropertyVessels)ServerApplication.NewComponent(
						"Welririx.Property.PropertyVessels", null, CurrentUser);
					if (item == null)
					{
						return new Result(100, ResultSeverity.Error, "Could not create new component " + "Welririx.Property.PropertyVessels");
					}

					foreach (GridState.GridCell cell in row.Cells)
					{
						if (cell.Value.ToString().Length > 0)
						{
							string bind = cell.Column.Bind;
							result = rowLink.SetProperty(bind, cell.Value);
							if (!result.IsSuccess)
							{
								return result;
							}
						}
					}

					// A duplicate PropertyVesselID is rejected on add. On update it is rejected
					// only when it belongs to another PropertyVesselKey.
					foreach (IGroupVesselLink link in links)
					{
						if (add)
						{
							if (rowLink.VesselKey.PropertyVesselID == link.VesselKey.PropertyVesselID)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.VesselKey.PropertyVesselID);
							}
						}
						else
						{
							//its an update
							if (rowLink.VesselKey.PropertyVesselID == link.VesselKey.PropertyVesselID
								&& rowLink.VesselKey.PropertyVesselKey != link.VesselKey.PropertyVesselKey)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.VesselKey.PropertyVesselID);
							}
						}
					}

					//add to FLN or update Vessel key in FLN
					result = rowLink.VesselKey.BeginTransaction();
					// Vessel record saved before its link, each in its own transaction.
					if (add)
					{
						result = rowLink.VesselKey.Add();
					}
					else
					{
						result = rowLink.VesselKey.Update();
					}

					if (result.IsSuccess)
					{
						result = rowLink.VesselKey.CommitTransaction();
					}
					else
					{
						rowLink.VesselKey.RollBackTransaction();
						return result;
					}

					// On add, a failed link insert removes the vessel record that was already
					// committed.
					if (add)
					{
						//link Vessel to Group
						result = rowLink.BeginTransaction();
						result = rowLink.Add();
						if (result.IsSuccess)
						{
							result = rowLink.CommitTransaction();
						}
						else
						{
							rowLink.RollBackTransaction();
							rowLink.VesselKey.Delete();
							return result;
						}
					}
				}//end for each

				links.Load();
				grid.Refresh(true);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
				links.RollBackTransaction();
				result = new Result(100, ResultSeverity.Error, e);
			}
			return result;
		}

		/// <summary>
		/// Same flow as addOccupancyRow, for facades. The group key comes from Group, and the
		/// record is the link's Facade, matched on PropertyFacadeID and PropertyFacadeKey.
		/// </summary>
		private Result addFacadeRow()
		{
			Result result = Result.Success;
			bool add = false;
			IGroupFacadeCollection links = (IGroupFacadeCollection)CompList.GetByID(CompListID);

			int groupkey = links.Group;
			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			GridState.GridRowCollection newRows = null;
			if (grid.AddedRows.Count > 0)
			{
				add = true;
				newRows = grid.AddedRows;
			}
			else if (grid.UpdatedRows.Count > 0)
			{
				newRows = grid.UpdatedRows;
			}

			try
			{
				foreach (GridState.GridRow row in newRows)
				{
					IGroupFacade rowLink = (IGroupFacade)ServerApplication.NewComponent(
							"Welririx.Property.GroupFacade", null, CurrentUser);
					rowLink.Group.GroupKey = groupkey;

					IPropertyFacade item = (IPropertyFacade)ServerApplication.NewComponent(
						"Welririx.Property.PropertyFacade", null, CurrentUser);
					if (item == null)
					{
						return new Result(100, ResultSeverity.Error, "Could not create new component " + "Welririx.Property.PropertyFacade");
					}

					foreach (GridState.GridCell cell in row.Cells)
					{
						if (cell.Value.ToString().Length > 0)
						{
							string bind = cell.Column.Bind;
							result = rowLink.SetProperty(bind, cell.Value);
							if (!result.IsSuccess)
							{
								return result;
							}
						}
					}

					// On update, a row keeping its own PropertyFacadeKey passes even though its ID
					// equals its own entry in the collection.
					foreach (IGroupFacade link in links)
					{
						if (add)
						{
							if (rowLink.Facade.PropertyFacadeID == link.Facade.PropertyFacadeID)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.Facade.PropertyFacadeID);
							}
						}
						else
						{
							//its an update
							if (rowLink.Facade.PropertyFacadeID == link.Facade.PropertyFacadeID
								&& rowLink.Facade.PropertyFacadeKey != link.Facade.PropertyFacadeKey)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.Facade.PropertyFacadeID);
							}
						}
					}

					//add to FLN or update Facade key in FLN
					result = rowLink.Facade.BeginTransaction();
					// Facade record inserted or updated first; the link follows only on add.
					if (add)
					{
						result = rowLink.Facade.Add();
					}
					else
					{
						result = rowLink.Facade.Update();
					}

					if (result.IsSuccess)
					{
						result = rowLink.Facade.CommitTransaction();
					}
					else
					{
						rowLink.Facade.RollBackTransaction();
						return result;
					}

					// If the facade link insert fails, the committed facade record is deleted
					// again.
					if (add)
					{
						//link Facade to Group
						result = rowLink.BeginTransaction();
						result = rowLink.Add();
						if (result.IsSuccess)
						{
							result = rowLink.CommitTransaction();
						}
						else
						{
							rowLink.RollBackTransaction();
							rowLink.Facade.Delete();
							return result;
						}
					}
				}//end for each

				links.Load();
				grid.Refresh(true);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
				links.RollBackTransaction();
				result = new Result(100, ResultSeverity.Error, e);
			}
			return result;
		}

		/// <summary>
		/// Same flow as addOccupancyRow, for equipment. The null-checked component is a
		/// PropertyEquipLink, while the record saved is the link's Equipment, matched on
		/// PropertyEquipmentID and PropertyEquipmentKey.
		/// </summary>
		private Result addEquipmentRow()
		{
			Result result = Result.Success;
			bool add = false;
			IGroupEquipmentCollection links = (IGroupEquipmentCollection)CompList.GetByID(CompListID);

			int groupkey = links.Group;
			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			GridState.GridRowCollection newRows = null;
			if (grid.AddedRows.Count > 0)
			{
				add = true;
				newRows = grid.AddedRows;
			}
			else if (grid.UpdatedRows.Count > 0)
			{
				newRows = grid.UpdatedRows;
			}

			try
			{
				foreach (GridState.GridRow row in newRows)
				{
					IGroupEquipment rowLink = (IGroupEquipment)ServerApplication.NewComponent(
							"Welririx.Property.GroupEquipment", null, CurrentUser);
					rowLink.Group.GroupKey = groupkey;

					IPropertyEquipLink item = (IPropertyEquipLink)ServerApplication.NewComponent(
						"Welririx.Property.PropertyEquipLink", null, CurrentUser);
					if (item == null)
					{
						return new Result(100, ResultSeverity.Error, "Could not create new component " + "Welririx.Property.PropertyEquipLink");
					}

					// Only filled cells are bound, each through its column's Bind path.
					foreach (GridState.GridCell cell in row.Cells)
					{
						if (cell.Value.ToString().Length > 0)
						{
							string bind = cell.Column.Bind;
							result = rowLink.SetProperty(bind, cell.Value);
							if (!result.IsSuccess)
							{
								return result;
							}
						}
					}

					// A duplicate PropertyEquipmentID is rejected on add, or on update when it is
					// held by a different PropertyEquipmentKey.
					foreach (IGroupEquipment link in links)
					{
						if (add)
						{
							if (rowLink.Equipment.PropertyEquipmentID == link.Equipment.PropertyEquipmentID)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.Equipment.PropertyEquipmentID);
							}
						}
						else
						{
							//its an update
							if (rowLink.Equipment.PropertyEquipmentID == link.Equipment.PropertyEquipmentID
								&& rowLink.Equipment.PropertyEquipmentKey != link.Equipment.PropertyEquipmentKey)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.Equipment.PropertyEquipmentID);
							}
						}
					}

					//add to FLN or update Equipment key in FLN
					result = rowLink.Equipment.BeginTransaction();
					if (add)
					{
						result = rowLink.Equipment.Add();
					}
					else
					{
						result = rowLink.Equipment.Update();
					}

					if (result.IsSuccess)
					{
						result = rowLink.Equipment.CommitTransaction();
					}
					else
					{
						rowLink.Equipment.RollBackTransaction();
						return result;
					}

					// On add, the equipment link joins the record to the group, and the record is
					// deleted if the link insert fails.
					if (add)
					{
						//link Equipment to Group
						result = rowLink.BeginTransaction();
						result = rowLink.Add();
						if (result.IsSuccess)
						{
							result = rowLink.CommitTransaction();
						}
						else
						{
							rowLink.RollBackTransaction();
							rowLink.Equipment.Delete();
							return result;
						}
					}
				}//end for each

				links.Load();
				grid.Refresh(true);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
				links.RollBackTransaction();
				result = new Result(100, ResultSeverity.Error, e);
			}
			return result;
		}

		/// <summary>
		/// Same flow as addOccupancyRow, for cranes and derricks. Rows are matched on
		/// CraneDerrickID and PropertyCraneDerrickKey, and the record is the link's CraneDerrick.
		/// </summary>
		private Result addCraneDerrickRow()
		{
			Result result = Result.Success;
			bool add = false;
			IGroupCraneDerrickCollection links = (IGroupCraneDerrickCollection)CompList.GetByID(CompListID);

			int groupkey = links.Group;
			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			GridState.GridRowCollection newRows = null;
			if (grid.AddedRows.Count > 0)
			{
				add = true;
				newRows = grid.AddedRows;
			}
			else if (grid.UpdatedRows.Count > 0)
			{
				newRows = grid.UpdatedRows;
			}

			try
			{
				foreach (GridState.GridRow row in newRows)
				{
					IGroupCraneDerrick rowLink = (IGroupCraneDerrick)ServerApplication.NewComponent(
							"Welririx.Property.GroupCraneDerrick", null, CurrentUser);
					rowLink.Group.GroupKey = groupkey;

					IPropertyCraneDerrick item = (IPropertyCraneDerrick)ServerApplication.NewComponent(
						"Welririx.Property.PropertyCraneDerrick", null, CurrentUser);
					if (item == null)
					{
						return new Result(100, ResultSeverity.Error, "Could not create new component " + "Welririx.Property.PropertyCraneDerrick");
					}

					foreach (GridState.GridCell cell in row.Cells)
					{
						if (cell.Value.ToString().Length > 0)
						{
							string bind = cell.Column.Bind;
							result = rowLink.SetProperty(bind, cell.Value);
							if (!result.IsSuccess)
							{
								return result;
							}
						}
					}

					// CraneDerrickID decides uniqueness. On update, a match with the row's own
					// PropertyCraneDerrickKey is allowed.
					foreach (IGroupCraneDerrick link in links)
					{
						if (add)
						{
							if (rowLink.CraneDerrick.CraneDerrickID == link.CraneDerrick.CraneDerrickID)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.CraneDerrick.CraneDerrickID);
							}
						}
						else
						{
							//its an update
							if (rowLink.CraneDerrick.CraneDerrickID == link.CraneDerrick.CraneDerrickID
								&& rowLink.CraneDerrick.PropertyCraneDerrickKey != link.CraneDerrick.PropertyCraneDerrickKey)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.CraneDerrick.CraneDerrickID);
							}
						}
					}

					//add to FLN or update CraneDerrick key in FLN
					result = rowLink.CraneDerrick.BeginTransaction();
					if (add)
					{
						result = rowLink.CraneDerrick.Add();
					}
					else
					{
						result = rowLink.CraneDerrick.Update();
					}

					if (result.IsSuccess)
					{
						result = rowLink.CraneDerrick.CommitTransaction();
					}
					else
					{
						rowLink.CraneDerrick.RollBackTransaction();
						return result;
					}

					// A failed crane link insert is rolled back and the committed CraneDerrick
					// record is deleted.
					if (add)
					{
						//link CraneDerrick to Group
						result = rowLink.BeginTransaction();
						result = rowLink.Add();
						if (result.IsSuccess)
						{
							result = rowLink.CommitTransaction();
						}
						else
						{
							rowLink.RollBackTransaction();
							rowLink.CraneDerrick.Delete();
							return result;
						}
					}
				}//end for each

				links.Load();
				grid.Refresh(true);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
				links.RollBackTransaction();
				result = new Result(100, ResultSeverity.Error, e);
			}
			return result;
		}

		/// <summary>
		/// Same flow as addOccupancyRow, for materials. The group key comes from Group, and the
		/// record is the link's Material, matched on PropertyMaterialID and PropertyMaterialKey.
		/// </summary>
		private Result addMaterialRow()
		{
			Result result = Result.Success;
			bool add = false;
			IGroupMaterialLinkCollection links = (IGroupMaterialLinkCollection)CompList.GetByID(CompListID);

			int groupkey = links.Group;
			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			GridState.GridRowCollection newRows = null;
			if (grid.AddedRows.Count > 0)
			{
				add = true;
				newRows = grid.AddedRows;
			}
			else if (grid.UpdatedRows.Count > 0)
			{
				newRows = grid.UpdatedRows;
			}

			try
			{
				foreach (GridState.GridRow row in newRows)
				{
					IGroupMaterialLink rowLink = (IGroupMaterialLink)ServerApplication.NewComponent(
							"Welririx.Property.GroupMaterialLink", null, CurrentUser);
					rowLink.Group.GroupKey = groupkey;

					IPropertyMaterial item = (IPropertyMaterial)ServerApplication.NewComponent(
						"Welririx.Property.PropertyMaterial", null, CurrentUser);
					if (item == null)
					{
						return new Result(100, ResultSeverity.Error, "Could not create new component " + "Welririx.Property.PropertyMaterial");
					}

					foreach (GridState.GridCell cell in row.Cells)
					{
						if (cell.Value.ToString().Length > 0)
						{
							string bind = cell.Column.Bind;
							result = rowLink.SetProperty(bind, cell.Value);
							if (!result.IsSuccess)
							{
								return result;
							}
						}
					}

					// A duplicate PropertyMaterialID stops the whole method, so rows earlier in
					// the loop stay saved while later ones are not processed.
					foreach (IGroupMaterialLink link in links)
					{
						if (add)
						{
							if (rowLink.Material.PropertyMaterialID == link.Material.PropertyMaterialID)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.Material.PropertyMaterialID);
							}
						}
						else
						{
							//its an update
							if (rowLink.Material.PropertyMaterialID == link.Material.PropertyMaterialID
								&& rowLink.Material.PropertyMaterialKey != link.Material.PropertyMaterialKey)
							{
								return new Result(100, ResultSeverity.Error, "Description must be unique " +
									rowLink.Material.PropertyMaterialID);
							}
						}
					}

					//add to FLN or update Material key in FLN
					result = rowLink.Material.BeginTransaction();
					if (add)
					{
						result = rowLink.Material.Add();
					}
					else
					{
						result = rowLink.Material.Update();
					}

					if (result.IsSuccess)
					{
						result = rowLink.Material.CommitTransaction();
					}
					else
					{
						rowLink.Material.RollBackTransaction();
						return result;
					}

					// On add, a failed material link insert deletes the Material record committed
					// just above.
					if (add)
					{
						//link Material to Group
						result = rowLink.BeginTransaction();
						result = rowLink.Add();
						if (result.IsSuccess)
						{
							result = rowLink.CommitTransaction();
						}
						else
						{
							rowLink.RollBackTransaction();
							rowLink.Material.Delete();
							return result;
						}
					}
				}//end for each

				// The collection reloads and the grid refreshes only after every material row has
				// been saved.
				links.Load();
				grid.Refresh(true);
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
				links.RollBackTransaction();
				result = new Result(100, ResultSeverity.Error, e);
			}
			return result;
		}

		/// <summary>
		/// Deletes the group links and occupancy records for the keys the grid marked as deleted.
		/// Each key is compared, as an integer, with the occupancy key of every link in the loaded
		/// collection. A match deletes the link in one transaction, then the occupancy record in
		/// another. The method has no catch, so any exception reaches the caller.
		/// </summary>
		private Result deleteOccupancyRow()
		{
			Result result = Result.Success;
			IGroupOccupancyLinkCollection links = (IGroupOccupancyLinkCollection)CompList.GetByID(CompListID);

			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			// Each entry is turned into text and parsed with Int32.Parse inside the loop, which
			// throws on text that is not an integer.
			System.Collections.ArrayList deletedKeys = grid.DeletedKeys;

			for (int i = 0; i < deletedKeys.Count; i++)
			{
				string key = deletedKeys[i].ToString();

				foreach (IGroupOccupancyLink link in links)
				{
					// Example: key "42" matches the link whose PropertyOccupancyKey is 42. The
					// parse runs again for each link compared.
					if (link.OccupancyKey.PropertyOccupancyKey == Int32.Parse(key))
					{
						// The record is captured before the link is deleted, so it can still be
						// deleted once the link is gone.
						IPropertyOccupancy item = link.OccupancyKey;
						link.ProcessCollectionsRecursively = true;
						link.BeginTransaction();
						result = link.Delete();
						if (result.IsSuccess)
						{
							// += combines the commit outcome with the delete outcome through the
							// Result type's addition operator.
							result += link.CommitTransaction();
						}
						else
						{
							link.RollBackTransaction();
							return result;
						}

						// A failed link or record delete is rolled back and returned at once.
						result = item.BeginTransaction();
						// The record's delete outcome is combined with its BeginTransaction
						// outcome before IsSuccess is tested.
						result += item.Delete();
						if (result.IsSuccess)
						{
							result += item.CommitTransaction();
						}
						else
						{
							item.RollBackTransaction();
							return result;
						}
					}
				}
			}
			// Returns the outcome of the last match handled, or Success when no keys were marked
			// or none matched. Unlike the add methods, the collection is not reloaded here.
			return result;
		}

		/// <summary>
		/// Same flow as deleteOccupancyRow, for conveyances, matching keys against each link's
		/// PropertyConveyanceKey.
		/// </summary>
		private Result deleteConveyanceRow()
		{
			Result result = Result.Success;
			IGroupConveyanceLinkCollection links = (IGroupConveyanceLinkCollection)CompList.GetByID(CompListID);

			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			System.Collections.ArrayList deletedKeys = grid.DeletedKeys;

			for (int i = 0; i < deletedKeys.Count; i++)
			{
				string key = deletedKeys[i].ToString();

				foreach (IGroupConveyanceLink link in links)
				{
					// The key is parsed as an integer and compared with each conveyance link; a
					// non-numeric key throws out of the method.
					if (link.Conveyance.PropertyConveyanceKey == Int32.Parse(key))
					{
						IPropertyConveyance item = link.Conveyance;
						link.ProcessCollectionsRecursively = true;
						link.BeginTransaction();
						result = link.Delete();
						if (result.IsSuccess)
						{
							result += link.CommitTransaction();
						}
						else
						{
							link.RollBackTransaction();
							return result;
						}

						// The conveyance record is deleted in its own transaction after its link
						// has been committed as deleted.
						result = item.BeginTransaction();
						result += item.Delete();
						if (result.IsSuccess)
						{
							result += item.CommitTransaction();
						}
						else
						{
							item.RollBackTransaction();
							return result;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same flow as deleteOccupancyRow, for pressure vessels, matching on PropertyVesselKey and
		/// deleting the link's VesselKey record after the link.
		/// </summary>
		private Result deletePressureVesselRow()
		{
			Result result = Result.Success;
			IGroupVesselLinkCollection links = (IGroupVesselLinkCollection)CompList.GetByID(CompListID);

			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			System.Collections.ArrayList deletedKeys = grid.DeletedKeys;

			for (int i = 0; i < deletedKeys.Count; i++)
			{
				string key = deletedKeys[i].ToString();

				foreach (IGroupVesselLink link in links)
				{
					if (link.VesselKey.PropertyVesselKey == Int32.Parse(key))
					{
						// Kept before the link delete, because the vessel record is reached
						// through the link.
						IPropertyVessels item = link.VesselKey;
						link.ProcessCollectionsRecursively = true;
						link.BeginTransaction();
						result = link.Delete();
						if (result.IsSuccess)
						{
							result += link.CommitTransaction();
						}
						else
						{
							link.RollBackTransaction();
							return result;
						}

						result = item.BeginTransaction();
						result += item.Delete();
						if (result.IsSuccess)
						{
							result += item.CommitTransaction();
						}
						else
						{
							item.RollBackTransaction();
							return result;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same flow as deleteOccupancyRow, for facades, matching on PropertyFacadeKey.
		/// </summary>
		private Result deleteFacadeRow()
		{
			Result result = Result.Success;
			IGroupFacadeCollection links = (IGroupFacadeCollection)CompList.GetByID(CompListID);

			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			System.Collections.ArrayList deletedKeys = grid.DeletedKeys;

			for (int i = 0; i < deletedKeys.Count; i++)
			{
				string key = deletedKeys[i].ToString();

				foreach (IGroupFacade link in links)
				{
					if (link.Facade.PropertyFacadeKey == Int32.Parse(key))
					{
						IPropertyFacade item = link.Facade;
						link.ProcessCollectionsRecursively = true;
						link.BeginTransaction();
						result = link.Delete();
						if (result.IsSuccess)
						{
							result += link.CommitTransaction();
						}
						else
						{
							link.RollBackTransaction();
							return result;
						}

						// Facade record deletion; a failure is rolled back and returned before any
						// further keys are handled.
						result = item.BeginTransaction();
						result += item.Delete();
						if (result.IsSuccess)
						{
							result += item.CommitTransaction();
						}
						else
						{
							item.RollBackTransaction();
							return result;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same flow as deleteOccupancyRow, for equipment, matching on PropertyEquipmentKey. This
		/// one also drops a fully deleted entry from the loaded collection and then moves on to the
		/// next key.
		/// </summary>
		private Result deleteEquipmentRow()
		{
			Result result = Result.Success;
			IGroupEquipmentCollection links = (IGroupEquipmentCollection)CompList.GetByID(CompListID);

			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			System.Collections.ArrayList deletedKeys = grid.DeletedKeys;

			for (int i = 0; i < deletedKeys.Count; i++)
			{
				string key = deletedKeys[i].ToString();

				foreach (IGroupEquipment link in links)
				{
					// Example: key "7" matches the link whose Equipment has PropertyEquipmentKey
					// 7.
					if (link.Equipment.PropertyEquipmentKey == Int32.Parse(key))
					{
						IPropertyEquipment item = link.Equipment;
						link.ProcessCollectionsRecursively = true;
						link.BeginTransaction();
						result = link.Delete();
						if (result.IsSuccess)
						{
							result += link.CommitTransaction();
						}
						else
						{
							link.RollBackTransaction();
							return result;
						}

						result = item.BeginTransaction();
						result += item.Delete();
						if (result.IsSuccess)
						{
							result += item.CommitTransaction();
							if (result.IsSuccess)
							{
								// Removal happens only when the delete and the commit both
								// succeeded, so a failed delete leaves the entry in the
								// collection. The loop stops there, as the collection has changed.
								links.Remove(link);
								break;
							}
						}
						else
						{
							item.RollBackTransaction();
							return result;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same flow as deleteOccupancyRow, for cranes and derricks, matching on
		/// PropertyCraneDerrickKey.
		/// </summary>
		private Result deleteCraneDerrickRow()
		{
			Result result = Result.Success;
			IGroupCraneDerrickCollection links = (IGroupCraneDerrickCollection)CompList.GetByID(CompListID);

			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			System.Collections.ArrayList deletedKeys = grid.DeletedKeys;

			for (int i = 0; i < deletedKeys.Count; i++)
			{
				string key = deletedKeys[i].ToString();

				foreach (IGroupCraneDerrick link in links)
				{
					if (link.CraneDerrick.PropertyCraneDerrickKey == Int32.Parse(key))
					{
						IPropertyCraneDerrick item = link.CraneDerrick;
						link.ProcessCollectionsRecursively = true;
						link.BeginTransaction();
						result = link.Delete();
						if (result.IsSuccess)
						{
							result += link.CommitTransaction();
						}
						else
						{
							link.RollBackTransaction();
							return result;
						}

						// The CraneDerrick record is deleted in a second transaction, after its
						// link.
						result = item.BeginTransaction();
						result += item.Delete();
						if (result.IsSuccess)
						{
							result += item.CommitTransaction();
						}
						else
						{
							item.RollBackTransaction();
							return result;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same flow as deleteOccupancyRow, for materials, matching on PropertyMaterialKey.
		/// </summary>
		private Result deleteMaterialRow()
		{
			Result result = Result.Success;
			IGroupMaterialLinkCollection links = (IGroupMaterialLinkCollection)CompList.GetByID(CompListID);

			GridState grid = (GridState)GetControlValueContaining("gridProperty");
			System.Collections.ArrayList deletedKeys = grid.DeletedKeys;

			for (int i = 0; i < deletedKeys.Count; i++)
			{
				string key = deletedKeys[i].ToString();

				foreach (IGroupMaterialLink link in links)
				{
					if (link.Material.PropertyMaterialKey == Int32.Parse(key))
					{
						IPropertyMaterial item = link.Material;
						link.ProcessCollectionsRecursively = true;
						link.BeginTransaction();
						result = link.Delete();
						if (result.IsSuccess)
						{
							result += link.CommitTransaction();
						}
						else
						{
							link.RollBackTransaction();
							return result;
						}

						// The Material record is deleted last, and a failed delete is rolled back
						// and returned.
						result = item.BeginTransaction();
						result += item.Delete();
						if (result.IsSuccess)
						{
							result += item.CommitTransaction();
						}
						else
						{
							item.RollBackTransaction();
							return result;
						}
					}
				}
			}
			return result;
		}
		#endregion
	}
}
