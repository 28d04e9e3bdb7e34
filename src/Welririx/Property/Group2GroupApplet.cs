/*
 * Detail applet that shows a property's group links in a grid and saves groups added there.
 * SetDefaultValues registers a PropertyInformation component under the ID "PO". InitViewEx loads
 * that component by a key taken from an int or from a group link collection, then runs base
 * initialisation. InitialLoad configures gridProperty bound to PO.PropertyInformationGroupLinks.
 * OnRowAddRule turns added rows into loaded PropertyGroup entries and writes the links in a
 * transaction. The other methods fetch the component through CompList and rely on SetDefaultValues
 * having registered it.
 */
using System;
using Welririx.ControlLoader;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.Reporting;
using System.Security.Permissions;

namespace Welririx.Property
{
	public class Group2GroupApplet : BrowserDetailApplet
	{
		/// <summary>
		/// This ID is used by every CompList lookup here and also in the grid's Bind path
		/// "PO.PropertyInformationGroupLinks", so changing it means updating both.
		/// </summary>
		private const string CompListID = "PO";
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/PropertyDetailPanel.ascx";
			}
		}


		protected override Result SetDefaultValues()
		{
			Result _hr = base.SetDefaultValues();
			if (_hr.IsSuccess)
			{
				CompList.Add("Welririx.Property.PropertyInformation", CompListID);
			}
			return _hr;
		}

		public override Result InitViewEx(object key, string strUccControl)
		{
			Result _hr = Result.Success;
			if (key != null)
			{
				if (key is Int32)
				{
					// Integer keys of 1 or less, such as 0 or 1, skip loading and go straight to
					// base initialisation.
					if ((int)key > 1)
					{
						_hr = LoadProperty((int)key);
					}
				}
				else
				{
					// If the key is not a link collection, the cast throws and is swallowed,
					// propertyKey stays 0, and nothing is loaded.
					int propertyKey = 0;
					try
					{
						propertyKey = ((IPropertyInformationGroupLinkCollection)key).PropertyKey;
					}
					catch (Exception) { }
					if (_hr.IsSuccess && propertyKey > 1)
					{
						_hr = LoadProperty(propertyKey);
					}
				}
			}

			// Base initialisation runs only when nothing was loaded or the property was found;
			// otherwise the LoadProperty result is returned.
			if (_hr.IsSuccess && !_hr.IsNoDataFound)
			{
				_hr = base.InitViewEx(key, strUccControl);
			}
			return _hr;
		}

		protected override Result InitialLoad(string ID)
		{
			Result _hr = Result.Success;
			IPropertyInformation _property = (IPropertyInformation)CompList.GetByID(CompListID);

			Grid _propertyGrid = (Grid)this.FindControl("gridProperty");
			if (_propertyGrid != null)
			{
				_propertyGrid.Bind = "PO.PropertyInformationGroupLinks";
				_propertyGrid.Title = "Associated Groups";
				_propertyGrid.CanEdit = true;
				_propertyGrid.CanDelete = true;
				_propertyGrid.CanAdd = true;
				_propertyGrid.OnRowAddRuleId = "OnRowAddRule";

				GridColumn _column;
				// This column is always hidden. KeyColumn below names it, so rows are identified
				// by GroupKey while users see only Group ID.
				_column = new GridColumn("GroupKey", "title", "GroupKey.GroupKey");
				_column.DisplayName = "GroupKey";
				_column.Moniker = "Welririx.Property.PropertyInformationGroupLink";
				_column.Bind = "GroupKey.GroupKey";
				_column.HideAlways = true;
				_propertyGrid.Columns.Add(_column);

				// Group ID is the only visible column and it is required. OnRowAddRule finds added
				// values by this column ID.
				_column = new GridColumn("GroupID", "title", "GroupKey.GroupID");
				_column.DisplayName = "Group ID";
				_column.Moniker = "Welririx.Property.PropertyInformationGroupLink";
				_column.Bind = "GroupKey.GroupID";
				_column.Required = true;
				_propertyGrid.Columns.Add(_column);

				_propertyGrid.KeyColumn = "GroupKey";
				_propertyGrid.Visible = true;
			}

			return _hr;
		}

		private Result LoadProperty(int propkey)
		{
			Result _hr = Result.Success;
			IPropertyInformation _property = (IPropertyInformation)CompList.GetByID(CompListID);
			_property.ProcessCollectionsRecursively = true;
			_property.PropertyKey = propkey;
			// Only the property's own LoadByKey result is returned. The three link collection
			// loads after it do not change _hr.
			_hr = _property.LoadByKey();
			_property.PropertyInformationGroupLinks.LoadByKey();
			int _cnt = _property.PropertyInformationGroupLinks.Count;
			string _propertyID = _property.PropertyID;
			int _groupKey = _property.PropertyInformationGroupLinks.GroupKey;
			int _propKey = _property.PropertyInformationGroupLinks.PropertyKey;
			_property.PropertyOccupancyLinks.LoadByKey();
			_cnt = _property.PropertyOccupancyLinks.Count;
			_property.PropertyVesselLinkLinks.LoadByKey();
			_cnt = _property.PropertyVesselLinkLinks.Count;

			return _hr;
		}




		public Group2GroupApplet()
		{
		}

		public Result OnRowAddRule()
		{
			Result hr = Result.Success;

			IPropertyInformation _propertyInfo = (IPropertyInformation)CompList.GetByID(CompListID);
			int ct = _propertyInfo.PropertyInformationGroupLinks.Count;

			// The grid state is fetched by a control ID containing "gridProperty", and only its
			// AddedRows are walked.
			GridState _state = (GridState)GetControlValueContaining("gridProperty");

			foreach (GridState.GridRow _row in _state.AddedRows)
			{
				IPropertyGroup _propertyGroup = null;
				foreach (GridState.GridCell _cell in _row.Cells)
				{
					if (_cell.Column.ID == "GroupID")
					{
						IPropertyInformationGroupLinkCollection _col = _propertyInfo.PropertyInformationGroupLinks;
						_propertyGroup = (IPropertyGroup)NewComponent("Welririx.Property.PropertyGroup");
						// Each added row's Group ID value is resolved to a PropertyGroup through
						// LoadByID and added to the link collection. The inner loop stops at that
						// cell, so a row without a GroupID cell adds nothing.
						_propertyGroup.GroupID = _cell.Value.ToString();
						_propertyGroup.LoadByID();
						int _propertyKey = _col.PropertyKey;
						_col.Add(_propertyGroup);
						_state.Refresh(true);
						break;
					}
				}
			}
			ct = _propertyInfo.PropertyInformationGroupLinks.Count;

			_propertyInfo.ProcessCollectionsRecursively = true;
			// The link collection's Update runs inside a transaction opened on the property
			// component, and a successful result commits it.
			_propertyInfo.BeginTransaction();
			hr = _propertyInfo.PropertyInformationGroupLinks.Update();
			// On failure the transaction is rolled back.
			if (hr.IsSuccess)
			{
				_propertyInfo.CommitTransaction();
			}
			else
			{
				_propertyInfo.RollBackTransaction();
			}

			return hr;
		}
	}
}
