/*
 * Builds and runs the property search. The panel is chosen by server culture, and SetDefaultValues
 * registers a property component and an address component. GetSearchParams turns control values
 * and those components into where clauses and select columns, which DoSearch passes to
 * GetSearchResults. Filters come from the parcel edit boxes, the address component, an optional
 * asset type handled by a child applet, the property ID, name and type, and the expired checkbox.
 * InitialLoad removes the asset group box for users without the Asset Management license.
 */
using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.Core.Report;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
	public class PropertyBrowserSearchApplet : BrowserSearchApplet
	{
		const string m_csDefaultPage = @"/PropertyBrowserSearchPanel.ascx";
		private const string CompListID = "PO";
		private const string AddressComplistID = "Address";
		

		protected override string PageUrl {
			// Lower-casing the culture name lets an "en-US" culture match and load the US panel;
			// any other culture gets the default panel.
			get { return (ServerApplication.SysConfig.Culture.Name.ToLower() == "en-us") ? PagePath + @"/PropertyBrowserSearchPanelUS.ascx" : PagePath + m_csDefaultPage;}
		}

		protected override Result SetDefaultValues() {
			Result result=base.SetDefaultValues();

            if(result.IsSuccess) {
		        CompList.Add("Welririx.Property.PropertyInformation", CompListID);
            }

            if (result.IsSuccess){
                CompList.Add("Welririx.Property.Address", AddressComplistID);
            }

			return result;
		}

		public override Result DoSearch(out DataSetPager data) {
			Result result=Result.Success;
			DBOperativeCollection selectKeys = new DBOperativeCollection();
			DBOperativeCollection oWhere = new DBOperativeCollection();
			// The search runs with no ordering and without keys only, and data stays null when
			// building the parameters fails.
			result = GetSearchParams(selectKeys, oWhere, null, false);
			data = null;
			if (result.IsSuccess)
				result = GetSearchResults(out data, selectKeys, oWhere);
			return result;
		}
		public override Result GetSearchParams(DBOperativeCollection oSelect, DBOperativeCollection oWhere, DBOperativeCollection orderBy, bool bKeysOnly) {
		    Result result = Result.Success;

			// Each parcel edit box adds a Like clause on the linked parcel field only when it
			// holds a non-empty string.
			AddLinkedPropertyWhere(oWhere, "ebParcelID", "ParcelID");
			AddLinkedPropertyWhere(oWhere, "ebParcelName", "ParcelName");
			AddLinkedPropertyWhere(oWhere, "ebParcelType", "ParcelType.Code");
			AddLinkedPropertyWhere(oWhere, "ebParcelStatus", "ParcelStatus.Code");
			AddLinkedPropertyWhere(oWhere, "ebCounty", "County.Code");
			AddLinkedPropertyWhere(oWhere, "ebArea", "Area.Code");
			AddLinkedPropertyWhere(oWhere, "ebSubdivision", "SubdivisionCode");
			
			

			IAddress oAddress=(IAddress)CompList.GetByID(AddressComplistID);
			// The address component adds its own clauses against the property's address links into
			// the same where collection.
			oAddress.GetSearchParams("Property", "PropertyInformation.PropertyAddressLinks.AddressKey", null, oWhere, null, true, false);
			VisualApplet oChildApplet;

			// Set up asset type search
		
			int assetType = 0;
			// The asset filter applies only when the dropdown holds a positive integer asset type.
			if (int.TryParse(GetControlValueContaining<string>("ACAssetParam_ddl"), out assetType) && assetType > 0)
			{
			    IAsset oAsset = NewComponent<IAsset>();
				oAsset.AssetType.AssetType = assetType;
				// The count taken here shows afterwards whether the child applet added any clause.
				int wherecount = oWhere.Count;

				VisualDelegate appletInfo = FindChild(oAsset.AssetType.AppletMoniker);
				// If no child applet is found for the asset type's moniker, nothing is added, and
				// the count check below then adds nothing either.
				if (appletInfo != null)
				{
					result += VisualApplet.GetAppletInstance(out oChildApplet, new VisualContext(null, Page, null, appletInfo.AppletID, appletInfo.Moniker, VContext.Data));
				
					if (result.IsSuccess)
					{
						// The child appends to the same select and where collections, with no
						// ordering and keys only set to true.
						result += oChildApplet.GetSearchParams(oSelect, oWhere, null, true);
					}
				}
				//if a where clause was added, we have to AND the result with the AssetProperty chid.
				if (oWhere.Count != wherecount)
				{
					oWhere.Add(new IDOperativeByCommonID("Property","PropertyInformation.AssetProperties.AssetKey.AssetKey",ComparisonOperator.Equals,1));
				}
			}
		    IPropertyInformation oPropInfo = (IPropertyInformation)CompList.GetByID(CompListID);
			// Property ID, name and type are read from the property component, and each one adds a
			// Like clause only when it is non-null and non-empty.
			if (oPropInfo.PropertyID != null && oPropInfo.PropertyID.Length > 0)
			{
				oWhere.Add(new IDOperativeByCommonID("Property","PropertyInformation.PropertyID", ComparisonOperator.Like,oPropInfo.PropertyID));
			}
			if (oPropInfo.PropertyName != null && oPropInfo.PropertyName.Length > 0)
			{
				oWhere.Add(new IDOperativeByCommonID("Property","PropertyInformation.PropertyName", ComparisonOperator.Like,oPropInfo.PropertyName));
			}
			if (oPropInfo.PropertyType.Code != null && oPropInfo.PropertyType.Code.Length > 0)
			{
				oWhere.Add(new IDOperativeByCommonID("Property","PropertyInformation.PropertyType.Code", ComparisonOperator.Like,oPropInfo.PropertyType.Code));
			}
			if (bKeysOnly)
			{
				// With keys only, the property key goes into the select list ahead of the columns
				// added below.
				oSelect.Add(new IDOperativeByCommonID("Property", "PropertyInformation.PropertyKey"));
			}
			
			// Leaving cbExpired unchecked keeps properties with no expiry date or an expiry date
			// later than now, joined with OR and nested under AND; checking it removes the filter.
			Object oCtrl = GetControlValueContaining("cbExpired");
			if (oCtrl != null)
			{
				bool bExpired = (bool)oCtrl;
				if (!bExpired)
				{
					DBOperativeCollection oExpireSearch = new DBOperativeCollection();
					oExpireSearch.Add(new IDOperativeByCommonID("Property","PropertyInformation.ExpireDate",ComparisonOperator.IsNull,"null"));
					oExpireSearch.Add(new IDOperativeByCommonID("Property","PropertyInformation.ExpireDate",ComparisonOperator.GreaterThan, ServerApplication.GetDateNow()));
					oWhere.Add(new IDOpNestCollection(oExpireSearch, Concatinator.OR, Concatinator.AND));
				}
			}

		    // IsCurrent and Version are selected on every call, whatever the value of bKeysOnly.
		    oSelect.Add(new IDOperativeByCommonID("Property", "PropertyInformation.IsCurrent"));

		    oSelect.Add(new IDOperativeByCommonID("Property", "PropertyInformation.Version"));
		    return result;
		}
		/// <summary>
		/// Example: controlID "ebCounty" with propertyName "County.Code" and a value of "X" adds a
		/// Like clause on PropertyInformation.Property_Parcels.ParcelKey.County.Code with "X". A
		/// missing control or an empty string adds nothing.
		/// </summary>
		private void AddLinkedPropertyWhere(DBOperativeCollection oWhere, string controlID, string propertyName)
		{
			Object oCtrl = GetControlValueContaining(controlID);
			if (oCtrl != null)
			{
				String strVal = (string)oCtrl;
				if (strVal != String.Empty && strVal != null)
				{
					oWhere.Add(new IDOperativeByCommonID("Property","PropertyInformation.Property_Parcels.ParcelKey." + propertyName, ComparisonOperator.Like,strVal));
				}
			}
		}

		protected override Result InitialLoad()
		{
			if (!CurrentUser.HasLicense("Asset Management"))
			{
				GroupBox gb = FindControl("gbAsset") as GroupBox;
				if (gb != null)
				{
					// Removing the group box from its parent's controls takes the asset search
					// controls out of the page before the base load runs.
					gb.Parent.Controls.Remove(gb);
				}
			}
			return base.InitialLoad ();
		}
	}
}
