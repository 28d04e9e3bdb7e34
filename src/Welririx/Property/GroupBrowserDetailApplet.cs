/*
 * Shows the detail panel for a property group. SetDefaultValues registers the group component in
 * CompList under CompListID. InitViewEx takes the key as an int or as an IPropertyGroup and loads
 * the group only when that key is above 1, then calls the base view setup. InitialLoad reads the
 * loaded link collections and hides the occupancy and vessel grids when they are empty.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
    /// <summary>
    /// Applet Browser
    /// </summary>
    public class GroupBrowserDetailApplet : BrowserDetailApplet
    {
        #region Declarations
        private const string CompListID = "PO";

        /// <summary>
        /// Panel path is built by appending the control file name to PagePath.
        /// </summary>
        protected override string PageUrl { get { return PagePath + "/GroupBrowserDetailPanel.ascx"; } }
        #endregion

        #region Protected Methods
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;

            // The component is registered only if the base defaults succeed.
            res = base.SetDefaultValues();

            if (res.IsSuccess)
            {
                // Registers the group component under CompListID, which InitialLoad and
                // LoadGroup use to fetch it, so this must run before either of them.
                CompList.Add("Welririx.Property.PropertyGroup", CompListID);
            }

            return res;
        }

        #endregion Protected Methods

        #region Public Methods
        /// <summary>
        /// Both arguments are ignored and Success is always returned.
        /// </summary>
        public Result InitView(string med, string node)
        {
            return Result.Success;
        }

        public override Result InitViewEx(object key, string strUccControl)
        {
            Result rRes = Result.Success;

            if (key != null)
            {
                if (key is int)
                {
                    // Keys of 1 or below skip loading, so with key 1 the component stays unloaded.
                    if ((int)key > 1)
                    {
                        rRes = LoadGroup((int)key);
                    }
                }
                else
                {
                    int groupKey = 0;
                    try
                    {
                        // A key that is not an IPropertyGroup is caught here, so groupKey stays 0
                        // and nothing is loaded.
                        groupKey = ((IPropertyGroup)key).GroupKey;
                    }
                    catch (Exception) { }

                    // Same above-1 rule as the int path, so an IPropertyGroup with GroupKey 1
                    // loads nothing.
                    if (rRes.IsSuccess && groupKey > 1)
                    {
                        rRes = LoadGroup(groupKey);
                    }
                }
            }

            // The returned result is the base call's, replacing whatever LoadGroup returned.
            rRes = base.InitViewEx(key, strUccControl);

            return rRes;
        }



        /// <summary>
        /// Do the initial load of the Detail screen.
        /// Hides the occupancy and vessel grids when the group has no such links.
        /// </summary>
        protected override Result InitialLoad(string ID)
        {
            Result rRes = Result.Success;

            // Requires the component registered in SetDefaultValues; the counts reflect whatever
            // LoadGroup last loaded.
            IPropertyGroup BOComponent = (IPropertyGroup)CompList.GetByID(CompListID);

            int occupancyCount = BOComponent.GroupOccupancyLinks.Count;

            Grid oGrid = (Grid)FindControl("grdOccupancy");
            // A grid missing from the panel is skipped; grids are only hidden here, never
            // re-shown.
            if (oGrid != null && occupancyCount == 0)
            {
                oGrid.Visible = false;
            }

            int vesselCount = BOComponent.GroupVesselLinks.Count;

            Grid vGrid = (Grid)FindControl("grdVessel");
            if (vGrid != null && vesselCount == 0)
            {
                vGrid.Visible = false;
            }

            return rRes;
        }

        #endregion

        #region Private Methods

        private Result LoadGroup(int groupKey)
        {
            Result rRes = Result.Success;

            IPropertyGroup BOComponent = (IPropertyGroup)CompList.GetByID(CompListID);
            // GroupKey must be set before LoadByKey, which loads by that key; the link collections
            // are then loaded in turn.
            BOComponent.GroupKey = groupKey;
            BOComponent.LoadByKey();
            BOComponent.GroupOccupancyLinks.LoadByKey();
            var occupancyCount = BOComponent.GroupOccupancyLinks.Count;

            BOComponent.GroupVesselLinks.LoadByKey();
            var vesselCount = BOComponent.GroupVesselLinks.Count;

            BOComponent.PropertyInformationGroupLinks.LoadByKey();
            var propInfolinkscount = BOComponent.PropertyInformationGroupLinks.Count;



            // Always Success, whatever the loads did.
            return rRes;
        }
        #endregion Private Methods
    }
}
