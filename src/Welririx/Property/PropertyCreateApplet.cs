/*
 * Drives a modal form for creating one new property record. SetDefaultValues replaces the "PO"
 * PropertyInformation component and its address, parcel and contact link collections in CompList
 * with fresh ones. InitView(action, key) stores the action and parent key as state values and
 * opens the default page in a modal window. The page's rules then add links through child popup
 * applets whose close callbacks act on the "PO" component, and edit the parent and child hierarchy
 * grids. SavePropertyRule checks the PropertyID for duplicates before AddProperty inserts it in a
 * transaction, and GetPage turns page titles into paths from the shared htpages table.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Database;
using Welririx.UI.Web.Controls;
using Welririx.Resources;

namespace Welririx.Property
{
	public class PropertyCreateApplet : Welririx.UI.Web.InfoViewerApplet
	{
		/// <summary>
		/// CompList ID of the PropertyInformation component being created; SetDefaultValues adds it
		/// under this ID and every rule and callback fetches it back with CompList.GetByID.
		/// </summary>
		private string complistid = "PO";
		/// <summary>
		/// Right number passed to HasRight before the "CreateProperty" action may open the window.
		/// </summary>
		private const int CreateProperty = 3133;
		/// <summary>
		/// Title-to-file table shared by every instance; filled once by the static constructor and
		/// only read afterwards, through GetPage.
		/// </summary>
		private static System.Collections.Hashtable htpages;
		/// <summary>
		/// Keys are the "Default" page, tab page IDs that SwapTabPaneRule receives as keys[0], and
		/// popup titles; Hashtable.Add throws on a duplicate key, so each title must appear once.
		/// </summary>
		static PropertyCreateApplet()
		{
			htpages = new Hashtable();
			htpages.Add("Default","PropertyCreate.aspx");
			htpages.Add("tpgInformation","PropertyCreateInfo.ascx" );
			htpages.Add("tabParcels","PropertyViewerParcelLinks.ascx");
			htpages.Add("tpgAddresses","PropertyViewerAddresses.ascx");
			htpages.Add("tpgContacts","PropertyViewerContacts.ascx");
			htpages.Add("tpgAttachments","PropertyViewerAttachments.ascx");
			htpages.Add("tpgHierarchy","PropertyHierarchy.ascx");
			htpages.Add("Contact Popup","ContactPopup.ascx");
			htpages.Add("Parcel Popup","ParcelPopup.ascx");
		}

		//provide URL of this applet to the container control.
		protected override string PageUrl
		{
			get
			{
				// Resolves to PagePath + "/PropertyCreate.aspx".
				return GetPage("Default");
			}
		}

		//provide the parameters to save eg. grid row selection, return values.
		protected string CurrentAction	
		{
			get 
			{
				return (string)GetStateValue("CurrentAction");
			}
			set 
			{ 
				SaveStateValue("CurrentAction", value);
			}
		}

		protected string ParentKey	
		{
			get 
			{
				// Set from the caller's key in InitView(action, key) and handed back to the parent
				// when SavePropertyRule closes the modal view.
				return (string)GetStateValue("ParentKey");
			}
			set 
			{ 
				SaveStateValue("ParentKey", value);
			}
		}

		protected string CurrentGrid
		{
			get
			{
				// Unset state comes back as "", never null, so RefreshCurrentGrid can always pass
				// it to GetControlValue.
				string val = (string) GetStateValue("CurrentGrid");
				if (val != null) 
					return val;
				else 
					return "";
			}
			set
			{
				SaveStateValue("CurrentGrid", value);
			}
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue ("CurrentAction");
			ClearStateValue("ParentKey");
			ClearStateValue("CurrentGrid");
		}

		//calls the bus obj to create a new bus obj, where it can have some default data.
		protected override Welririx.Core.Result SetDefaultValues()
		{
			Welririx.Core.Result result = base.SetDefaultValues();
			// Default components are built only when the base defaults succeed; a failing base
			// result is returned untouched.
			if (result.IsSuccess)
			{
				IPropertyInformation binfo = (IPropertyInformation)CompList.GetByID(complistid);
				
				// Any component left under "PO" by an earlier call is removed first, so each
				// create starts from a fresh object.
				if(binfo!=null)
				{
					CompList.Remove(binfo, complistid);
				}
				binfo = (IPropertyInformation)this.NewComponent("Welririx.Property.PropertyInformation");
				// AddProperty turns a PropertyKey of 1 into 0 before inserting, so this value is
				// not the key sent with Add.
				binfo.PropertyKey = 1;
				binfo.ProcessCollectionsRecursively = true;
				binfo.CollectionAutoPage = false;

				CompList.Add(binfo,complistid);

				// The three link collections follow the same remove-then-replace pattern under
				// their own IDs, each with its keys set to 1.
				IPropertyAddressLinkCollection addrCollection = (IPropertyAddressLinkCollection)CompList.GetByID("PropertyAddressLink");

				if (addrCollection != null)
				{
					CompList.Remove(addrCollection, "PropertyAddressLink");
				}
				addrCollection = (IPropertyAddressLinkCollection)NewComponent("Welririx.Property.PropertyAddressLinkCollection");
				addrCollection.AddressKey = 1;
				addrCollection.PropertyKey = 1;
				CompList.Add(addrCollection, "PropertyAddressLink");
				IProperty_ParcelCollection parcel = (IProperty_ParcelCollection)CompList.GetByID("Property_Parcel");
				
				if(parcel!=null)
				{
					CompList.Remove(parcel, "Property_Parcel");
				}
				parcel = (IProperty_ParcelCollection)NewComponent("Welririx.Property.Property_ParcelCollection");
				parcel.PropertyKey = 1;
				parcel.ParcelKey = 1;

				CompList.Add(parcel,"Property_Parcel");
				IPropertyInformationContactCollection contactCollection = (IPropertyInformationContactCollection)CompList.GetByID("PropertyInformationContact");
				if(contactCollection != null)
				{
					CompList.Remove(contactCollection,"PropertyInformationContact");
				}
				contactCollection = (IPropertyInformationContactCollection)NewComponent("Welririx.Property.PropertyInformationContactCollection");
				contactCollection.PropertyKey = 1;
				contactCollection.ContactKey = 1;
				CompList.Add(contactCollection,"PropertyInformationContact");
			}
	
			return result;
		}

		//initial load: get the container to fill up the applet and fill up the containers use to paint.
		protected override Welririx.Core.Result InitialLoad(string ID)  
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
	
			//fill the reference value
	
			if (ID == null)
			{
				// Only a null ID is handled: the tab pane's ReferenceValue is set to that null and
				// every tab page is stamped with this applet's instance ID. Any other ID returns
				// Success with nothing changed.
				TabPane tpane = (TabPane)this.FindControl("tabs");
				if (tpane  != null)
					tpane.ReferenceValue = ID;
				
				foreach (TabPage tabpage in tpane.Pages)
					tabpage.AppletId = this.Context.InstanceId;
			}
	
			return (result);
		}

		/// This function has to be implemented by the applet to give the workflow
		/// a chance to set a default view or a work flow that will be used when the applet
		/// is called from the toolbar or the navigational search.
		public override Welririx.Core.Result InitView()
		{
			return SetViewPage(GetPage("Default"));
		}
		
		/// This function is used to initialize the presentation so that a specific entity is show to
		/// the user, rather that a default view.
		public override Welririx.Core.Result InitView(object key)
		{
			// Needs the "PO" component from SetDefaultValues; the key goes through ParseKey, and
			// the default page is shown only when LoadByKey finds the property, otherwise the load
			// result is returned with no page change.
			IPropertyInformation binfo = (IPropertyInformation)CompList.GetByID(complistid);
			binfo.PropertyKey = ParseKey(key);
			Result result = binfo.LoadByKey();
			if(result.IsSuccess && !result.IsNoDataFound)
			{
				result = SetViewPage(GetPage("Default"));
			}
			return result;			
		}

		private static int ParseKey (object key)
		{
			// A string is parsed, so "42" gives 42 and "abc" throws FormatException; an int is
			// unboxed; any other type goes through the same unboxing cast, which throws
			// InvalidCastException unless it holds an int. A null key throws at GetType.
			if (key.GetType () == typeof (string))
			{
				return int.Parse((string) key);
			}
			else if (key.GetType () == typeof (int))
			{
				return (int) key;
			}
			else
			{
				return (int) key;
			}
		}

		public Welririx.Core.Result InitView(string action, object key)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			// Both values are stored before the rights check, so they remain set even when the
			// window is refused.
			CurrentAction = action; //set the Action either Create Parcels or Create Property
			// The key must be a string or null; the cast throws for any other type.
			ParentKey = (string)key; //key for parent Applet calling Create Applet - Should be Property Rights Key
		
			if(action.Equals("CreateProperty"))
			{
				// Without the right a message box is shown and Success is returned, with no window
				// opened.
				if(HasRight(CreateProperty)==false)
				{
					this.OpenMessageBox("You do not have permission to Create a new Property.");
					return result;
				}
				result = OpenModalWindow(GetPage("Default"), 750, 630, "Create Property Information");
					
			}
			else if(action.Equals("CreateParcelsFromExisting"))
			{
				
				// This action opens the same page with no rights check. An action matching neither
				// name opens nothing and returns Success.
				result = OpenModalWindow(GetPage("Default"), 750, 630, "Create Property Information");
			}
			return result;
		}


		public override Welririx.Core.Result GetMainBusObjPageCollection(out Welririx.UI.Web.BusObjPageCollection BusObjColl)
		{
			BusObjColl = new Welririx.UI.Web.BusObjPageCollection();
			// Ties the default page to the "PO" PropertyInformation component as this applet's
			// main business object.
			BusObjColl.Add(new Welririx.UI.Web.BusObjPageItem(GetPage("Default"), "Welririx.Property.PropertyInformation", complistid));
			return Welririx.Core.Result.Success;
		}

	
		#region SQL rules
		
		public Welririx.Core.Result SavePropertyRule()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			//save in the bus obj, and save only if the Action is Create, This function accepts the Data Entered by the user and once
			//the user clicks SAVE check for deplicates and Create an instance of Property Information Bus Obj and fill the data from
			//the form and add it to the data base to save permanently.

			if("CreateProperty".Equals(this.CurrentAction))
			{
				// Saves only for the "CreateProperty" action; any other action returns Success
				// without writing.
				IPropertyInformation binfo = (IPropertyInformation)CompList.GetByID(complistid);
				
				//Instead of loading we only need to check if the Property Id field is unique or not
				IPropertyInformation tempPropInfo = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation");
				// A separate component runs the lookup so that loading cannot overwrite the values
				// held in the "PO" component.
				tempPropInfo.PropertyID = binfo.PropertyID;
				result= tempPropInfo.Load();
				// A failed Load is returned as is, with neither an add nor a message.
				if (result.IsSuccess)
				{
					if (result.IsNoDataFound)
					{//no data found implies  entered data is unique and hence proceed with add
						result = this.AddProperty();
						// After a successful insert the modal view closes with the parent key and
						// "Add" as its values; on failure it stays open and the add result is
						// returned.
						if (result.IsSuccess)
							result = this.CloseModalView(true,this.ParentKey,"Add");
					}
					else
					{//entered property Id is not unique , so show the error msg.
						// The message box result is combined with the Load result, and the modal
						// view stays open so the ID can be changed.
						result = result + OpenMessageBox(LoadLocalString("DuplicatePropertyId",tempPropInfo.PropertyID));
					}
				}//property key add
			}//createproperty
			return result;
		}
		
		/// <summary>
		/// Called to close the modal window.
		/// </summary>
		/// <returns></returns>
		public Welririx.Core.Result CloseRule()
		{
			// Closes the modal view without saving and without the values SavePropertyRule passes
			// back.
			return this.CloseModalView();
		}
		
		/// <summary>
		/// Called to refresh the tabpanes when selected.
		/// </summary>
		/// <param name="keys"></param>
		/// <returns></returns>
		public Welririx.Core.Result SwapTabPaneRule(params object[] keys)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			// keys[0] is the tab page ID, used both as the tab to fill and as the htpages title;
			// an ID missing from htpages makes GetPage return "".
			result = this.FillTab(this.VContext.SourceID, (string)keys[0], GetPage((string)keys[0]));
			return result;
		}
		
		public Welririx.Core.Result FromGridRule()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;


			return result;
		}

		public Welririx.Core.Result AddressPopupRule()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			// Records which grid fired the rule so the close callback can refresh that same grid.
			CurrentGrid = VContext.SourceID;
			result = this.CallChildApplet("Welririx.Property.AddressPopupApplet", new Welririx.UI.Web.Events.EventDelegate(OnAddrPopupClose), new object[]{""});
			return result;
		}

		public Welririx.Core.Result OnAddrPopupClose(params object[] keys)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			
			object key;
			// 1 is the starting value and only keys above 1 add a link, so no selection, a null
			// key or a key of 1 or below adds nothing.
			int addrKey = 1;
			if (keys!=null && keys.Length > 0)
				key = keys[0]; 
			else
				key = null;
			// The popup may return a GridState, whose SelectedKey is unboxed to int, or a bare
			// int. Example: keys {57} gives addrKey 57 and one new link.
			if(key != null && key is Welririx.UI.Web.Controls.GridState)
			{
				addrKey = (int)((Welririx.UI.Web.Controls.GridState)key).SelectedKey;
			}
			if(key is int)
				addrKey = (int)key;
			
			if (addrKey>1)
			{	
				IPropertyInformation binfo = (IPropertyInformation)CompList.GetByID(complistid);
				if(binfo!=null)
				{
					IPropertyAddressLink link = (IPropertyAddressLink)NewComponent("Welririx.Property.PropertyAddressLink");
					link.AddressKey.AddressKey = addrKey;
					// The link is added to the in-memory PropertyAddressLinks collection of "PO";
					// this method makes no database call.
					result = binfo.PropertyAddressLinks.Add(link);
					
					RefreshCurrentGrid();
				}
			}

			return result;
		}

		public Welririx.Core.Result DeleteAddressLinkRule()
		{
			Welririx.Core.Result result = Result.Success;
			// The grid is found by the text "gridAddressLinks" rather than by the firing control;
			// when none is found nothing is deleted. Success is returned in every case.
			Welririx.UI.Web.Controls.GridState gs = GetControlValueContaining<Welririx.UI.Web.Controls.GridState>("gridAddressLinks");
			if (gs!=null)
			{
				this.DeleteGridRows(gs);
			}
			return result;
		}

		public Welririx.Core.Result ContactPopupRule()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			CurrentGrid = VContext.SourceID;
			
			// Unlike the address popup, this child applet is passed true as its single argument.
			result = this.CallChildApplet("Welririx.Property.ContactPopupSearchApplet", new Welririx.UI.Web.Events.EventDelegate(OnContactPopupClose), new object[1]{true});
			return result;
		}

		public Welririx.Core.Result OnContactPopupClose(params object[] keys)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			object key;
			if (keys!=null && keys.Length > 0)
				key = keys[0]; 
			else
				key = null;
			// Only a GridState is accepted here; its SelectedKey must be a numeric string, since
			// int.Parse throws on anything else. A null or empty key, or a key of 1 or below, adds
			// nothing.
			if(key != null && key is Welririx.UI.Web.Controls.GridState)
			{
				string strKey = (string)((Welririx.UI.Web.Controls.GridState)key).SelectedKey;
				if(strKey != null && strKey.Length > 0)
				{
					int contactKey = int.Parse(strKey);
					if (contactKey>1)
					{
					
						IPropertyInformation binfo = (IPropertyInformation)CompList.GetByID(complistid);
						if(binfo!=null)
						{
							IPropertyInformationContact contact = (IPropertyInformationContact)NewComponent("Welririx.Property.PropertyInformationContact");
							contact.ContactKey.ContactKey = contactKey;
							// As with addresses, the contact link is added in memory only; no
							// database call is made here.
							result = binfo.PropertyInformationContactLinks.Add(contact);
							RefreshCurrentGrid();
						}
					}
				}
			}
			return result;
		}

		public Welririx.Core.Result DeleteContactLinkRule()
		{
			Welririx.Core.Result result = Result.Success;
			// Same as address deletion, but for the grid matched by "grdContacts".
			Welririx.UI.Web.Controls.GridState gs = GetControlValueContaining<Welririx.UI.Web.Controls.GridState>("grdContacts");
			if (gs!=null)
			{
				this.DeleteGridRows(gs);
			}
			return result;
		}

		public Welririx.Core.Result RefreshCurrentGrid()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			// CurrentGrid is "" until a popup rule sets it; if the control's value is not a
			// GridState nothing happens. The result of Refresh is dropped and Success is always
			// returned.
			object obj = this.GetControlValue(CurrentGrid);
			if (obj is Welririx.UI.Web.Controls.GridState)
				((Welririx.UI.Web.Controls.GridState)obj).Refresh(true);
			return result;
		}
		
		public Welririx.Core.Result DeleteParcelRule()
		{
			Result result = Result.Success;

			// Works on the grid that fired the rule and handles only the first key marked for
			// deletion. Example: DeletedKeys {"12","15"} removes only parcel 12.
			Welririx.UI.Web.Controls.GridState gs = GridState(this.GetControlValue(this.VContext.SourceID));
			if (gs != null)
			{
				ArrayList arrDeleteKeys = gs.DeletedKeys; // get the keys of the rows marked for deletion.
				if (arrDeleteKeys.Count > 0)
				{
					IPropertyInformation binfo = (IPropertyInformation)CompList.GetByID(complistid);
					if(binfo != null)
					{
						// ParseKey accepts the key as a string or an int.
						int postKey = ParseKey(arrDeleteKeys[0]);
						for (int i = 0; i < binfo.Property_Parcels.Count; i++ ) // the collection should be loaded from the load key
						{
							// Scans for the link whose ParcelKey matches; with no match nothing
							// changes and Success is returned.
							IProperty_Parcel parcel = (IProperty_Parcel)binfo.Property_Parcels[i];
							if(parcel.ParcelKey.ParcelKey == postKey)
							{
								// The link is removed from the collection before Inquire; if
								// Inquire fails or finds no data the loop stops with that result
								// and no row is deleted.
								result = binfo.Property_Parcels.RemoveAt(i);
								result = binfo.Inquire();
								if(!result.IsSuccess || result.IsNoDataFound)
									break;
								// The delete runs in the parcel link's own transaction and the
								// loop ends after the first match either way; the commit's result
								// is not kept.
								result = parcel.BeginTransaction();
								if(result.IsSuccess)
								{
									result = parcel.Delete();
								}
								if (result.IsSuccess)
								{
									parcel.CommitTransaction();
									break;
								} 
								else 
								{
									parcel.RollBackTransaction();
									break;
								}
							}
						}
					}
				}
			}

			
			return result;
		}
		#endregion

		#region Private Helper functions

		public static GridState GridState(object o)
		{
			// Returns null for any value that is not a GridState, null included, so callers need
			// only a null check.
			if(o is GridState)
				return (GridState)o;
			else return null;
		}
		
		private string GetPage(string title)
		{
			try
			{
				// Example: "tpgAddresses" gives PagePath + "/PropertyViewerAddresses.ascx". An
				// unknown title makes htpages[title] null, ToString throws, and the empty catch
				// turns that into "".
				return PagePath + "/" + htpages[title].ToString();
			}
			
			catch
			{}
			return "";
		}
		
		private Welririx.Core.Result AddProperty()
		{
			Result result = Result.Success;
			//Read Data From the Add form and create a databa object and add it to the database 
			
			IPropertyInformation binfo = (IPropertyInformation)CompList.GetByID(complistid);
			
			// Needs the "PO" component; Version starts at 1, and the key of 1 set in
			// SetDefaultValues becomes 0 before Add.
			binfo.Version = 1;
			if (binfo.PropertyKey == 1)
				binfo.PropertyKey = 0;


			// Results are chained with +; Add runs only after the transaction begins, and any
			// failure rolls back, whose own result is not added.
			result = result + binfo.BeginTransaction();
			if (result.IsSuccess) {
				result = result + binfo.Add();
			}
				
			if (result.IsSuccess) {

				result = result + binfo.CommitTransaction();
			} else {
				binfo.RollBackTransaction();
			}

			return result;
		}

		public Welririx.Core.Result ParcelPopupRule()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			// Same grid bookkeeping as the other popup rules; the parcel search applet is passed
			// true.
			CurrentGrid = VContext.SourceID;
			
			result = this.CallChildApplet("Welririx.Property.ParcelPopupSearchApplet", new Welririx.UI.Web.Events.EventDelegate(OnParcelPopupClose), new object[1]{true});
			return result;
		}

		public Welririx.Core.Result OnParcelPopupClose(params object[] keys)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			object key;
			if (keys != null && keys.Length > 0)
				key = keys[0]; 
			else
				key = null;
			// Accepts only a GridState with a numeric string SelectedKey above 1; unlike addresses
			// and contacts, the parcel link is written to the database right away.
			if(key != null && key is Welririx.UI.Web.Controls.GridState)
			{
				string strKey = (string)((Welririx.UI.Web.Controls.GridState)key).SelectedKey;
				if(strKey != null && strKey.Length > 0)
				{
					int parcelKey = int.Parse(strKey);
					if (parcelKey > 1)
					{
						IPropertyInformation binfo = (IPropertyInformation)CompList.GetByID(complistid);
						if(binfo !=null)
						{
							IProperty_Parcel propparcel = (IProperty_Parcel)NewComponent("Welririx.Property.Property_Parcel");
							propparcel.ParcelKey.ParcelKey = parcelKey;

							result = binfo.Property_Parcels.Add(propparcel);
							result = binfo.Inquire(); //load the existing parcel links. we dont have to do inquire here.
							if (result.IsSuccess == true && result.IsNoDataFound==false)
							{
								// The link takes the property's key only after Inquire succeeds
								// with data; otherwise no insert happens and the Inquire result is
								// returned. Add runs in the link's own transaction and the
								// commit's result is not kept.
								propparcel.PropertyKey.PropertyKey = binfo.PropertyKey;
								result = propparcel.BeginTransaction();
								if (result.IsSuccess) {
									result = propparcel.Add();
								}
								if (result.IsSuccess) {
									propparcel.CommitTransaction();
								} else {
									propparcel.RollBackTransaction();
								}
							}

							// The grid is refreshed even when the insert failed.
							RefreshCurrentGrid();
						}
					}
				}
			}
			return result;
		}

		public Welririx.Core.Result UpdateParentsGrid()
		{
			return UpdateHierarchyGrid(true);
		}
		
		public Welririx.Core.Result UpdateChildrenGrid()
		{
			return UpdateHierarchyGrid(false);
		}
		
		public Welririx.Core.Result UpdateHierarchyGrid(bool parents)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			
			IPropertyInformation binfo = (IPropertyInformation)CompList.GetByID(complistid);
			// Needs the firing control to hold a GridState. One change is handled per call: the
			// first added row, else the first updated row, else the first deleted key.
			GridState gs = GetControlValue(this.VContext.SourceID) as GridState;
			
			// Column IDs differ only by Parent or Child, so one body serves both grids; parents
			// set to true also picks the PropertyParents collection.
			string hierarchyKey = parents ? "_gcParentHierarchyKey" : "_gcChildHierarchyKey";
			string propertyID = parents ? "_gcParentPropertyId" : "_gcChildPropertyId" ;
			string effective = parents ? "_gcParentEffective" : "_gcChildEffective";
			string expire = parents ? "_gcParentExpired" : "_gcChildExpired";
			
			IPropertyHierarchyCollection hierarchCollection = parents ? binfo.PropertyParents : binfo.PropertyChildren;

			if (gs.AddedRows.Count > 0)
			{
				bool updateCollection = true; 
				GridState.GridRow gr = gs.AddedRows[0];
				IPropertyInformation relatedProperty = null;
				if (result.IsSuccess)
				{
					relatedProperty = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation");
					relatedProperty.PropertyID = (string)gr.Cells[propertyID].Value;
					// The related property is loaded by the PropertyID typed in the row; an
					// unknown ID shows a message box and adds no link.
					result = relatedProperty.Load();
				}
				if (result.IsSuccess && result.IsNoDataFound)
				{
					string msg = LoadLocalString("UnknownPropertyId", relatedProperty.PropertyID);
					result = OpenMessageBox(msg);
					updateCollection = false;
				}
				if (result.IsSuccess)
				{
					if (updateCollection)
					{
						// In the parents grid the typed property becomes the parent and this
						// property the child; in the children grid the reverse. The date cells
						// must hold DateTime values or the casts throw. This method makes no save
						// call for the new entry.
						IPropertyHierarchy ph = (IPropertyHierarchy) hierarchCollection .NewChild();
						ph.ParentProperty = parents ? relatedProperty : binfo;
						ph.ChildProperty = parents ? binfo : relatedProperty;
						ph.EffectiveDate = (DateTime) gr.Cells[effective].Value;
						ph.ExpireDate = (DateTime) gr.Cells[expire].Value;
					}
				}
			}
			else if (gs.UpdatedRows.Count > 0)
			{
				bool updateLink = true; 	
				GridState.GridRow gr = gs.UpdatedRows[0];
				IPropertyHierarchy ph = null;
				IPropertyInformation relatedProperty = null;

				if (result.IsSuccess)
				{
					relatedProperty = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation");
					relatedProperty.PropertyID = (string)gr.Cells[propertyID].Value;
					result = relatedProperty.Load();
				}
				if (result.IsSuccess && result.IsNoDataFound)
				{
					string msg = LoadLocalString("UnknownPropertyId", relatedProperty.PropertyID);
					result = OpenMessageBox(msg);
					updateLink = false;
				}
				
				IComponent component = null;
				// FindByKey still runs after an unknown ID and overwrites the message box result,
				// but with updateLink false the found link is left unchanged.
				result = hierarchCollection.FindByKey(gr.Cells[hierarchyKey].Value, out component);
				if (result.IsSuccess)
				{
					if (updateLink)
					{
						ph = (IPropertyHierarchy)component;
					}
				}


				if (result.IsSuccess)
				{
					if (updateLink)
					{
						// Arguments go parent, child, effective date, expire date, in the same
						// orientation as an added row.
						result = ph.UpdateHierarchyLink (parents ? relatedProperty :  binfo, parents ? binfo :  relatedProperty, (DateTime) gr.Cells[effective].Value, (DateTime) gr.Cells[expire].Value);
					}
				}
			}
			else if (gs.DeletedKeys.Count > 0)
			{
				// Only the first deleted key is looked up, and its link is removed through
				// DeleteHierarchyLink.
				object hierarchyKeyValue =  gs.DeletedKeys[0];
				IPropertyHierarchy ph = null;
				IComponent component = null;
				result = hierarchCollection.FindByKey(hierarchyKeyValue, out component);
				if (result.IsSuccess)
					ph = (IPropertyHierarchy)component;
				if (result.IsSuccess)
					result = hierarchCollection.DeleteHierarchyLink (ph);

			}
			// Runs after every branch, including when the grid reported no change, and its result
			// is combined with the branch result.
			result = result + gs.Refresh(true);	
			
			return result;
		}
		#endregion
	}
}
