/*
 * Runs a web viewer for one property record. It registers a single PropertyInformation business
 * component under the id "PO", loads it by key when the view opens, and fills a tabbed page whose
 * tab and popup files come from a static title-to-file table. Page events call the "...Rule"
 * methods and popup close callbacks, which read the grid or tree state of the control that raised
 * the event, open child lookup applets, and link or unlink parcels, contacts, addresses and assets
 * to the loaded property. Each of those inserts and deletes runs in its own transaction. Before a
 * popup opens, the handler stores the id of the triggering grid in view state as CurrentGrid, so
 * the close callback can refresh that grid afterwards. The details tree is built on demand from
 * comma-separated node ids, and hierarchy grids, version creation and map-drawer selections work
 * on the same registered component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.AssetManagement;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
namespace Welririx.Property
{
    /// <summary>
    /// Values that must persist for one view, CurrentAction and CurrentGrid, are kept in the base
    /// class state store through GetStateValue and SaveStateValue rather than in fields, and
    /// CleanUpStateSettings clears them. The instance fields here are complistid and the tree id
    /// set during node population.
    /// </summary>
    public class PropertyViewerApplet : InfoViewerApplet
    {
        #region Members

        /// <summary>
        /// Id of the tree's root node. PopulateChildNodes compares it both with the whole node id
        /// and with the last comma-separated segment of that id.
        /// </summary>
        private const string m_ROOT_ID = "Root";
        private const int m_ROOT_DB_KEY = 1;
        /// <summary>
        /// Right number that InitView(object) checks with HasRight before anything is loaded or
        /// opened.
        /// </summary>
        private const int ViewProperty = 3132;
        /// <summary>
        /// Maps a page title or tab ClientID to a page file name. The static constructor fills it
        /// once, and every instance shares it; GetPage puts PagePath and a slash in front of each
        /// file name.
        /// </summary>
        private static Hashtable htpages;
        /// <summary>
        /// Set to the raising control's id at the start of PopulateChildNodes, and used as the
        /// target tree id for every reset and add command queued there.
        /// </summary>
        private string m_REQTYPE_TREE_ID;
        /// <summary>
        /// Access id that, together with IsCurrent on the loaded property, decides in InitialLoad
        /// whether the create-new-version button is shown.
        /// </summary>
        private const int PROPERTY_VERSIONCHANGE_ACCESSID = 30209;

        #endregion

        /// <summary>
        /// Resolves through GetPage to PagePath + "/PropertyViewer.aspx". It would be an empty
        /// string if the table had no "Default" entry.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return GetPage("Default");
            }
        }

        /// <summary>
        /// Backed by the state key "CurrentAction", so the action given to InitView(action, key) is
        /// still there on later requests of this view. It reads as null when nothing has been
        /// saved.
        /// </summary>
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

        /// <summary>
        /// Clears the two state keys this class adds on top of what the base class cleans. Any new
        /// key saved with SaveStateValue in this class needs a matching ClearStateValue here, or it
        /// outlives the view.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("CurrentAction");
            ClearStateValue("CurrentGrid");
        }

        /// <summary>
        /// Runs once, before the first use of the class. Keys must match the tab ClientIDs that
        /// InitialLoad and SwapTabPaneRule look up; a key missing here makes GetPage return "" and
        /// that tab gets no content.
        /// </summary>
        static PropertyViewerApplet()
        {
            htpages = new Hashtable();
            htpages.Add("Default", "PropertyViewer.aspx");
            htpages.Add("tpgInformation", "PropertyViewerInfo.ascx");
            htpages.Add("tpgAssets", "PropertyViewerAssets.ascx");
            htpages.Add("tabParcels", "PropertyViewerParcelLinks.ascx");
            htpages.Add("tpgAddresses", "PropertyViewerAddresses.ascx");
            htpages.Add("tpgContacts", "PropertyViewerContacts.ascx");
            htpages.Add("tpgAttachments", "PropertyViewerAttachments.ascx");
            htpages.Add("tpgDetails", "PropertyViewerDetails.ascx");
            htpages.Add("tpgHierarchy", "PropertyHierarchy.ascx");
            htpages.Add("Contact Popup", "ContactPopup.ascx");
            htpages.Add("Parcel Popup", "ParcelPopup.ascx");
        }

        /// <summary>
        /// Id under which SetDefaultValues registers the PropertyInformation component. Every
        /// handler fetches the component with CompList.GetByID(complistid), and setpage binds the
        /// ID edit box as "PO.PropertyID" to the same id.
        /// </summary>
        private string complistid = "PO";

        /// <summary>
        /// Default constructor required for serialization.
        /// </summary>
        public PropertyViewerApplet()
        {
        }


        /// <summary>
        /// Opens the default page without loading any property.
        /// </summary>
        public override Result InitView()
        {
            return SetViewPage(GetPage("Default"));


        }

        /// <summary>
        /// Checks the view right first; without it, a message box is shown and Success is returned
        /// with no window opened. Otherwise InitInfoViewer prepares the component list, the
        /// component under complistid gets the parsed key, and it is loaded with collections
        /// processed recursively. The 800 by 600 window opens only when the load succeeds and finds
        /// a row, so an unknown key returns the no-data result and no window.
        /// </summary>
        public override Result InitView(object key)
        {
            Result result = Result.Success;

            // Check security here
            if (!HasRight(ViewProperty))
            {
                OpenMessageBox("You do not have permission to View Properties!");
                return result;
            }

            if (result.IsSuccess)
            {
                Welririx.Core.Result base_result = base.InitInfoViewer(key, complistid);
                IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
                // ParseKey accepts either a string or a boxed int, so "42" and 42 both set
                // PropertyKey to 42.
                propinformation.PropertyKey = ParseKey(key);
                propinformation.ProcessCollectionsRecursively = true;
                result = propinformation.LoadByKey();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    result = base.OpenWindow(GetPage("Default"), 800, 600);
                }
            }
            return result;
        }

        /// <summary>
        /// Saves the action to state before delegating, so the action is already stored when
        /// InitView(key) opens the window. The result is whatever InitView(key) returns.
        /// </summary>
        public Result InitView(string action, object key)
        {
            Result result = Result.Success;

            this.CurrentAction = action;

            result = InitView(key);

            return result;
        }

        /// <summary>
        /// Empties CompList and registers the PropertyInformation type under complistid, so the
        /// list then holds just the one component that every other method fetches by that id.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            result = base.SetDefaultValues();

            result = base.SetDefaultValues();
            if (result.IsSuccess)
            {
                if (CompList != null) CompList.Clear();
                CompList.Add("Welririx.Property.PropertyInformation", complistid);
            }
            return result;
        }

        public void Close()
        {
            CloseView();
        }

        /// <summary>
        /// Runs when the page first loads. It strips the assets tab for users without the asset
        /// license, shows or hides the new-version button, and, when ID is null, loads the content
        /// of each mapped tab.
        /// </summary>
        protected override Result InitialLoad(string ID)
        {
            Result result = Result.Success;

            // remove Asset tab if no asset license
            if (!CurrentUser.HasLicense("Asset Management"))
            {
                TabPage tabassets = FindControl("tpgAssets") as TabPage;
                if (tabassets != null)
                {
                    tabassets.Parent.Controls.Remove(tabassets);
                }
            }





            IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
            Button cmdCreateNewVersionButton = (Button) this.FindControl("cmdCreateNewVersion");
            // The button is shown only for the current version and for users holding the
            // version-change access. Its menu is cleared before the single item is added, so
            // repeated loads do not stack duplicate entries; the item calls CreateNewVersionRule.
            if ( propinformation.IsCurrent &&
                CurrentUser.HasAccess(PROPERTY_VERSIONCHANGE_ACCESSID))            
            {
                cmdCreateNewVersionButton.Visible = true;
                cmdCreateNewVersionButton.ContextMenu.Clear();
                cmdCreateNewVersionButton.ContextMenu.Add(new MenuCommand("Create New Version", "CreateNewVersionRule"));
            }
            else
            {
                cmdCreateNewVersionButton.Visible = false;
            }



            // Each tab page with an entry in htpages gets this instance's id as its AppletId and
            // then loads its file. Tabs without an entry get "" from GetPage and are skipped. The
            // result left at the end is that of the last page loaded.
            if (ID == null)
            {
                TabPane tabpane = (TabPane)FindControl("tabs");
                if (tabpane != null)
                    tabpane.ReferenceValue = ID;
                foreach (TabPage page in tabpane.Pages)
                {

                    if (GetPage(page.ClientID).Length > 0)
                    {
                        page.AppletId = Context.InstanceId;

                        if (page.ClientID == "tpgDetails")
                        {
                            result = page.LoadContent(GetPage(page.ClientID));

                            Welririx.UI.Web.Controls.Tree tree;
                            tree = (Welririx.UI.Web.Controls.Tree)FindControl("Tree");

                            // Explicitly reload the tree so the selected node is maintained after tab page refresh - otherwise not appear selected.
                            result = page.LoadContent(GetPage(page.ClientID));

                        }
                        else
                        {
                            result = page.LoadContent(GetPage(page.ClientID));
                        }
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// [method: SwapTabPaneRule]
        /// Determines whether a new TabPane should be loaded for the given source.
        /// parameter: 'sourceID' - Value passed from the web page's tabStrip which
        /// 		contains the Name property of the current selected tab 
        /// 		(i.e "tabDetails", "tabAttributes").
        /// </summary>
        public Result SwapTabPaneRule(params object[] keys)
        {
            Result result = Result.Success;

            // keys[0] is the selected tab's name and also selects the file, so "tpgContacts" fills
            // the tab with PagePath/PropertyViewerContacts.ascx. An unmapped name gives an empty
            // page path, and a non-string keys[0] throws on the cast.
            result = this.FillTab(VContext.SourceID, (String)keys[0], this.GetPage((String)keys[0]));
            return result;
        }



        /// <summary>
        /// Answer handler for the Yes/No box opened by UpdatePropertyRule. Only a first argument
        /// equal to "Yes" calls SetToCurrent on the loaded property. Any other answer, or no
        /// arguments, returns Success and changes nothing; UpdateTransaction is not called from
        /// here.
        /// </summary>
        public Result UpdateCanceledRule(params object[] args)
        {
            Result result = Result.Success;
            if ((args.Length > 0) && args[0].Equals("Yes"))
            {
                IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
                if (propinformation != null)
                {
                  result = propinformation.SetToCurrent();
                }
            }

            return result;
        }






        /// <summary>
        /// Only asks the question. The localized warning is shown with Yes/No buttons, and the
        /// answer is passed to CreateNewVersionCanceledRule, so this method returns Success before
        /// anything is created.
        /// </summary>
        public Result CreateNewVersionRule()
        {
            Result result = Result.Success;
            string message = LoadLocalString("CreateNewVersionWarning");

            OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.MessageBoxTypeonForm, new EventDelegate(CreateNewVersionCanceledRule),    CmdShowMessageBox.MessageBoxButton.YESNO);
            return result;
        }




        /// <summary>
        /// On "Yes", creates the new version and then reloads the component with Version set to 0.
        /// The version, expire date and current-flag controls are then refreshed from the reloaded
        /// data. A failed CreateNewVersion is returned at once; the result of LoadByID is
        /// overwritten by the control updates that follow.
        /// </summary>
        public Result CreateNewVersionCanceledRule(params object[] args)
        {
            Result result = Result.Success;
            if ((args.Length > 0) && args[0].Equals("Yes"))
            {
                IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
                IPropertyInformation newpropinformation;
                result = propinformation.CreateNewVersion(out newpropinformation);
                if (!result.IsSuccess)
                    return result;

                propinformation.Version = 0;
                propinformation.LoadByID();
                
                result = SetControlValueContaining("ebVersion", propinformation.Version.ToString());
                result = SetControlValueContaining("ebExpireDate", propinformation.ExpireDate.ToString());
                result = SetControlValueContaining("CheckBox1", propinformation.IsCurrent);

              // The confirmation appears after the version, expire date and current-flag controls
              // have been set, whatever results those settings returned.
              string closemessage = LoadLocalString("CreateNewVersionConfirmation");
                OpenMessageBox( closemessage );
            }

            return result;
        }



        /// <summary>
        /// Saves the raising grid's id as CurrentGrid before the lookup opens, because the close
        /// callback runs later and uses that id to refresh the same grid.
        /// </summary>
        public Result ParcelPopupRule()
        {
            Result result = Result.Success;

            // Keep track of grid
            CurrentGrid = VContext.SourceID;

         

            object []args = {true};

            // The single true argument is handed to the parcel search applet. Whatever that applet
            // returns on close arrives as the keys of OnParcelPopupClose.
            result = CallChildApplet("Welririx.Property.ParcelPopupSearchApplet", new EventDelegate(OnParcelPopupClose), args);

            return result;

        }

        /// <summary>
        /// Expects keys[0] to be the search grid's GridState. Any other value, or an empty
        /// SelectedKey, ends the method with Success and no refresh.
        /// </summary>
        public Result OnParcelPopupClose(params object[] keys)
        {
            Result result = Result.Success;
            object key = (keys != null && keys.Length > 0) ? keys[0] : null;


            if (key != null && key is GridState)
            {
                GridState state = (GridState)key;
                // Selected keys is GridState
                string strSelectedKey = (string)state.SelectedKey;
                if (strSelectedKey != null && strSelectedKey.Length > 0)
                {
                    // The selected key must be a numeric string, so "57" gives 57. A non-numeric
                    // value throws a FormatException, which is not caught here.
                    int pkey = (int.Parse(strSelectedKey));
                    // Keys of 1 or less are ignored: no link is made, no message is shown and no
                    // grid is refreshed.
                    if (pkey > 1)
                    {
                        IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
                        if (propinformation != null)
                        {
                            // AddLink should be appended to 
                            // Property_Parcel collection
                            IProperty_Parcel link = (IProperty_Parcel)NewComponent("Welririx.Property.Property_Parcel");
                            IParcel linkparcel =(IParcel) NewComponent("Welririx.Property.Parcel");

                            linkparcel.ParcelKey = pkey;
                            result = linkparcel.LoadByKey();
                            link.ParcelKey = linkparcel;
                            link.PropertyKey = propinformation;

                            result = link.LoadByKey();

                            // No data found means the pair is not linked yet. The link is inserted
                            // in its own transaction and joins the in-memory Property_Parcels
                            // collection only after the commit, so a rolled-back insert leaves the
                            // collection as it was and returns the failed result.
                            if (result.IsSuccess && result.IsNoDataFound)
                            {
                                result = link.BeginTransaction();

                                if (result.IsSuccess)
                                {
                                    result = link.Add();
                                }

                                if (result.IsSuccess)
                                {
                                    link.CommitTransaction();
                                    propinformation.Property_Parcels.Add(link);
                                }
                                else
                                {
                                    link.RollBackTransaction();
                                }
                            }
                            else if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                string message = "";
                                LoadLocalString(ref message, "PropParcelIsDup");
                                OpenMessageBox(message);
                            }

                            // Runs for every outcome once the property component exists, and
                            // relies on the CurrentGrid stored by ParcelPopupRule.
                            this.RefreshCurrentGrid();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the raising grid's state. The GridState helper turns any other value into null, in
        /// which case the method returns Success. Only DeletedKeys[0] is handled; any further
        /// deleted keys are left alone in this call.
        /// </summary>
        public Result DeleteParcelRule()
        {
            Result result = Result.Success;

           GridState gstate = GridState(GetControlValue(VContext.SourceID));
            
            if (gstate != null)
            {
            ArrayList arrKeys = gstate.DeletedKeys;
            if (arrKeys.Count > 0)
            {
                IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
                if (propinformation != null)
                {
                    
                    // The first deleted key is parsed the same way as view keys, so "57" is
                    // compared as 57 against each link's parcel key.
                    int pkey = ParseKey(arrKeys[0]);
                    for (int i = 0; i < propinformation.Property_Parcels.Count; i++)
                    {
                        IProperty_Parcel obj = (IProperty_Parcel)propinformation.Property_Parcels[i];
                        
                        if (obj.ParcelKey.ParcelKey == pkey)
                        {
                            // Remove from collection. Actual delete is saved during the update
                            result = propinformation.Property_Parcels.RemoveAt(i);
                            // By this point the link is already out of the in-memory collection.
                            // Inquire checks that the property row exists, and only then is the
                            // link's row deleted, inside its own begin, commit or rollback
                            // sequence.
                            result = propinformation.Inquire();
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                result = obj.BeginTransaction();
                                if (result.IsSuccess)
                                {
                                    result = obj.Delete();
                                }

                                if (result.IsSuccess)
                                {
                                    obj.CommitTransaction();
                                }
                                else
                                {
                                    obj.RollBackTransaction();
                                }
                            }
                            // Stops at the first link with a matching parcel key, so at most one
                            // link is removed per call.
                            break;
                        }
                    }
                }
            }
            }
            return result;
        }


        /// <summary>
        /// Same pattern as ParcelPopupRule. CurrentGrid is saved first so that OnContactPopupClose
        /// refreshes the grid that opened the search.
        /// </summary>
        public Result ContactPopupRule()
        {

            Result result = Result.Success;

            CurrentGrid = VContext.SourceID;

            // Passes true as the child applet argument.
            result = CallChildApplet("Welririx.Property.ContactPopupSearchApplet", new EventDelegate(OnContactPopupClose), true);

            return result;
        }


        /// <summary>
        /// Mirrors OnParcelPopupClose for contacts. It reads a GridState's SelectedKey, loads the
        /// contact, and inserts a property-contact link only when none exists. On a successful
        /// commit it adds the link to PropertyInformationContactLinks; otherwise it shows the
        /// "PropContactIsDup" message for an existing pair.
        /// </summary>
        public Result OnContactPopupClose(params object[] keys)
        {


            Result result = Result.Success;
            object key = (keys != null && keys.Length > 0) ? keys[0] : null;

            // Create a link from the prop to the contact:

            if (key != null && key is GridState)
            {
                GridState state = (GridState)key;
                // Selected keys is GridState
                string strSelectedKey = (string)state.SelectedKey;
                if (strSelectedKey != null && strSelectedKey.Length > 0)
                {
                    int pkey = (int.Parse(strSelectedKey));
                    // As for parcels, contact keys of 1 or less are skipped with no link, message
                    // or refresh.
                    if (pkey > 1)
                    {
                        IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
                        if (propinformation != null)
                        {
                            IPropertyInformationContact link = (IPropertyInformationContact)NewComponent("Welririx.Property.PropertyInformationContact");
                            IContact linkcontact = (IContact)NewComponent("Welririx.Resources.Contact");

                            linkcontact.ContactKey = pkey;
                            result = linkcontact.LoadByKey();
                            link.ContactKey = linkcontact;
                            link.PropertyKey = propinformation;

                            result = link.LoadByKey();

                            if (result.IsSuccess && result.IsNoDataFound)
                            {
                                result = link.BeginTransaction();

                                if (result.IsSuccess)
                                {
                                    result = link.Add();
                                }

                                if (result.IsSuccess)
                                {
                                    link.CommitTransaction();
                                    propinformation.PropertyInformationContactLinks.Add(link);
                                }
                                else
                                {
                                    link.RollBackTransaction();
                                }
                            }
                            else if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                string message = "";
                                LoadLocalString(ref message, "PropContactIsDup");
                                OpenMessageBox(message);
                            }


                            // Refreshes the grid recorded by ContactPopupRule, or every grid when
                            // none is recorded.
                            this.RefreshCurrentGrid();
                               
                        }
                    }
                }
            }



            return result;
        }


        /// <summary>
        /// When CurrentGrid names a control whose value is a GridState, only that grid is
        /// refreshed. Otherwise, including the "" that CurrentGrid returns when nothing is stored,
        /// every GridState among the context's control values is refreshed. The refresh results are
        /// not kept, so Success is returned in every case.
        /// </summary>
        public Result RefreshCurrentGrid()
        {
            Result result = Result.Success;

            object o = GetControlValue(CurrentGrid);
            if (o is GridState)
            {
                ((GridState)o).Refresh(true);
            }
            else
            {

                // Get Enumerator
                IDictionaryEnumerator myenum = VContext.ControlValues.GetEnumerator();

                if (myenum != null)
                {
                    while (myenum.MoveNext())
                    {
                        if (myenum.Value is GridState)
                        {
                            GridState objgs = myenum.Value as GridState;
                            objgs.Refresh(true);
                        }
                    }
                }

            }
            return result;
        }







        /// <summary>
        /// Never returns null: a missing state value reads as "", which makes RefreshCurrentGrid
        /// fall back to refreshing all grids.
        /// </summary>
        protected string CurrentGrid
        {
            get
            {
                string str = (string)GetStateValue("CurrentGrid");
                if (str != null)
                    return str;
                else
                    return "";
            }
            set
            {
                SaveStateValue("CurrentGrid", value);
            }
        }


        /// <summary>
        /// Passes true for bUpdateDB, so the link's row is deleted as well as removed from the
        /// collection.
        /// </summary>
        public Result DeleteContactLinkRule()
        {
            return DeleteParcelContactLink((IPropertyInformation)this.CompList.GetByID(complistid),
				GridState(GetControlValue(VContext.SourceID)), true);
        }
        /// <summary>
        /// Works on PropertyInformationContactLinks and matches the first deleted key against each
        /// link's contact key. It is static, so callers can pass any property and grid state. A
        /// null grid state, an empty DeletedKeys list or a null property returns Success with
        /// nothing changed. With bUpdateDB false, only the in-memory removal happens.
        /// </summary>
        public static Result DeleteParcelContactLink(IPropertyInformation prop, GridState gs, bool bUpdateDB)
        {
            Result result = Result.Success;
            if (gs != null)
            {
                ArrayList arrKeys = gs.DeletedKeys;
                if (arrKeys.Count > 0)
                {
                    if (prop != null)
                    {

                        int pkey = ParseKey(arrKeys[0]);
                        for (int i = 0; i < prop.PropertyInformationContactLinks.Count; i++)
                        {
                            IPropertyInformationContact obj = (IPropertyInformationContact)prop.PropertyInformationContactLinks[i];

                            if (obj.ContactKey.ContactKey == pkey)
                            {
                                // Remove from collection. Actual delete is saved during the update
                                result = prop.PropertyInformationContactLinks.RemoveAt(i);
                                // The += merges the removal result with the delete result, so a
                                // failed delete fails the returned result even though the removal
                                // succeeded.
                                if (bUpdateDB)
                                    result += DeleteTransaction(prop, obj);
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Lets callers pass GetControlValue output straight in. Anything that is not a GridState,
        /// including null, comes back as null instead of throwing on a cast.
        /// </summary>
        public static GridState GridState(object o)
        {
            if(o is GridState)
                return (GridState)o;
            return null;
        }
        /// <summary>
        /// Runs Inquire on the main component first. The item is deleted only when that inquiry
        /// succeeds and finds a row; otherwise the inquiry result is returned and the item is not
        /// touched.
        /// </summary>
        public static Result DeleteTransaction(Core.Business.IComponent boMain, Core.Business.IComponent boItem)
        {
            Result result = boMain.Inquire();
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                result = DeleteTransaction( boItem );
            }
            return result;
        }
        /// <summary>
        /// Returns the result of BeginTransaction or Delete. The commit and rollback calls decide
        /// the transaction's end, but their results are not merged into what is returned.
        /// </summary>
        public static Result DeleteTransaction(Core.Business.IComponent boItem)
        {
            Result result =  boItem.BeginTransaction();
            if (result.IsSuccess)
            {
                result = boItem.Delete();
            }
            if (result.IsSuccess)
            {
                boItem.CommitTransaction();
            }
            else
            {
                boItem.RollBackTransaction();
            }
            return result;
        }





        /// <summary>
        /// Unlike the parcel and contact lookups, this one passes "" as its argument, and its close
        /// callback expects a boxed int address key rather than a GridState.
        /// </summary>
        public Result AddressPopupRule()
        {
            Result result = Result.Success;

            CurrentGrid = VContext.SourceID;

            result = CallChildApplet("Welririx.Property.AddressPopupApplet", new EventDelegate(OnAddrPopupClose), "");
            return result;
        }


        /// <summary>
        /// Acts only when keys[0] is a boxed int greater than 1. An address key 812 creates a link,
        /// while a string "812" fails the is-int test and is ignored.
        /// </summary>
        public Result OnAddrPopupClose(params object[] keys)
        {
            Result result = Result.Success;
            object key = (keys != null && keys.Length > 0) ? keys[0] : null;

            if (key is int && (int)key > 1)
            {
                IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
                if (propinformation != null)
                {
                    IPropertyAddressLink link = (IPropertyAddressLink)NewComponent("Welririx.Property.PropertyAddressLink");
                    IAddress linkaddress = (IAddress)NewComponent("Welririx.Property.Address");

                    linkaddress.AddressKey = (int)key;
                    result = linkaddress.LoadByKey();
                    link.AddressKey = linkaddress;
                    link.PropertyKey = propinformation;

                    result = link.LoadByKey();

                    // Same insert-or-report-duplicate pattern as parcels: a new link is committed
                    // before it joins PropertyAddressLinks, and an existing pair shows the
                    // "PropAddressIsDup" message.
                    if (result.IsSuccess && result.IsNoDataFound)
                    {
                        result = link.BeginTransaction();

                        if (result.IsSuccess)
                        {
                            result = link.Add();
                        }

                        if (result.IsSuccess)
                        {
                            link.CommitTransaction();
                            propinformation.PropertyAddressLinks.Add(link);
                        }
                        else
                        {
                            link.RollBackTransaction();
                        }
                    }
                    else if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        string message = "";
                        LoadLocalString(ref message, "PropAddressIsDup");
                        OpenMessageBox(message);
                    }


                    // Refreshes the grid saved by AddressPopupRule once the property component
                    // exists, whatever the link outcome.
                    this.RefreshCurrentGrid();
                }
            }

            return result;
        }


        /// <summary>
        /// Same flow as DeleteParcelRule, applied to PropertyAddressLinks and matched on the
        /// address key. It handles the first deleted key only and stops after the first matching
        /// link.
        /// </summary>
        public Result DeleteAddressLinkRule()
        {
            Result result = Result.Success;

          GridState gstate = GridState(GetControlValue(VContext.SourceID));

          if (gstate != null)
          {
            ArrayList arrKeys = gstate.DeletedKeys;
            if (arrKeys.Count > 0)
            {
                IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
                if (propinformation != null)
                {
                    
                    int pkey = ParseKey(arrKeys[0]);
                    for (int i = 0; i < propinformation.PropertyAddressLinks.Count; i++)
                    {
                        IPropertyAddressLink obj = (IPropertyAddressLink)propinformation.PropertyAddressLinks[i];
                        
                        if (obj.AddressKey.AddressKey == pkey)
                        {
                            // Remove from collection. Actual delete is saved during the update
                            result = propinformation.PropertyAddressLinks.RemoveAt(i);
                            result = propinformation.Inquire();
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                result = obj.BeginTransaction();
                                if (result.IsSuccess)
                                {
                                    result = obj.Delete();
                                }

                                if (result.IsSuccess)
                                {
                                    obj.CommitTransaction();
                                }
                                else
                                {
                                    obj.RollBackTransaction();
                                }
                            }
                            break;
                        }
                    }
                }
            }
          }
            return result;
        }








        /// <summary>
        /// The asset lookup opens with the arguments true and false. OnAssetPopupClose receives its
        /// result, and CurrentGrid is saved first for the refresh at the end.
        /// </summary>
        public Result AddAssetPropLinkRule()
        {
            Result result = Result.Success;

            CurrentGrid = VContext.SourceID;

            result = CallChildApplet("Welririx.AssetManagement.AssetLookupApplet", new EventDelegate(OnAssetPopupClose), true, false);
            return result;
        }


        /// <summary>
        /// Unlike the parcel and contact callbacks, this one walks every selected row of the
        /// returned GridState. Each asset that passes the checks gets its own link. The grid is
        /// refreshed once, after the loop.
        /// </summary>
        public Result OnAssetPopupClose(params object[] keys)
        {
            Result result = Result.Success;
            object key = (keys != null && keys.Length > 0) ? keys[0] : null;
            if (key != null && key is GridState)
            {
                GridState gridstate = (GridState)key;
                int iSelectedKey = -1;
                double dblFeetFrom = 0;
                double dblFeetTo = 0;
                // Selected keys is GridState
                    foreach (GridState.GridRow gridrow in gridstate.SelectedRows)
                    {
                        string strSelectedKey = (string)gridrow.Cells[gridstate.PrimaryColumn].Value;
                        // The asset key comes from the cell with internal column id "AssetKey".
                        // When that cell's value is null, it comes instead from the first cell
                        // whose bind name ends with "AssetKey", so a bind such as "A.AssetKey"
                        // would match.
                        object o = gridrow.Cells.GetByInternalColumnID("AssetKey").Value;
                        if (o != null)
                        {
                            iSelectedKey = Converter.CastToInt(o);
                        }
                        else
                        {
                            // this finds first bind value that ends with AssetKey
                            iSelectedKey = Converter.CastToInt(gridrow.Cells.GetByBindName(delegate(string s)
                            {
                                return s.EndsWith("AssetKey");
                            }).Value);
                        }
                        // Asset keys of 1 or less are skipped for that row, and the loop moves on
                        // to the next selected row.
                        if (iSelectedKey > 1)
                        {
                            IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
                            if (propinformation != null)
                            {
                                IEnumerable<IAssetProperty> arrprops = propinformation.AssetProperties.Cast<IAssetProperty>();


                                // Assets already linked to the property are skipped without a
                                // message, so choosing one twice adds no second link.
                                if (!arrprops.Any(a => a.AssetKey.AssetKey == iSelectedKey))
                                {
                                    // Information for Roadway information
                                    if (IsRoadway(iSelectedKey))

                                    {
                                        // For assets that IsRoadway reports, the distances come
                                        // from the row cells bound to "fromFt" and "toFt", looked
                                        // up through GetGridCell.
                                        dblFeetFrom = Welririx.Core.Converter.CastToDouble(GetGridCell(gridrow, "fromFt"));
                                        dblFeetTo = Welririx.Core.Converter.CastToDouble(GetGridCell(gridrow, "toFt"));

                                    }
                                    IAssetProperty propasset = (IAssetProperty)NewComponent("Welririx.AssetManagement.AssetProperty");

                                    propasset.AssetKey.AssetKey = iSelectedKey;

                                    // This is the same type value that IsRoadway tests. Meters are
                                    // derived at 0.3048 per foot, so a span from 250 ft to 500 ft
                                    // is stored as 76.2 m to 152.4 m.
                                    if (propasset.AssetKey.AssetType.AssetType == 100)
                                    {
                                        propasset.FeetFromEntity = dblFeetFrom;
                                        propasset.FeetToEntity = dblFeetTo;
                                        propasset.MetersFromEntity = dblFeetFrom * 0.3048;
                                        propasset.MetersToEntity = dblFeetTo * 0.3048;


                                    }

                                    // The link is added to the collection before the database
                                    // insert and is taken out again if the insert rolls back.
                                    result += propinformation.AssetProperties.Add(propasset);


                                    // The property key is set on the asset link only after it has
                                    // joined the collection. The insert then runs as begin, add,
                                    // and commit or rollback.
                                    if (result.IsSuccess)
                                    {
                                        propasset.PropertyKey = propinformation;
                                        result += propasset.BeginTransaction();
                                        if (result.IsSuccess)
                                        {
                                            result += propasset.Add();
                                        }
                                        if (result.IsSuccess)
                                        {
                                            // A successful commit replaces the accumulated result
                                            // with the commit's own result.
                                            result = propasset.CommitTransaction();
                                        }
                                        else
                                        {
                                            result += propasset.RollBackTransaction();
                                            propinformation.AssetProperties.Remove(propasset);
                                        }
                                    }
                                }

                            }
                        }
                    }

                    // A single refresh after all selected rows have been handled, using the grid
                    // saved by AddAssetPropLinkRule.
                    this.RefreshCurrentGrid();
                }
            return result;
        }
        /// <summary>
        /// Loads the asset into a fresh component. It returns true only when the load succeeds,
        /// finds a row and the asset type value is 100; a failed or empty load gives false.
        /// </summary>
        bool IsRoadway(int iAssetKey)
        {
            bool bRet = false;
            IAsset asset = (IAsset)NewComponent("Welririx.AssetManagement.Asset");
            asset.AssetKey = iAssetKey;
            Result lres = asset.Load();
            if (lres.IsSuccess && !lres.IsNoDataFound && asset.AssetType.AssetType == 100)
                bRet = true;
            return bRet;
        }
        /// <summary>
        /// Scans the row's cells in order and returns the value of the first cell whose column Bind
        /// equals sBind, with CompareTo returning 0. Cells whose column ID is null are skipped, and
        /// null is returned when nothing matches.
        /// </summary>
        public object GetGridCell(GridState.GridRow gridrow, string sBind)
        {
            object oret = null;
            foreach (GridState.GridCell gridcell in gridrow.Cells)
            {


                if (gridcell.Column.ID != null)
                    if (gridcell.Column.Bind.CompareTo(sBind) == 0)
                    {
                        oret = gridcell.Value;
                        break;
                    }

            }
            return oret;
        }
        /// <summary>
        /// Saves the first updated row of the raising grid back to its asset-property link. The
        /// comments are always copied; for type-100 assets the feet distances and their meter
        /// equivalents are copied too. The update runs in its own transaction, and an error box is
        /// shown on failure.
        /// </summary>
        public Result UpdateRoadwayDistance()
        {
            Result result = Result.Success;

            string strassetPropertyKey = "gcCompPropLinkKey";
            IAssetProperty propasset = (IAssetProperty)NewComponent("Welririx.AssetManagement.AssetProperty");
            GridState gridstate = (this.GetControlValue(VContext.SourceID) as GridState);

            if (gridstate != null && gridstate.UpdatedRows.Count > 0)
            {
                GridState.GridRow row = gridstate.UpdatedRows[0];
                // The link key comes from the "gcCompPropLinkKey" cell of the first updated row
                // only; any other updated rows are not saved by this call.
                propasset.AssetPropertyKey = Converter.CastToInt(row.Cells[strassetPropertyKey].Value);
            
                result = propasset.LoadByKey();
                // The comments cell's Value must not be null, since ToString is called on it
                // directly.
                propasset.Comments = row.Cells["gcComments"].Value.ToString();

                // Distances are copied only when the link was found and belongs to a type-100
                // asset, with meters at 0.3048 per foot, so 100 ft becomes 30.48 m.
                if (result.IsSuccess && !result.IsNoDataFound && propasset.AssetKey.AssetType.AssetType == 100)
                {
                        double dblFeetFrom = Welririx.Core.Converter.CastToDouble(row.Cells["gcFeetFrom"].Value);
                        double dblFeetTo = Welririx.Core.Converter.CastToDouble(row.Cells["gcFeetTo"].Value);

                        propasset.FeetFromEntity = dblFeetFrom;
                        propasset.FeetToEntity = dblFeetTo;
                        propasset.MetersFromEntity = dblFeetFrom * 0.3048;
                        propasset.MetersToEntity = dblFeetTo * 0.3048;
                }
                // The += keeps a failed LoadByKey inside result, so in that case no Update runs
                // and the path goes to rollback and the error box.
                result += propasset.BeginTransaction();
                if (result.IsSuccess)
                {
                    // The update result replaces the accumulated result, so the commit branch
                    // depends only on Update.
                    result = propasset.Update();
                }
                if(result.IsSuccess)
                {
                    result += propasset.CommitTransaction();
                }
                else
                {
                    result += propasset.RollBackTransaction();
                    OpenErrorBox(result);
                }
            }
            return result;
        }






        /// <summary>
        /// A property that is effective but not current is not saved directly. Instead the user is
        /// asked, and a Yes answer goes to UpdateCanceledRule, which only marks the property
        /// current. Any other property is saved with UpdateTransaction, and a success command is
        /// queued on the page.
        /// </summary>
        public Result UpdatePropertyRule()
        {
            Result result = Result.Success;

            IPropertyInformation propinformation = (IPropertyInformation)this.CompList.GetByID(complistid);
            if (propinformation != null)
            {
                if (propinformation.IsEffective && propinformation.IsCurrent == false)
                {
                    string message = LoadLocalString("UpdatePropertyWarning");
                    result = OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.MessageBoxTypeonForm, new EventDelegate(UpdateCanceledRule),
                                            CmdShowMessageBox.MessageBoxButton.YESNO);
                }
                else
                {
                    result = propinformation.UpdateTransaction();

                    if (result.IsSuccess)
                    {
                        this.Page.AddCommand(new CmdUpdateRecordSuccess());
                    }
                }



            }

            // Covers both branches: a failed question box or a failed UpdateTransaction both end
            // with the generic failure message.
            if (result.HasFailed)
            {
                OpenMessageBox("Failed to update property");
            }
            return result;
        }




        /// <summary>
        /// A string is parsed with int.Parse, and every other value is unboxed as an int. So "15"
        /// and 15 both give 15, a boxed long throws an InvalidCastException, and a null key throws
        /// when GetType is called on it.
        /// </summary>
        static int ParseKey(object key)
        {
            int iRet;
            if (key.GetType() == typeof(String))
                iRet = int.Parse((string)key);
            else if (key.GetType() == typeof(Int32))
                iRet = (Int32)key;
            else
                iRet = (Int32)key;
            return iRet;
        }
        /// <summary>
        /// Builds the full page path for a title, for example "tpgDetails" becomes PagePath +
        /// "/PropertyViewerDetails.ascx".
        /// </summary>
        private string GetPage(string title)
        {
            try
            {
                // For a title that is not in the table, the Hashtable gives null and ToString
                // throws. The catch swallows that, and the method returns "", which InitialLoad
                // tests with Length > 0.
                return this.PagePath + "/" + htpages[title].ToString();
            }
            catch (Exception)
            {
            }
            return ("");
        }
        /// <summary>
        /// Expands the tree node named by the raising control's selection state. A missing
        /// selection state does nothing, and any exception is shown with OpenErrorBox.
        /// </summary>
        public void GetChildNodes()
        {
            try
            {
                Tree objTree = (Tree)FindControl(VContext.SourceID);
                TreeSelectionState selectionState = (GetControlValue(VContext.SourceID) as TreeSelectionState);
                if (selectionState != null)
                {
                    // The array has 200 slots and is only filled, never read back. The nodes reach
                    // the client through the commands that PopulateChildNodes queues on Page.
                    TreeNodeWeb[] arrNodes = new TreeNodeWeb[200];
                    string strSelectedNode = selectionState.ActionNodeId;
                    int nNodecnt = 0;
                    this.PopulateChildNodes(strSelectedNode, arrNodes, out nNodecnt);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
        }

        /*
        * [method: PopulateChildNodes]
        * populates the SubNodes of the given node
        */

        private void PopulateChildNodes(string strNodeId, TreeNodeWeb[] nodes, out int nodecnt)
        {
            // Assigned before the try block, so the out parameter holds a value on every path,
            // including the early returns and the catch.
            nodecnt = 0;
            try
            {
                Result result = Result.Success;
                this.m_REQTYPE_TREE_ID = VContext.SourceID;
                // The reset command for the expanded node is queued before any add command, so it
                // comes first in the page's command list.
                Page.AddCommand(new Welririx.UI.Web.Controls.CmdResetNode(this.m_REQTYPE_TREE_ID, strNodeId));

                string strTreeNodeId;
                string strTextNodeText;
                // Only the last segment of the id decides the node's kind, so
                // "Root,GroupKey=5,Occupancy / Use" is handled as "Occupancy / Use".
                string strLastNode = strNodeId.Split(',')[strNodeId.Split(',').Length - 1];

                // The root node and every group node get the same seven category children. Each
                // child's id is the parent id plus a comma and the category text, for example
                // "Root" becomes "Root,Pressure Vessels".
                if (strLastNode == m_ROOT_ID || strLastNode.StartsWith("GroupKey"))
                {
                    strTreeNodeId = strNodeId + ",Occupancy / Use";
                    strTextNodeText = "Occupancy / Use";
                    TreeNodeWeb node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                    node.IconUrl = "none";
                    node.IsSortedByText = true;
                    nodes[nodecnt++] = node;
                    Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));

                    strTreeNodeId = strNodeId + ",Pressure Vessels";
                    strTextNodeText = "Pressure Vessels";
                    node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                    node.IconUrl = "none";
                    node.IsSortedByText = true;
                    nodes[nodecnt++] = node;
                    Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));

                    strTreeNodeId = strNodeId + ",Conveyances";
                    strTextNodeText = "Conveyances";
                    node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                    node.IconUrl = "none";
                    node.IsSortedByText = true;
                    nodes[nodecnt++] = node;
                    Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));

                    strTreeNodeId = strNodeId + ",Cranes / Derricks";
                    strTextNodeText = "Cranes / Derricks";
                    node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                    node.IconUrl = "none";
                    node.IsSortedByText = true;
                    nodes[nodecnt++] = node;
                    Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));

                    strTreeNodeId = strNodeId + ",Equipment";
                    strTextNodeText = "Equipment";
                    node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                    node.IconUrl = "none";
                    node.IsSortedByText = true;
                    nodes[nodecnt++] = node;
                    Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));

                    strTreeNodeId = strNodeId + ",Facades";
                    strTextNodeText = "Facades";
                    node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                    node.IconUrl = "none";
                    node.IsSortedByText = true;
                    nodes[nodecnt++] = node;
                    Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));

                    strTreeNodeId = strNodeId + ",Materials";
                    strTextNodeText = "Materials";
                    node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                    node.IconUrl = "none";
                    node.IsSortedByText = true;
                    nodes[nodecnt++] = node;
                    Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));
                }
                // Group nodes come only under the exact root id "Root". Their ids append
                // ",GroupKey=" and the group key, and that prefix is what the group branch below
                // tests for.
                if (strNodeId == m_ROOT_ID)
                {
                    // Returns quietly when no component is registered under complistid.
                    IPropertyInformation propertyInformation = (IPropertyInformation)CompList.GetByID(complistid);
                    if (propertyInformation == null)
                        return;

                    // The group links are loaded only when they have not been loaded yet, so later
                    // expansions reuse the collection already held by the component.
                    if (!propertyInformation.PropertyInformationGroupLinks.IsLoaded)
                        propertyInformation.PropertyInformationGroupLinks.LoadByKey();

                    int nCount = propertyInformation.PropertyInformationGroupLinks.Count;

                    foreach (IPropertyInformationGroupLink groupLink in propertyInformation.PropertyInformationGroupLinks)
                    {
                        strTreeNodeId = strNodeId + ",GroupKey=" + groupLink.GroupKey.GroupKey;
                        strTextNodeText = groupLink.GroupKey.GroupID;
                        TreeNodeWeb node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                        node.IconUrl = "none";
                        node.IsSortedByText = true;
                        nodes[nodecnt++] = node;
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));
                    }
                }
                // Substring(9) drops the nine characters of "GroupKey=", so "GroupKey=42" becomes
                // ParentKey 42. Each child group is added with the same id format, so it expands
                // in the same way. A non-numeric key throws and is reported by the catch.
                if (strLastNode.StartsWith("GroupKey"))
                {
                    string strLastKey = strLastNode.Substring(9);


                    IGroupHierarchyCollection propertyInformationHierarchies = (IGroupHierarchyCollection)(ServerApplication.NewComponent("Welririx.Property.GroupHierarchyCollection", null, CurrentUser));
                    propertyInformationHierarchies.ParentKey = int.Parse(strLastKey);

                    propertyInformationHierarchies.Load();
                    int nCount = propertyInformationHierarchies.Count;

                    foreach (IGroupHierarchy hierarchy in propertyInformationHierarchies)
                    {
                        strTreeNodeId = strNodeId + ",GroupKey=" + hierarchy.ChildKey.GroupKey;
                        strTextNodeText = hierarchy.ChildKey.GroupID;
                        TreeNodeWeb node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                        node.IconUrl = "none";
                        node.IsSortedByText = true;
                        nodes[nodecnt++] = node;
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));
                    }
                }

                // Category branches test the last segment with StartsWith against the category
                // texts added above; "Occupancy / Use" starts with "Occupancy". Every node added
                // from a category is a leaf, with MightHaveChildren set to false.
                if (strLastNode.StartsWith("Occupancy"))
                {
                    IPropertyInformation propertyInformation = (IPropertyInformation)CompList.GetByID(complistid);
                    if (propertyInformation == null)
                        return;

                    if (!propertyInformation.PropertyOccupancyLinks.IsLoaded)
                        propertyInformation.PropertyOccupancyLinks.LoadByKey();


                    int nCount = propertyInformation.PropertyOccupancyLinks.Count;

                    foreach (IPropertyOccupancyLink occupancyLink in propertyInformation.PropertyOccupancyLinks)
                    {
                        strTreeNodeId = strNodeId + ",PropertyOccupancyKey=" + occupancyLink.OccupancyKey.PropertyOccupancyKey;
                        strTextNodeText = occupancyLink.OccupancyKey.PropertyOccupancyID;
                        TreeNodeWeb node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                        node.IconUrl = "none";
                        node.IsSortedByText = true;
                        node.MightHaveChildren = false;
                        nodes[nodecnt++] = node;
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));
                    }
                }
                // Matches the "Pressure Vessels" category. Ids carry PropertyVesselKey, and node
                // texts show the vessel ID.
                if (strLastNode.StartsWith("Pressure"))
                {
                    IPropertyInformation propertyInformation = (IPropertyInformation)CompList.GetByID(complistid);
                    if (propertyInformation == null)
                        return;

                    if (!propertyInformation.PropertyVesselLinkLinks.IsLoaded)
                        propertyInformation.PropertyVesselLinkLinks.LoadByKey();


                    int nCount = propertyInformation.PropertyVesselLinkLinks.Count;

                    foreach (IPropertyVesselLink link in propertyInformation.PropertyVesselLinkLinks)
                    {
                        strTreeNodeId = strNodeId + ",PropertyVesselKey=" + link.VesselKey.PropertyVesselKey;
                        strTextNodeText = link.VesselKey.PropertyVesselID;
                        TreeNodeWeb node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                        node.IconUrl = "none";
                        node.IsSortedByText = true;
                        node.MightHaveChildren = false;
                        nodes[nodecnt++] = node;
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));
                    }
                }
                // Matches the "Conveyances" category, with ids built from PropertyConveyanceKey.
                if (strLastNode.StartsWith("Conveyances"))
                {
                    IPropertyInformation propertyInformation = (IPropertyInformation)CompList.GetByID(complistid);
                    if (propertyInformation == null)
                        return;

                    if (!propertyInformation.PropertyConveyanceLinks.IsLoaded)
                        propertyInformation.PropertyConveyanceLinks.LoadByKey();


                    int nCount = propertyInformation.PropertyConveyanceLinks.Count;

                    foreach (IPropertyConveyanceLink link in propertyInformation.PropertyConveyanceLinks)
                    {
                        strTreeNodeId = strNodeId + ",PropertyConveyanceKey=" + link.ConveyanceKey.PropertyConveyanceKey;
                        strTextNodeText = link.ConveyanceKey.PropertyConveyanceID;
                        TreeNodeWeb node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                        node.IconUrl = "none";
                        node.IsSortedByText = true;
                        node.MightHaveChildren = false;
                        nodes[nodecnt++] = node;
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));
                    }
                }

                // Matches the full text "Cranes / Derricks". Ids carry PropertyCraneDerrickKey,
                // and node texts show CraneDerrickID.
                if (strLastNode.StartsWith("Cranes / Derricks"))
                {
                    IPropertyInformation propertyInformation = (IPropertyInformation)CompList.GetByID(complistid);
                    if (propertyInformation == null)
                        return;

                    if (!propertyInformation.PropCraneDerrickLinks.IsLoaded)
                        propertyInformation.PropCraneDerrickLinks.LoadByKey();


                    int nCount = propertyInformation.PropCraneDerrickLinks.Count;

                    foreach (IPropCraneDerrickLink link in propertyInformation.PropCraneDerrickLinks)
                    {
                        strTreeNodeId = strNodeId + ",PropertyCraneDerrickKey=" + link.CraneDerrickKey.PropertyCraneDerrickKey;
                        strTextNodeText = link.CraneDerrickKey.CraneDerrickID;
                        TreeNodeWeb node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                        node.IconUrl = "none";
                        node.IsSortedByText = true;
                        node.MightHaveChildren = false;
                        nodes[nodecnt++] = node;
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));
                    }
                }

                // Matches "Equipment" and lists the equipment links, keyed by
                // PropertyEquipmentKey.
                if (strLastNode.StartsWith("Equipment"))
                {
                    IPropertyInformation propertyInformation = (IPropertyInformation)CompList.GetByID(complistid);
                    if (propertyInformation == null)
                        return;

                    if (!propertyInformation.PropertyEquipLinks.IsLoaded)
                        propertyInformation.PropertyEquipLinks.LoadByKey();


                    int nCount = propertyInformation.PropCraneDerrickLinks.Count;

                    foreach (IPropertyEquipLink link in propertyInformation.PropertyEquipLinks)
                    {
                        strTreeNodeId = strNodeId + ",PropertyEquipmentKey=" + link.EquipKey.PropertyEquipmentKey;
                        strTextNodeText = link.EquipKey.PropertyEquipmentID;
                        TreeNodeWeb node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                        node.IconUrl = "none";
                        node.IsSortedByText = true;
                        node.MightHaveChildren = false;
                        nodes[nodecnt++] = node;
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));
                    }
                }

                // Matches "Facades" and lists the facade links, keyed by PropertyFacadeKey.
                if (strLastNode.StartsWith("Facades"))
                {
                    IPropertyInformation propertyInformation = (IPropertyInformation)CompList.GetByID(complistid);
                    if (propertyInformation == null)
                        return;

                    if (!propertyInformation.PropertyFacadeLinks.IsLoaded)
                        propertyInformation.PropertyFacadeLinks.LoadByKey();


                    int nCount = propertyInformation.PropCraneDerrickLinks.Count;

                    foreach (IPropertyFacadeLink link in propertyInformation.PropertyFacadeLinks)
                    {
                        strTreeNodeId = strNodeId + ",PropertyFacadeKey=" + link.FacadeKey.PropertyFacadeKey;
                        strTextNodeText = link.FacadeKey.PropertyFacadeID;
                        TreeNodeWeb node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                        node.IconUrl = "none";
                        node.IsSortedByText = true;
                        node.MightHaveChildren = false;
                        nodes[nodecnt++] = node;
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));
                    }
                }

                // Matches "Materials" and lists the material links, keyed by PropertyMaterialKey.
                if (strLastNode.StartsWith("Materials"))
                {
                    IPropertyInformation propertyInformation = (IPropertyInformation)CompList.GetByID(complistid);
                    if (propertyInformation == null)
                        return;

                    if (!propertyInformation.PropertyMaterialLinks.IsLoaded)
                        propertyInformation.PropertyMaterialLinks.LoadByKey();


                    int nCount = propertyInformation.PropertyMaterialLinks.Count;

                    foreach (IPropertyMaterialLink link in propertyInformation.PropertyMaterialLinks)
                    {
                        strTreeNodeId = strNodeId + ",PropertyMaterialKey=" + link.MaterialKey.PropertyMaterialKey;
                        strTextNodeText = link.MaterialKey.PropertyMaterialID;
                        TreeNodeWeb node = new TreeNodeWeb(strTreeNodeId, strTextNodeText);
                        node.IconUrl = "none";
                        node.IsSortedByText = true;
                        node.MightHaveChildren = false;
                        nodes[nodecnt++] = node;
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdAddTreeNode(this.m_REQTYPE_TREE_ID, strNodeId, node));
                    }
                }



                if (result.HasFailed)
                    OpenErrorBox(result);
            }
            catch (Exception exc)
            {
                // Exceptions here, such as a 201st node overflowing the caller's 200-slot array or
                // a bad group key, are shown with OpenErrorBox. Commands already added to Page
                // before the exception are not taken back.
                OpenErrorBox(exc);
            }
        }





        /// <summary>
        /// Points every tab page at the PropertyCreateApplet moniker under this instance's id, and
        /// makes the property ID box an enabled, editable field bound to "PO.PropertyID", the
        /// component registered under complistid.
        /// </summary>
        private void setpage(string referencevalue)
        {
            TabPane tabLayer = (TabPane)FindControl("tabs");
            if (tabLayer != null)
            {
                tabLayer.ReferenceValue = referencevalue;

                foreach (TabPage page in tabLayer.Pages)
                {
                    string pageId = page.ID;
                    string title = page.Title;
                    string method = page.Method;
                    Icon icon = page.Icon;

                    page.Moniker = "Welririx.Property.PropertyCreateApplet";
                    page.AppletId = Context.InstanceId;

                }
            }
            EditBox ebPropertyID = (EditBox)FindControl("ebPropertyID");
            if (ebPropertyID != null)
            {
                string labelText = ebPropertyID.LabelText;
                ebPropertyID.Bind = "PO.PropertyID";

                ebPropertyID.Enabled = true;
                ebPropertyID.DisabledCanEdit = true;
            }
        }




        /// <summary>
        /// Handles the parents grid: the other property in each row becomes the parent of this
        /// property.
        /// </summary>
        public Result UpdateParentsGrid()
        {
            return UpdateHierarchyGrid(true);
        }

        /// <summary>
        /// Handles the children grid: the other property in each row becomes the child of this
        /// property.
        /// </summary>
        public Result UpdateChildrenGrid()
        {
            return UpdateHierarchyGrid(false);
        }

        /// <summary>
        /// Applies one change from the raising hierarchy grid to PropertyParents or
        /// PropertyChildren, then refreshes that grid. The grid state must exist, since it is used
        /// without a null check. Its date cells must hold DateTime values, because they are cast
        /// directly.
        /// </summary>
        public Result UpdateHierarchyGrid(bool parents)
        {
            Result result = Result.Success;
            IPropertyInformation thisprop = (IPropertyInformation)CompList.GetByID(complistid);

            GridState gridstate = (this.GetControlValue(VContext.SourceID) as GridState);

            // Column ids differ only by the Parent or Child prefix, so one body serves both grids,
            // for example "_gcParentPropertyId" against "_gcChildPropertyId".
            string conKey = parents ? "_gcParentHierarchyKey" : "_gcChildHierarchyKey";
            string conId = parents ? "_gcParentPropertyId" : "_gcChildPropertyId";
            string conEffective = parents ? "_gcParentEffective" : "_gcChildEffective";
            string conExpired = parents ? "_gcParentExpired" : "_gcChildExpired";
            IPropertyHierarchyCollection hierarchies = parents ? thisprop.PropertyParents : thisprop.PropertyChildren;


            // Only the first added row is applied. Its property ID is looked up with Load, and an
            // unknown ID shows the "UnknownPropertyId" message instead of adding a link.
            if (gridstate.AddedRows.Count > 0)
            {
                bool validRow = true;
                GridState.GridRow row = gridstate.AddedRows[0];

                IPropertyInformation otherprop = null;
                if (result.IsSuccess)
                {
                    otherprop = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation");
                    otherprop.PropertyID = (string)row.Cells[conId].Value;
                    result = otherprop.Load();
                }
                if (result.IsSuccess && result.IsNoDataFound)
                {
                    string errMsg = LoadLocalString("UnknownPropertyId", otherprop.PropertyID);
                    result = OpenMessageBox(errMsg);
                    validRow = false;
                }
                if (result.IsSuccess)
                {
                    if (validRow)
                    {
                        // In the parents grid the looked-up property is passed first as the parent
                        // and this property second as the child; the children grid swaps them.
                        // Adding "P-100" in the parents grid therefore makes P-100 a parent of
                        // this property.
                        result = hierarchies.AddHierarchyLink(parents ? otherprop : thisprop,
                            parents ? thisprop : otherprop, (DateTime)row.Cells[conEffective].Value,
                            (DateTime)row.Cells[conExpired].Value);

                    }
                }
            }

            // Updated rows are checked before deleted keys and the two are exclusive, so when a
            // grid reports both, only the update is applied. An added row can still be applied in
            // the same call.
            if (gridstate.UpdatedRows.Count > 0)
            {
                bool validRow = true;
                GridState.GridRow row = gridstate.UpdatedRows[0];

                IPropertyHierarchy dbRow = null;
                IPropertyInformation otherprop = null;

                if (result.IsSuccess)
                {
                    otherprop = (IPropertyInformation)NewComponent("Welririx.Property.PropertyInformation");
                    otherprop.PropertyID = (string)row.Cells[conId].Value;
                    result = otherprop.Load();
                }
                if (result.IsSuccess && result.IsNoDataFound)
                {
                    string errMsg = LoadLocalString("UnknownPropertyId", otherprop.PropertyID);
                    result = OpenMessageBox(errMsg);
                    validRow = false;
                }

                IComponent ic = null;
                // The lookup runs after an unknown ID too, but not after a failed load; dbRow is
                // set and updated only for a valid row.
                if (result.IsSuccess)
                    result = hierarchies.FindByKey(row.Cells[conKey].Value, out ic);
                if (result.IsSuccess)
                {
                    if (validRow)
                    {
                        dbRow = (IPropertyHierarchy)ic;
                    }
                }
                if (result.IsSuccess)
                {
                    if (validRow)
                    {
                        result = dbRow.UpdateHierarchyLink(parents ? otherprop : thisprop,
                            parents ? thisprop : otherprop, (DateTime)row.Cells[conEffective].Value,
                            (DateTime)row.Cells[conExpired].Value);

                    }
                }
            }
            else if (gridstate.DeletedKeys.Count > 0)
            {
                // Only the first deleted key is looked up in the collection, and the matching link
                // is removed through DeleteHierarchyLink.
                object key = gridstate.DeletedKeys[0];
                IPropertyHierarchy dbRow = null;

                IComponent ic = null;
                result = hierarchies.FindByKey(key, out ic);

                if (result.IsSuccess)
                {
                    dbRow = (IPropertyHierarchy)ic;
                }
                if (result.IsSuccess)
                {
                    result = hierarchies.DeleteHierarchyLink(dbRow);

                }
            }

            // The grid is refreshed after any branch, and its result is merged into the returned
            // result.
            result += gridstate.Refresh(true);

            return result;
        }



        /// <summary>
        /// Refreshes the address grid found under its decorated name. A missing value returns
        /// Success, while a value of another type throws on the direct cast.
        /// </summary>
        private Result RefreshAddressGrid()
        {	/* Grid refresh when a link is added or deleted. */
            Result result = Result.Success;

            GridState gridstate = (GridState)GetControlValue(GetDecoratedName("gridAddressLinks"));
            if (gridstate != null)
            {
                result = gridstate.Refresh(true);
            }
            return result;
        }

        /// <summary>
        /// Wraps one Add in a provider-level transaction. An exception becomes an error result, so
        /// the finally block rolls back instead of committing. The commit or rollback result is not
        /// merged into what is returned.
        /// </summary>
        private Result AddComponent(IComponent piComponent)
        {
            Result result = Result.Success;

            CurrentUser.GetProvider().BeginTransaction();
            try
            {
                result = piComponent.Add();
            }
            catch (Exception e)
            {
                result += new Result(0, ResultSeverity.Error, e);
            }
            finally
            {
                if (result.IsSuccess)
                    CurrentUser.GetProvider().Commit();
                else
                    CurrentUser.GetProvider().Rollback();
            }
            return result;
        }


        /// <summary>
        /// Same pattern as AddComponent, but the commit result replaces the delete result; a failed
        /// delete keeps its result through the rollback.
        /// </summary>
        private Result DeleteComponent(IComponent piComponent)
        {
            Result result = Result.Success;

            CurrentUser.GetProvider().BeginTransaction();
            try
            {
                result += piComponent.Delete();
            }
            catch (Exception e)
            {
                result += new Result(0, ResultSeverity.Error, e);
            }
            finally
            {
                if (result.IsSuccess)
                    result = CurrentUser.GetProvider().Commit();
                else
                    result += CurrentUser.GetProvider().Rollback();
            }
            return result;
        }

        /// <summary>
        /// Fills in the keys of the link's nested address and property components instead of
        /// loading them. The link is added only when LoadByKey reports no data, so an address that
        /// is already linked adds nothing.
        /// </summary>
        private Result AddAddressLink(int piAddressKey)
        {
            Result result = Result.Success;

            IPropertyInformation pi = (IPropertyInformation)CompList.GetByID(complistid);
            if (pi != null)
            {
                IPropertyAddressLink link = (IPropertyAddressLink)NewComponent("Welririx.Property.PropertyAddressLink");

                link.AddressKey.AddressKey = piAddressKey;
                link.PropertyKey.PropertyKey = pi.PropertyKey;

                result += link.LoadByKey();
                if (result.IsNoDataFound)
                {
                    result += AddComponent(link);
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes every link whose address key matches, not just the first. Each delete runs in
        /// its own provider transaction, and the results are accumulated.
        /// </summary>
        private Result DeleteAddressLink(int piAddressKey)
        {
            Result result = Result.Success;

            IPropertyInformation pi = (IPropertyInformation)CompList.GetByID(complistid);
            if (pi != null)
            {
                foreach (IPropertyAddressLink link in pi.PropertyAddressLinks)
                {
                    if (piAddressKey.Equals(link.AddressKey.AddressKey))
                    {
                        result += DeleteComponent(link);
                    }
                }
            }

            return result;
        }



        /// <summary>
        /// Handles components picked on the map. Only IAddress entries are used, and each one is
        /// linked through AddAddressLink. When at least one add leaves the accumulated result
        /// successful, the address links are reloaded and the address grid is refreshed.
        /// </summary>
        public Result OnSelectFromMapDrawer(ComponentList complist)
        {
            Result result = Result.Success;

            IPropertyInformation pi = (IPropertyInformation)CompList.GetByID(complistid);

            IDictionaryEnumerator enumerator = (IDictionaryEnumerator)complist.GetEnumerator();

            if (enumerator != null)
            {
                bool bDoRefresh = false;

                while (enumerator.MoveNext())
                {
                    IComponent boComponent = enumerator.Value as IComponent;
                    // array of addresses
                    if (boComponent != null && boComponent is IAddress)
                    {
                        result += AddAddressLink(((IAddress)boComponent).AddressKey);
                        if (result.IsSuccess)
                        {
                            bDoRefresh = true;
                        }
                    }
                }
                if (bDoRefresh)
                {
                    // The collection is reloaded before the grid refresh, so the grid reads the
                    // links that were just committed.
                    pi.PropertyAddressLinks.Load();
                    RefreshAddressGrid();
                }
            }

            return result;
        }

        /// <summary>
        /// Counterpart of OnSelectFromMapDrawer: each IAddress in the list is unlinked through
        /// DeleteAddressLink, and the links are reloaded and the grid refreshed when a delete left
        /// the result successful.
        /// </summary>
        public Result OnRemoveFromMapDrawer(ComponentList complist)
        {
            Result result = Result.Success;

            IDictionaryEnumerator enumerator = (IDictionaryEnumerator)complist.GetEnumerator();

            if (enumerator != null)
            {
                bool bDoRefresh = false;
                IPropertyInformation pi = (IPropertyInformation)CompList.GetByID(complistid);
                while (enumerator.MoveNext())
                {
                    IComponent boComponent = enumerator.Value as IComponent;
                    // array of addresses
                    if (boComponent != null && boComponent is IAddress)
                    {
                        result += DeleteAddressLink(((IAddress)boComponent).AddressKey);
                        if (result.IsSuccess)
                        {
                            bDoRefresh = true;
                        }
                    }

                }
                if (bDoRefresh)
                {
                    pi.PropertyAddressLinks.Load();
                    RefreshAddressGrid();
                }
            }
            return result;
        }
    }
}
