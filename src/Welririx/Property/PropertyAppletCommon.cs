/*
 * Sets up editable grids for seven kinds of property detail record: occupancy/use, conveyances,
 * pressure vessels, facades, equipment, cranes and derricks, and materials. Each public load
 * method takes a binding path for the grid, a moniker, a column binding prefix and the grid
 * itself. It sets the grid's title, edit switches, row rule ids and access ids, then adds a fixed
 * list of columns whose binds are the prefix plus a field name. It ends by naming the key and sort
 * columns. The methods share only the private access id constants, so they can be called in any
 * order. Each returns NoDataFound without touching the grid when the grid is null or the binding
 * is empty, and Success otherwise.
 */
using System;
using System.Web;

using Welririx.Core;
using Welririx.Search;
using Welririx.Search.Constants;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
	/// <summary>
	/// Holds one grid-loading method per detail kind, built on BrowserDetailApplet. The methods
	/// read no instance state, so one instance can load any number of grids.
	/// </summary>
	public class PropertyAppletCommon : Welririx.UI.Web.BrowserDetailApplet
	{
		/// <summary>
		/// Access ids come in create/update pairs, one pair per detail kind. Each load method puts
		/// the create id on adding rows and the update id on both editing and deleting, so deleting
		/// a row needs the same right as editing one.
		/// </summary>
		private const int CreateConveyance = 3138;
		private const int UpdateConveyance = 3139;

		private const int CreateCrane = 3141;
		private const int UpdateCrane = 3142;

		private const int CreateEquipment = 3144;
		private const int UpdateEquipment = 3145;

		private const int CreateFacade = 3147;
		private const int UpdateFacade = 3148;

		private const int CreateMaterial = 3150;
		private const int UpdateMaterial = 3151;

		private const int CreateOccupancy = 3153;
		private const int UpdateOccupancy = 3155;

		private const int CreatePressureVessel = 3156;
		private const int UpdatePressureVessel = 3157;
		/// <summary>
		/// Sets nothing up; all configuration happens inside the load methods.
		/// </summary>
		public PropertyAppletCommon()
		{
		}

		/// <summary>
		/// Builds the occupancy/use grid with sixteen columns: a hidden key, a required
		/// description, Status and Type code popups, and then free text, integer and date fields.
		/// The returned Result tells the caller whether the grid was configured.
		/// </summary>
		public Welririx.Core.Result loadOccupancyGrid(string gridbind, string moniker, string colbind, Welririx.UI.Web.Controls.Grid grid)
		{
			Welririx.Core.Result nResult = Welririx.Core.Result.Success;

			// The null grid is tested first, so a null grid returns NoDataFound even if gridbind
			// is null. A non-null grid with a null gridbind throws NullReferenceException at
			// gridbind.Length. An empty gridbind returns NoDataFound and leaves the grid
			// unchanged.
			if (grid == null || gridbind.Length <= 0) //must have grid binding. might be used for report and needs no grid object info
			{
				return Welririx.Core.Result.NoDataFound;
			}

			// Both conditions are already known to hold after the guard, so this block runs on
			// every call that gets past it.
			if (grid != null && gridbind.Length > 0)
			{
				// The grid binds to the whole gridbind path, while every column binds to colbind
				// plus a field name. That is why the two paths are passed separately.
				grid.Bind = gridbind;
				grid.Title = "Occupancy / Use";

				grid.CanEdit = true;
				grid.CanDelete = true;
				grid.CanAdd = true;
				grid.InlineEdit = true;

				// The same rule id is given for row change as for row add, so edited rows and new
				// rows go through one rule. Deletes have their own rule id.
				grid.OnRowAddRuleId = "OnRowAddRule";
				grid.OnRowChangeRuleId = "OnRowAddRule";
				grid.OnRowDeleteRuleId = "OnRowDeleteRule";

				// Adding uses CreateOccupancy, and both editing and deleting use UpdateOccupancy.
				grid.AddAccessID = PropertyAppletCommon.CreateOccupancy;
				grid.EditAccessID = PropertyAppletCommon.UpdateOccupancy;
				grid.DeleteAccessID = PropertyAppletCommon.UpdateOccupancy;

				//PropertyOccupancyKey
				GridColumn gridCol0 = new GridColumn("PropertyOccupancyKey", "title", "OccupancyKey.PropertyOccupancyKey");
				// The constructor's first argument, PropertyOccupancyKey, is the column name that
				// KeyColumn refers to near the end of this method. Renaming one means renaming the
				// other.
				gridCol0.DisplayName = "PropertyOccupancyKey";
				gridCol0.Moniker = moniker;
				// Column binds are the prefix plus a dotted field name. With colbind "Occupancy"
				// this becomes "Occupancy.PropertyOccupancyKey".
				gridCol0.Bind = colbind + ".PropertyOccupancyKey";
				// HideAlways is set so the key value is never shown in the grid, though the column
				// is still added and bound.
				gridCol0.HideAlways = true;
				grid.Columns.Add(gridCol0);

				//PropertyOccupancyID
				GridColumn gridCol1 = new GridColumn("PropertyOccupancyID", "title", "OccupancyKey.PropertyOccupancyKey");
				// The display name is Description, but the column name stays PropertyOccupancyID,
				// and that name is what SortColumn uses below.
				gridCol1.DisplayName = "Description";
				gridCol1.Moniker = moniker;
				gridCol1.Bind = colbind + ".PropertyOccupancyID";
				gridCol1.ToolTip = "Occupancy Description";
				// Required is set only on the description column. Every other occupancy field may
				// be left empty.
				gridCol1.Required = true;
				grid.Columns.Add(gridCol1);

				//Status
				GridColumn gridCol2 = new GridColumn("Status", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol2.DisplayName = "Status";
				gridCol2.Moniker = moniker;
				// Status binds one level deeper, to the Code of the Status object. With colbind
				// "Occupancy" the bind is "Occupancy.Status.Code". HasPopup marks it as a column
				// with a popup.
				gridCol2.Bind = colbind + ".Status.Code";
				gridCol2.ToolTip = "Property Detail Status";
				gridCol2.HasPopup = true;
				grid.Columns.Add(gridCol2);

				//Type
				GridColumn gridCol3 = new GridColumn("Type", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol3.DisplayName = "Type";
				gridCol3.Moniker = moniker;
				// Type follows the same pattern as Status, binding to Type.Code with a popup.
				gridCol3.Bind = colbind + ".Type.Code";
				gridCol3.ToolTip = "Occupancy Type";
				gridCol3.HasPopup = true;
				grid.Columns.Add(gridCol3);

				//Location
				GridColumn gridCol4 = new GridColumn("Location", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol4.DisplayName = "Location";
				gridCol4.Moniker = moniker;
				gridCol4.Bind = colbind + ".Location";
				gridCol4.ToolTip = "Location";
				// Location is capped at 300 characters, the same as Comments below.
				gridCol4.MaxSize = 300;
				grid.Columns.Add(gridCol4);

				//BuildingCodeHabitableRooms
				GridColumn gridCol5 = new GridColumn("BuildingCodeHabitableRooms", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol5.DisplayName = "Building Code (Habitable Rooms)";
				gridCol5.Moniker = moniker;
				gridCol5.Bind = colbind + ".BuildingCodeHabitableRooms";
				gridCol5.ToolTip = "Building Code (Habitable Rooms)";
				// Both building code columns are capped at 30 characters.
				gridCol5.MaxSize = 30;
				grid.Columns.Add(gridCol5);

				//BuildingCodeOccupancyGroup
				GridColumn gridCol6 = new GridColumn("BuildingCodeOccupancyGroup", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol6.DisplayName = "Building Code (Occupancy Group)";
				gridCol6.Moniker = moniker;
				gridCol6.Bind = colbind + ".BuildingCodeOccupancyGroup";
				gridCol6.ToolTip = "Building Code (Occupancy Group)";
				gridCol6.MaxSize = 30;
				grid.Columns.Add(gridCol6);

				//Occupancy Code
				GridColumn gridCol7 = new GridColumn("Code", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol7.DisplayName = "Occupancy Code";
				gridCol7.Moniker = moniker;
				// The occupancy code binds straight to the Code field, not to a nested Code the
				// way Status and Type do. It is capped at 20 characters.
				gridCol7.Bind = colbind + ".Code";
				gridCol7.ToolTip = "Occupancy Code";
				gridCol7.MaxSize = 20;
				grid.Columns.Add(gridCol7);

				//Comments
				GridColumn gridCol8 = new GridColumn("Comments", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol8.DisplayName = "Comments";
				gridCol8.Moniker = moniker;
				gridCol8.Bind = colbind + ".Comments";
				gridCol8.MaxSize = 300;
				grid.Columns.Add(gridCol8);

				//LiveLoad
				GridColumn gridCol9 = new GridColumn("LiveLoad", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol9.DisplayName = "Live Load";
				gridCol9.Moniker = moniker;
				gridCol9.Bind = colbind + ".LiveLoad";
				gridCol9.ToolTip = "Live load (lbs. per sq. ft.)";
				// The Integer format is used for live load, max occupancy, zoning use group and
				// square footage.
				gridCol9.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Integer;
				grid.Columns.Add(gridCol9);

				//MaxOccupancy
				GridColumn gridCol10 = new GridColumn("MaxOccupancy", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol10.DisplayName = "Max Occupancy";
				gridCol10.Moniker = moniker;
				gridCol10.Bind = colbind + ".MaxOccupancy";
				gridCol10.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Integer;
				gridCol10.ToolTip = "Maximum Occupancy";
				grid.Columns.Add(gridCol10);

				//ZoneRoomUnits
				GridColumn gridCol11 = new GridColumn("ZoneRoomUnits", "title", "OccupancyKey.PropertyOccupancyKey");
				// Zoning dwelling/rooming units has no format, size cap or tooltip. Its sibling
				// ZoneUseGroup, just below, is integer-formatted.
				gridCol11.DisplayName = "Zoning (Dwelling or Rooming Units)";
				gridCol11.Moniker = moniker;
				gridCol11.Bind = colbind + ".ZoneRoomUnits";
				grid.Columns.Add(gridCol11);

				//ZoneUseGroup
				GridColumn gridCol12 = new GridColumn("ZoneUseGroup", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol12.DisplayName = "Zoning (Use Group)";
				gridCol12.Moniker = moniker;
				gridCol12.Bind = colbind + ".ZoneUseGroup";
				gridCol12.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Integer;
				gridCol12.ToolTip = "Zone (Use Group)";
				grid.Columns.Add(gridCol12);

				//SqFootage
				GridColumn gridCol13 = new GridColumn("SqFootage", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol13.DisplayName = "Sq. Footage";
				gridCol13.Moniker = moniker;
				gridCol13.Bind = colbind + ".SqFootage";
				gridCol13.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Integer;
				gridCol13.ToolTip = "Square Footage";
				grid.Columns.Add(gridCol13);

				//EffectiveDate
				GridColumn gridCol14 = new GridColumn("EffectiveDate", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol14.DisplayName = "Effective Date";
				gridCol14.Moniker = moniker;
				gridCol14.Bind = colbind + ".EffectiveDate";
				// The effective and expire date columns use the Date format. The same closing pair
				// of date columns appears in every grid in this class.
				gridCol14.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol14.ToolTip = "Date Entity became Effective";
				grid.Columns.Add(gridCol14);

				//ExpireDate
				GridColumn gridCol15 = new GridColumn("ExpireDate", "title", "OccupancyKey.PropertyOccupancyKey");
				gridCol15.DisplayName = "Expire Date";
				gridCol15.Moniker = moniker;
				gridCol15.Bind = colbind + ".ExpireDate";
				gridCol15.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol15.ToolTip = "Date Entity Expired";
				grid.Columns.Add(gridCol15);

				// KeyColumn and SortColumn are matched by column name, the constructor's first
				// argument, not by display name or bind. Here they point at the hidden key column
				// and the description column.
				grid.KeyColumn = "PropertyOccupancyKey";
				grid.Visible = true;

				// Rows are sorted ascending by the description column, PropertyOccupancyID.
				grid.SortColumn = "PropertyOccupancyID";
				grid.SortAscending = true;
			}
			// nResult is set to Success at the start and never changed, so any call that gets past
			// the guard returns Success.
			return nResult;
		}

		/// <summary>
		/// Builds the conveyance grid with fifteen columns. It differs from the occupancy grid in
		/// its Bool columns for keyed access and power doors, and in its integer capacity,
		/// openings, rise, speed and stops.
		/// </summary>
		public Welririx.Core.Result loadConveyanceGrid(string gridbind, string moniker, string colbind, Welririx.UI.Web.Controls.Grid grid)
		{
			Welririx.Core.Result nResult = Welririx.Core.Result.Success;

			// This is the same guard as in the other load methods. A null grid or an empty binding
			// returns NoDataFound, and a null gridbind with a non-null grid throws.
			if (grid == null || gridbind.Length <= 0) //must have grid binding. might be used for report and needs no grid object info
			{
				return Welririx.Core.Result.NoDataFound;
			}

			// This block always runs once the guard has passed.
			if (grid != null && gridbind.Length > 0)
			{
				grid.Bind = gridbind;
				grid.Title = "Conveyances";

				grid.CanEdit = true;
				grid.CanDelete = true;
				grid.CanAdd = true;
				grid.InlineEdit = true;

				// Add and change share one rule id here as well.
				grid.OnRowAddRuleId = "OnRowAddRule";
				grid.OnRowChangeRuleId = "OnRowAddRule";
				grid.OnRowDeleteRuleId = "OnRowDeleteRule";

				// Uses the CreateConveyance/UpdateConveyance pair, with update covering delete.
				grid.AddAccessID = PropertyAppletCommon.CreateConveyance;
				grid.EditAccessID = PropertyAppletCommon.UpdateConveyance;
				grid.DeleteAccessID = PropertyAppletCommon.UpdateConveyance;

				//PropertyConveyanceKey
				GridColumn gridCol0 = new GridColumn("ConveyanceKey", "title", "ConveyanceKey.PropertyConveyanceKey");
				// The column name ConveyanceKey differs from the bound field
				// PropertyConveyanceKey. KeyColumn further down uses the name, ConveyanceKey.
				gridCol0.DisplayName = "ConveyanceKey";
				gridCol0.Moniker = moniker;
				gridCol0.Bind = colbind + ".PropertyConveyanceKey";
				gridCol0.HideAlways = true;
				grid.Columns.Add(gridCol0);

				//PropertyConveyanceID
				GridColumn gridCol1 = new GridColumn("ConveyanceID", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol1.DisplayName = "Description";
				gridCol1.Moniker = moniker;
				gridCol1.Bind = colbind + ".PropertyConveyanceID";
				// Required is set on the description only.
				gridCol1.Required = true;
				gridCol1.ToolTip = "Conveyance Description";
				grid.Columns.Add(gridCol1);

				//Status
				GridColumn gridCol2 = new GridColumn("Status", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol2.DisplayName = "Status";
				gridCol2.Moniker = moniker;
				// Status binds to Status.Code with a popup, like every grid here.
				gridCol2.Bind = colbind + ".Status.Code";
				gridCol2.HasPopup = true;
				gridCol2.ToolTip = "Property Detail Status";
				grid.Columns.Add(gridCol2);

				//Type
				GridColumn gridCol3 = new GridColumn("Type", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol3.DisplayName = "Type";
				gridCol3.Moniker = moniker;
				gridCol3.Bind = colbind + ".Type.Code";
				gridCol3.ToolTip = "Conveyance Type";
				gridCol3.HasPopup = true;
				grid.Columns.Add(gridCol3);

				//Location
				GridColumn gridCol4 = new GridColumn("Location", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol4.DisplayName = "Location";
				gridCol4.Moniker = moniker;
				gridCol4.Bind = colbind + ".Location";
				gridCol4.ToolTip = "Location";
				// In this grid, Location has no MaxSize set.
				grid.Columns.Add(gridCol4);

				//Capacity
				GridColumn gridCol5 = new GridColumn("Capacity", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol5.DisplayName = "Capacity";
				gridCol5.Moniker = moniker;
				gridCol5.Bind = colbind + ".Capacity";
				gridCol5.ToolTip = "Capacity: Number of people";
				// Capacity is integer-formatted here, but the pressure vessel grid leaves its
				// Capacity unformatted.
				gridCol5.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Integer;
				grid.Columns.Add(gridCol5);

				//KeyedAccess
				GridColumn gridCol6 = new GridColumn("KeyedAccess", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol6.DisplayName = "Keyed Access";
				gridCol6.Moniker = moniker;
				gridCol6.Bind = colbind + ".KeyedAccess";
				gridCol6.ToolTip = "Requires keyed access";
				// KeyedAccess and PowerDoors set DataType to Bool rather than a text format.
				gridCol6.DataType = Welririx.UI.Web.Controls.DataType.Bool;
				grid.Columns.Add(gridCol6);

				//Mfg
				GridColumn gridCol7 = new GridColumn("Mfg", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol7.DisplayName = "Mfg";
				gridCol7.Moniker = moniker;
				gridCol7.Bind = colbind + ".Mfg";
				gridCol7.ToolTip = "Manufacturer";
				grid.Columns.Add(gridCol7);

				//Openings
				GridColumn gridCol8 = new GridColumn("Openings", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol8.DisplayName = "Openings";
				gridCol8.Moniker = moniker;
				gridCol8.Bind = colbind + ".Openings";
				gridCol8.ToolTip = "Number of Openings";
				// Openings, Rise, Speed and Stops all use the Integer format. Their units appear
				// only in their tooltips.
				gridCol8.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Integer;
				grid.Columns.Add(gridCol8);

				//PowerDoors
				GridColumn gridCol9 = new GridColumn("PowerDoors", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol9.DisplayName = "Power Doors";
				gridCol9.Moniker = moniker;
				gridCol9.Bind = colbind + ".PowerDoors";
				gridCol9.ToolTip = "Has powered doors";
				gridCol9.DataType = Welririx.UI.Web.Controls.DataType.Bool;
				grid.Columns.Add(gridCol9);

				//Rise
				GridColumn gridCol10 = new GridColumn("Rise", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol10.DisplayName = "Rise";
				gridCol10.Moniker = moniker;
				gridCol10.Bind = colbind + ".Rise";
				gridCol10.ToolTip = "Rise in degrees";
				gridCol10.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Integer;
				grid.Columns.Add(gridCol10);

				//Speed
				GridColumn gridCol11 = new GridColumn("Speed", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol11.DisplayName = "Speed";
				gridCol11.Moniker = moniker;
				gridCol11.Bind = colbind + ".Speed";
				gridCol11.ToolTip = "Speed in feet per second";
				gridCol11.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Integer;
				grid.Columns.Add(gridCol11);

				//Stops
				GridColumn gridCol12 = new GridColumn("Stops", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol12.DisplayName = "Stops";
				gridCol12.Moniker = moniker;
				gridCol12.Bind = colbind + ".Stops";
				gridCol12.ToolTip = "Number of stops";
				gridCol12.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Integer;
				grid.Columns.Add(gridCol12);

				//EffectiveDate
				GridColumn gridCol13 = new GridColumn("EffectiveDate", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol13.DisplayName = "Effective Date";
				gridCol13.Moniker = moniker;
				gridCol13.Bind = colbind + ".EffectiveDate";
				gridCol13.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol13.ToolTip = "Date Entity became Effective";
				grid.Columns.Add(gridCol13);

				//ExpireDate
				GridColumn gridCol14 = new GridColumn("ExpireDate", "title", "ConveyanceKey.PropertyConveyanceKey");
				gridCol14.DisplayName = "Expire Date";
				gridCol14.Moniker = moniker;
				gridCol14.Bind = colbind + ".ExpireDate";
				gridCol14.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol14.ToolTip = "Date Entity Expired";
				grid.Columns.Add(gridCol14);

				// The key and sort names, ConveyanceKey and ConveyanceID, are the first
				// constructor arguments of the hidden key column and the description column.
				grid.KeyColumn = "ConveyanceKey";
				grid.Visible = true;

				// Rows are sorted ascending by the description column.
				grid.SortColumn = "ConveyanceID";
				grid.SortAscending = true;
			}
			// Returns Success on every call that got past the guard.
			return nResult;
		}

		/// <summary>
		/// Builds the pressure vessel grid with thirteen columns. It adds an ASME code popup, a
		/// Bool Steam column, and size caps on the description, manufacturer and serial number.
		/// </summary>
		public Welririx.Core.Result loadPressureVesselGrid(string gridbind, string moniker, string colbind, Welririx.UI.Web.Controls.Grid grid)
		{
			Welririx.Core.Result nResult = Welririx.Core.Result.Success;

			// Same guard: a null grid or an empty gridbind returns NoDataFound before anything is
			// set.
			if (grid == null || gridbind.Length <= 0) //must have grid binding. might be used for report and needs no grid object info
			{
				return Welririx.Core.Result.NoDataFound;
			}

			//other code checks for "grid == null" so put within the logic
			if (grid != null)
			{
				// The block above this line tests only grid != null. The guard has already
				// returned for a null grid, so this code runs on every call that reaches it.
				grid.Bind = gridbind;
				grid.Title = "Pressure Vessels";

				grid.CanEdit = true;
				grid.CanDelete = true;
				grid.CanAdd = true;
				grid.InlineEdit = true;

				// The change rule id is the add rule id, as in the other grids.
				grid.OnRowAddRuleId = "OnRowAddRule";
				grid.OnRowChangeRuleId = "OnRowAddRule";
				grid.OnRowDeleteRuleId = "OnRowDeleteRule";

				// Uses the pressure vessel create/update pair.
				grid.AddAccessID = PropertyAppletCommon.CreatePressureVessel;
				grid.EditAccessID = PropertyAppletCommon.UpdatePressureVessel;
				grid.DeleteAccessID = PropertyAppletCommon.UpdatePressureVessel;

				//PropertyVesselKey
				GridColumn gridCol0 = new GridColumn("VesselKey", "title", "VesselKey.PropertyVesselKey");
				gridCol0.DisplayName = "VesselKey";
				gridCol0.Moniker = moniker;
				gridCol0.Bind = colbind + ".PropertyVesselKey";
				gridCol0.HideAlways = true;
				grid.Columns.Add(gridCol0);

				//PropertyVesselID
				GridColumn gridCol1 = new GridColumn("VesselID", "title", "VesselKey.PropertyVesselKey");
				gridCol1.DisplayName = "Description";
				gridCol1.Moniker = moniker;
				gridCol1.Bind = colbind + ".PropertyVesselID";
				gridCol1.ToolTip = "Pressure Vessel Description";
				gridCol1.Required = true;
				// The description is required and capped at 20 characters, the tightest cap on any
				// description column in this class.
				gridCol1.MaxSize = 20;
				grid.Columns.Add(gridCol1);

				//Status
				GridColumn gridCol2 = new GridColumn("Status", "title", "VesselKey.PropertyVesselKey");
				gridCol2.DisplayName = "Status";
				gridCol2.Moniker = moniker;
				gridCol2.Bind = colbind + ".Status.Code";
				gridCol2.ToolTip = "Property Detail Status";
				gridCol2.HasPopup = true;
				grid.Columns.Add(gridCol2);

				//Type
				GridColumn gridCol3 = new GridColumn("Type", "title", "VesselKey.PropertyVesselKey");
				gridCol3.DisplayName = "Type";
				gridCol3.Moniker = moniker;
				gridCol3.Bind = colbind + ".Type.Code";
				gridCol3.ToolTip = "Pressure Vessel Type";
				gridCol3.HasPopup = true;
				grid.Columns.Add(gridCol3);

				//ASME_Code
				GridColumn gridCol4 = new GridColumn("ASME_Code", "title", "VesselKey.PropertyVesselKey");
				gridCol4.DisplayName = "ASME Code";
				gridCol4.Moniker = moniker;
				// ASME_Code is a third coded column. Like Status and Type, it binds to its Code
				// sub-field with a popup.
				gridCol4.Bind = colbind + ".ASME_Code.Code";
				gridCol4.ToolTip = "American Society of Mechanical Engineers (Code)";
				gridCol4.HasPopup = true;
				grid.Columns.Add(gridCol4);

				//Location
				GridColumn gridCol5 = new GridColumn("Location", "title", "VesselKey.PropertyVesselKey");
				gridCol5.DisplayName = "Location";
				gridCol5.Moniker = moniker;
				gridCol5.Bind = colbind + ".Location";
				gridCol5.ToolTip = "Location";
				// Location is capped at 300 characters, as in the occupancy grid.
				gridCol5.MaxSize = 300;
				grid.Columns.Add(gridCol5);

				//Capacity
				GridColumn gridCol6 = new GridColumn("Capacity", "title", "VesselKey.PropertyVesselKey");
				gridCol6.DisplayName = "Capacity";
				gridCol6.Moniker = moniker;
				gridCol6.Bind = colbind + ".Capacity";
				// Capacity has no format here, unlike the integer Capacity in the conveyance grid.
				gridCol6.ToolTip = "Capacity";
				grid.Columns.Add(gridCol6);

				//Mfg
				GridColumn gridCol7 = new GridColumn("Mfg", "title", "VesselKey.PropertyVesselKey");
				gridCol7.DisplayName = "Mfg";
				gridCol7.Moniker = moniker;
				gridCol7.Bind = colbind + ".Mfg";
				gridCol7.ToolTip = "Manufacturer";
				// The manufacturer is capped at 100 characters, and the serial number below at 50.
				gridCol7.MaxSize = 100;
				grid.Columns.Add(gridCol7);

				//Operation
				GridColumn gridCol8 = new GridColumn("Operation", "title", "VesselKey.PropertyVesselKey");
				gridCol8.DisplayName = "Operation";
				gridCol8.Moniker = moniker;
				gridCol8.Bind = colbind + ".Operation";
				// Operation is added with only a name, display name, moniker and bind: no tooltip,
				// format or cap.
				grid.Columns.Add(gridCol8);

				//Serial Number
				GridColumn gridCol9 = new GridColumn("SerialNumber", "title", "VesselKey.PropertyVesselKey");
				// The display name SerialNumber has no space, unlike the spaced display names
				// elsewhere.
				gridCol9.DisplayName = "SerialNumber";
				gridCol9.Moniker = moniker;
				gridCol9.Bind = colbind + ".SerialNumber";
				gridCol9.MaxSize = 50;
				grid.Columns.Add(gridCol9);

				//Steam
				GridColumn gridCol10 = new GridColumn("Steam", "title", "VesselKey.PropertyVesselKey");
				gridCol10.DisplayName = "Steam";
				gridCol10.Moniker = moniker;
				gridCol10.Bind = colbind + ".Steam";
				// Steam is a Bool column.
				gridCol10.DataType = Welririx.UI.Web.Controls.DataType.Bool;
				gridCol10.ToolTip = "Steam";
				grid.Columns.Add(gridCol10);

				//EffectiveDate
				GridColumn gridCol11 = new GridColumn("EffectiveDate", "title", "VesselKey.PropertyVesselKey");
				gridCol11.DisplayName = "Effective Date";
				gridCol11.Moniker = moniker;
				gridCol11.Bind = colbind + ".EffectiveDate";
				gridCol11.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol11.ToolTip = "Date Entity became Effective";
				grid.Columns.Add(gridCol11);

				//ExpireDate
				GridColumn gridCol12 = new GridColumn("ExpireDate", "title", "VesselKey.PropertyVesselKey");
				gridCol12.DisplayName = "Expire Date";
				gridCol12.Moniker = moniker;
				gridCol12.Bind = colbind + ".ExpireDate";
				gridCol12.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol12.ToolTip = "Date Entity Expired";
				grid.Columns.Add(gridCol12);

				// The key and sort names match the first constructor arguments of the key and
				// description columns.
				grid.KeyColumn = "VesselKey";
				grid.Visible = true;

				// Rows are sorted ascending by the description column, VesselID.
				grid.SortColumn = "VesselID";
				grid.SortAscending = true;
			}
			// Returns Success on every call that got past the guard.
			return nResult;
		}

		/// <summary>
		/// Builds the facade grid with the shortest column set used here: hidden key, required
		/// description, Status and Type popups, Location, and the two dates.
		/// </summary>
		public Welririx.Core.Result loadFacadeGrid(string gridbind, string moniker, string colbind, Welririx.UI.Web.Controls.Grid grid)
		{
			Welririx.Core.Result nResult = Welririx.Core.Result.Success;

			// Same guard: a null grid or an empty gridbind returns NoDataFound.
			if (grid == null || gridbind.Length <= 0) //must have grid binding. might be used for report and needs no grid object info
			{
				return Welririx.Core.Result.NoDataFound;
			}

			//other code checks for "grid == null" so put within the logic
			if (grid != null)
			{
				// Sets only the grid's bind and title before the shared edit settings that follow.
				grid.Bind = gridbind;
				grid.Title = "Facades";

				grid.CanEdit = true;
				grid.CanDelete = true;
				grid.CanAdd = true;
				grid.InlineEdit = true;

				// Add and change share a rule id, and delete has its own.
				grid.OnRowAddRuleId = "OnRowAddRule";
				grid.OnRowChangeRuleId = "OnRowAddRule";
				grid.OnRowDeleteRuleId = "OnRowDeleteRule";

				// Uses the facade create/update pair, with update covering delete.
				grid.AddAccessID = PropertyAppletCommon.CreateFacade;
				grid.EditAccessID = PropertyAppletCommon.UpdateFacade;
				grid.DeleteAccessID = PropertyAppletCommon.UpdateFacade;

				//PropertyFacadeKey
				GridColumn gridCol0 = new GridColumn("FacadeKey", "title", "FacadeKey.PropertyFacadeKey");
				// The hidden key column is named FacadeKey, and its bind is colbind plus
				// ".PropertyFacadeKey".
				gridCol0.DisplayName = "FacadeKey";
				gridCol0.Moniker = moniker;
				gridCol0.Bind = colbind + ".PropertyFacadeKey";
				gridCol0.HideAlways = true;
				grid.Columns.Add(gridCol0);

				//PropertyFacadeID
				GridColumn gridCol1 = new GridColumn("FacadeID", "title", "FacadeKey.PropertyFacadeKey");
				gridCol1.DisplayName = "Description";
				gridCol1.Moniker = moniker;
				gridCol1.Bind = colbind + ".PropertyFacadeID";
				gridCol1.ToolTip = "Facade Description";
				// Required is set on the description only.
				gridCol1.Required = true;
				grid.Columns.Add(gridCol1);

				//Status
				GridColumn gridCol2 = new GridColumn("Status", "title", "FacadeKey.PropertyFacadeKey");
				gridCol2.DisplayName = "Status";
				gridCol2.Moniker = moniker;
				gridCol2.Bind = colbind + ".Status.Code";
				gridCol2.ToolTip = "Property Detail Status";
				gridCol2.HasPopup = true;
				grid.Columns.Add(gridCol2);

				//Type
				GridColumn gridCol3 = new GridColumn("Type", "title", "FacadeKey.PropertyFacadeKey");
				gridCol3.DisplayName = "Type";
				gridCol3.Moniker = moniker;
				gridCol3.Bind = colbind + ".Type.Code";
				gridCol3.ToolTip = "Facade Type";
				gridCol3.HasPopup = true;
				grid.Columns.Add(gridCol3);

				//Location
				GridColumn gridCol4 = new GridColumn("Location", "title", "FacadeKey.PropertyFacadeKey");
				gridCol4.DisplayName = "Location";
				gridCol4.Moniker = moniker;
				gridCol4.Bind = colbind + ".Location";
				// Location here has neither a tooltip nor a size cap.
				grid.Columns.Add(gridCol4);

				//EffectiveDate
				GridColumn gridCol6 = new GridColumn("EffectiveDate", "title", "FacadeKey.PropertyFacadeKey");
				// The variable numbering skips from gridCol4 to gridCol6. Only the order of the
				// Columns.Add calls decides which columns the grid holds.
				gridCol6.DisplayName = "Effective Date";
				gridCol6.Moniker = moniker;
				gridCol6.Bind = colbind + ".EffectiveDate";
				gridCol6.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol6.ToolTip = "Date Entity became Effective";
				grid.Columns.Add(gridCol6);

				//ExpireDate
				GridColumn gridCol7 = new GridColumn("ExpireDate", "title", "FacadeKey.PropertyFacadeKey");
				gridCol7.DisplayName = "Expire Date";
				gridCol7.Moniker = moniker;
				gridCol7.Bind = colbind + ".ExpireDate";
				gridCol7.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol7.ToolTip = "Date Entity Expired";
				grid.Columns.Add(gridCol7);

				// KeyColumn and SortColumn name the key and description columns by their first
				// constructor argument.
				grid.KeyColumn = "FacadeKey";
				grid.Visible = true;

				grid.SortColumn = "FacadeID";
				grid.SortAscending = true;
			}
			// Returns Success on every call that got past the guard.
			return nResult;
		}

		/// <summary>
		/// Builds the equipment grid with the same seven-column layout as the facade grid, under
		/// the equipment title and access ids.
		/// </summary>
		public Welririx.Core.Result loadEquipmentGrid(string gridbind, string moniker, string colbind, Welririx.UI.Web.Controls.Grid grid)
		{
			Welririx.Core.Result nResult = Welririx.Core.Result.Success;

			// Same guard: a null grid or an empty gridbind returns NoDataFound.
			if (grid == null || gridbind.Length <= 0) //must have grid binding. might be used for report and needs no grid object info
			{
				return Welririx.Core.Result.NoDataFound;
			}

			//other code checks for "grid == null" so put within the logic
			if (grid != null)
			{
				grid.Bind = gridbind;
				grid.Title = "Equipment";

				grid.CanEdit = true;
				grid.CanDelete = true;
				grid.CanAdd = true;
				grid.InlineEdit = true;

				// The change rule id is the add rule id here too.
				grid.OnRowAddRuleId = "OnRowAddRule";
				grid.OnRowChangeRuleId = "OnRowAddRule";
				grid.OnRowDeleteRuleId = "OnRowDeleteRule";

				// Uses the equipment create/update pair, with update covering delete.
				grid.AddAccessID = PropertyAppletCommon.CreateEquipment;
				grid.EditAccessID = PropertyAppletCommon.UpdateEquipment;
				grid.DeleteAccessID = PropertyAppletCommon.UpdateEquipment;

				//PropertyEquipmentKey
				GridColumn gridCol0 = new GridColumn("EquipmentKey", "title", "EquipKey.PropertyEquipmentKey");
				// The hidden key column is named EquipmentKey, and its bind is colbind plus
				// ".PropertyEquipmentKey".
				gridCol0.DisplayName = "EquipmentKey";
				gridCol0.Moniker = moniker;
				gridCol0.Bind = colbind + ".PropertyEquipmentKey";
				gridCol0.HideAlways = true;
				grid.Columns.Add(gridCol0);

				//PropertyEquipmentID
				GridColumn gridCol1 = new GridColumn("EquipmentID", "title", "EquipKey.PropertyEquipmentKey");
				gridCol1.DisplayName = "Description";
				gridCol1.Moniker = moniker;
				gridCol1.Bind = colbind + ".PropertyEquipmentID";
				gridCol1.ToolTip = "Equipment Description";
				// Only the description column is required.
				gridCol1.Required = true;
				grid.Columns.Add(gridCol1);

				//Status
				GridColumn gridCol2 = new GridColumn("Status", "title", "EquipKey.PropertyEquipmentKey");
				gridCol2.DisplayName = "Status";
				gridCol2.Moniker = moniker;
				gridCol2.Bind = colbind + ".Status.Code";
				gridCol2.ToolTip = "Property Detail Status";
				gridCol2.HasPopup = true;
				grid.Columns.Add(gridCol2);

				//Type
				GridColumn gridCol3 = new GridColumn("Type", "title", "EquipKey.PropertyEquipmentKey");
				gridCol3.DisplayName = "Type";
				gridCol3.Moniker = moniker;
				gridCol3.Bind = colbind + ".Type.Code";
				gridCol3.ToolTip = "Equipment Type";
				gridCol3.HasPopup = true;
				grid.Columns.Add(gridCol3);

				//Location
				GridColumn gridCol4 = new GridColumn("Location", "title", "EquipKey.PropertyEquipmentKey");
				gridCol4.DisplayName = "Location";
				gridCol4.Moniker = moniker;
				gridCol4.Bind = colbind + ".Location";
				// Location has no tooltip and no size cap.
				grid.Columns.Add(gridCol4);

				//EffectiveDate
				GridColumn gridCol6 = new GridColumn("EffectiveDate", "title", "EquipKey.PropertyEquipmentKey");
				gridCol6.DisplayName = "Effective Date";
				gridCol6.Moniker = moniker;
				gridCol6.Bind = colbind + ".EffectiveDate";
				gridCol6.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol6.ToolTip = "Date Entity became Effective";
				grid.Columns.Add(gridCol6);

				//ExpireDate
				GridColumn gridCol7 = new GridColumn("ExpireDate", "title", "EquipKey.PropertyEquipmentKey");
				gridCol7.DisplayName = "Expire Date";
				gridCol7.Moniker = moniker;
				gridCol7.Bind = colbind + ".ExpireDate";
				gridCol7.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol7.ToolTip = "Date Entity Expired";
				grid.Columns.Add(gridCol7);

				// The key and sort names, EquipmentKey and EquipmentID, are the first constructor
				// arguments of the key and description columns.
				grid.KeyColumn = "EquipmentKey";
				grid.Visible = true;

				grid.SortColumn = "EquipmentID";
				grid.SortAscending = true;
			}
			// Returns Success on every call that got past the guard.
			return nResult;
		}

		/// <summary>
		/// Builds the crane and derrick grid: the facade-style layout plus a manufacturer column
		/// before the dates.
		/// </summary>
		public Welririx.Core.Result loadCraneDerrickGrid(string gridbind, string moniker, string colbind, Welririx.UI.Web.Controls.Grid grid)
		{
			Welririx.Core.Result nResult = Welririx.Core.Result.Success;

			// Same guard: a null grid or an empty gridbind returns NoDataFound.
			if (grid == null || gridbind.Length <= 0) //must have grid binding. might be used for report and needs no grid object info
			{
				return Welririx.Core.Result.NoDataFound;
			}

			//other code checks for "grid == null" so put within the logic
			if (grid != null)
			{
				grid.Bind = gridbind;
				grid.Title = "Cranes and Derricks";

				grid.CanEdit = true;
				grid.CanDelete = true;
				grid.CanAdd = true;
				grid.InlineEdit = true;

				// Add and change share a rule id.
				grid.OnRowAddRuleId = "OnRowAddRule";
				grid.OnRowChangeRuleId = "OnRowAddRule";
				grid.OnRowDeleteRuleId = "OnRowDeleteRule";

				// Uses the CreateCrane/UpdateCrane pair, with update covering delete.
				grid.AddAccessID = PropertyAppletCommon.CreateCrane;
				grid.EditAccessID = PropertyAppletCommon.UpdateCrane;
				grid.DeleteAccessID = PropertyAppletCommon.UpdateCrane;

				//PropertyCraneDerrickKey
				GridColumn gridCol0 = new GridColumn("CraneDerrickKey", "title", "CraneDerrickKey.PropertyCraneDerrickKey");
				gridCol0.DisplayName = "CraneDerrickKey";
				gridCol0.Moniker = moniker;
				// The key binds to colbind plus ".PropertyCraneDerrickKey" and is hidden.
				gridCol0.Bind = colbind + ".PropertyCraneDerrickKey";
				gridCol0.HideAlways = true;
				grid.Columns.Add(gridCol0);

				//PropertyCraneDerrickID
				GridColumn gridCol1 = new GridColumn("CraneDerrickID", "title", "CraneDerrickKey.PropertyCraneDerrickKey");
				gridCol1.DisplayName = "Description";
				gridCol1.Moniker = moniker;
				// The description binds to colbind plus ".CraneDerrickID". With colbind "Crane"
				// this gives "Crane.CraneDerrickID".
				gridCol1.Bind = colbind + ".CraneDerrickID";
				gridCol1.Required = true;
				gridCol1.ToolTip = "Crane/Derrick Description";
				grid.Columns.Add(gridCol1);

				//Status
				GridColumn gridCol2 = new GridColumn("Status", "title", "CraneDerrickKey.PropertyCraneDerrickKey");
				gridCol2.DisplayName = "Status";
				gridCol2.Moniker = moniker;
				gridCol2.Bind = colbind + ".Status.Code";
				gridCol2.ToolTip = "Property Detail Status";
				gridCol2.HasPopup = true;
				grid.Columns.Add(gridCol2);

				//Type
				GridColumn gridCol3 = new GridColumn("Type", "title", "CraneDerrickKey.PropertyCraneDerrickKey");
				gridCol3.DisplayName = "Type";
				gridCol3.Moniker = moniker;
				gridCol3.Bind = colbind + ".Type.Code";
				gridCol3.ToolTip = "Crane/Derrick Type";
				gridCol3.HasPopup = true;
				grid.Columns.Add(gridCol3);

				//Location
				GridColumn gridCol4 = new GridColumn("Location", "title", "CraneDerrickKey.PropertyCraneDerrickKey");
				gridCol4.DisplayName = "Location";
				gridCol4.Moniker = moniker;
				gridCol4.Bind = colbind + ".Location";
				gridCol4.ToolTip = "Location";
				grid.Columns.Add(gridCol4);

				//Mfg
				GridColumn gridCol5 = new GridColumn("Mfg", "title", "CraneDerrickKey.PropertyCraneDerrickKey");
				gridCol5.DisplayName = "Mfg";
				gridCol5.Moniker = moniker;
				// Mfg has a tooltip but no size cap in this grid.
				gridCol5.Bind = colbind + ".Mfg";
				gridCol5.ToolTip = "Manufacturer";
				grid.Columns.Add(gridCol5);

				//EffectiveDate
				GridColumn gridCol6 = new GridColumn("EffectiveDate", "title", "CraneDerrickKey.PropertyCraneDerrickKey");
				gridCol6.DisplayName = "Effective Date";
				gridCol6.Moniker = moniker;
				gridCol6.Bind = colbind + ".EffectiveDate";
				gridCol6.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol6.ToolTip = "Date Entity became Effective";
				grid.Columns.Add(gridCol6);

				//ExpireDate
				GridColumn gridCol7 = new GridColumn("ExpireDate", "title", "CraneDerrickKey.PropertyCraneDerrickKey");
				gridCol7.DisplayName = "Expire Date";
				gridCol7.Moniker = moniker;
				gridCol7.Bind = colbind + ".ExpireDate";
				gridCol7.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol7.ToolTip = "Date Entity Expired";
				grid.Columns.Add(gridCol7);

				// The key and sort names match the first constructor arguments of the key and
				// description columns.
				grid.KeyColumn = "CraneDerrickKey";
				grid.Visible = true;

				grid.SortColumn = "CraneDerrickID";
				grid.SortAscending = true;
			}
			// Returns Success on every call that got past the guard.
			return nResult;
		}

		/// <summary>
		/// Builds the material grid with the same seven-column layout as the facade and equipment
		/// grids, under the material title and access ids.
		/// </summary>
		public Welririx.Core.Result loadMaterialGrid(string gridbind, string moniker, string colbind, Welririx.UI.Web.Controls.Grid grid)
		{
			Welririx.Core.Result nResult = Welririx.Core.Result.Success;

			// Same guard: a null grid or an empty gridbind returns NoDataFound.
			if (grid == null || gridbind.Length <= 0) //must have grid binding. might be used for report and needs no grid object info
			{
				return Welririx.Core.Result.NoDataFound;
			}

			//other code checks for "grid == null" so put within the logic
			if (grid != null)
			{
				grid.Bind = gridbind;
				grid.Title = "Material";

				grid.CanEdit = true;
				grid.CanDelete = true;
				grid.CanAdd = true;
				grid.InlineEdit = true;

				// The change rule id is the add rule id.
				grid.OnRowAddRuleId = "OnRowAddRule";
				grid.OnRowChangeRuleId = "OnRowAddRule";
				grid.OnRowDeleteRuleId = "OnRowDeleteRule";

				// Uses the material create/update pair, with update covering delete.
				grid.AddAccessID = PropertyAppletCommon.CreateMaterial;
				grid.EditAccessID = PropertyAppletCommon.UpdateMaterial;
				grid.DeleteAccessID = PropertyAppletCommon.UpdateMaterial;

				//PropertyMaterialKey
				GridColumn gridCol0 = new GridColumn("MaterialKey", "title", "MaterialKey.PropertyMaterialKey");
				// The hidden key column is named MaterialKey, and its bind is colbind plus
				// ".PropertyMaterialKey".
				gridCol0.DisplayName = "MaterialKey";
				gridCol0.Moniker = moniker;
				gridCol0.Bind = colbind + ".PropertyMaterialKey";
				gridCol0.HideAlways = true;
				grid.Columns.Add(gridCol0);

				//PropertyMaterialID
				GridColumn gridCol1 = new GridColumn("MaterialID", "title", "MaterialKey.PropertyMaterialKey");
				gridCol1.DisplayName = "Description";
				gridCol1.Moniker = moniker;
				gridCol1.Bind = colbind + ".PropertyMaterialID";
				gridCol1.ToolTip = "Material Description";
				// Only the description column is required.
				gridCol1.Required = true;
				grid.Columns.Add(gridCol1);

				//Status
				GridColumn gridCol2 = new GridColumn("Status", "title", "MaterialKey.PropertyMaterialKey");
				gridCol2.DisplayName = "Status";
				gridCol2.Moniker = moniker;
				gridCol2.Bind = colbind + ".Status.Code";
				gridCol2.ToolTip = "Property Detail Status";
				gridCol2.HasPopup = true;
				grid.Columns.Add(gridCol2);

				//Type
				GridColumn gridCol3 = new GridColumn("Type", "title", "MaterialKey.PropertyMaterialKey");
				gridCol3.DisplayName = "Type";
				gridCol3.Moniker = moniker;
				gridCol3.Bind = colbind + ".Type.Code";
				gridCol3.ToolTip = "Material Type";
				gridCol3.HasPopup = true;
				grid.Columns.Add(gridCol3);

				//Location
				GridColumn gridCol4 = new GridColumn("Location", "title", "MaterialKey.PropertyMaterialKey");
				gridCol4.DisplayName = "Location";
				gridCol4.Moniker = moniker;
				gridCol4.Bind = colbind + ".Location";
				gridCol4.ToolTip = "Location";
				grid.Columns.Add(gridCol4);

				//EffectiveDate
				GridColumn gridCol6 = new GridColumn("EffectiveDate", "title", "MaterialKey.PropertyMaterialKey");
				gridCol6.DisplayName = "Effective Date";
				gridCol6.Moniker = moniker;
				gridCol6.Bind = colbind + ".EffectiveDate";
				gridCol6.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol6.ToolTip = "Date Entity became Effective";
				grid.Columns.Add(gridCol6);

				//ExpireDate
				GridColumn gridCol7 = new GridColumn("ExpireDate", "title", "MaterialKey.PropertyMaterialKey");
				gridCol7.DisplayName = "Expire Date";
				gridCol7.Moniker = moniker;
				gridCol7.Bind = colbind + ".ExpireDate";
				gridCol7.Format = Welririx.UI.Web.Controls.EditBox.TextFormats.Date;
				gridCol7.ToolTip = "Date Entity Expired";
				grid.Columns.Add(gridCol7);

				// KeyColumn and SortColumn name MaterialKey and MaterialID, the first constructor
				// arguments of the key and description columns.
				grid.KeyColumn = "MaterialKey";
				grid.Visible = true;

				grid.SortColumn = "MaterialID";
				grid.SortAscending = true;
			}
			// Returns Success on every call that got past the guard.
			return nResult;
		}
	}
}
