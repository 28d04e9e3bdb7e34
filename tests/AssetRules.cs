/*
 * Runs the viewer's asset-link rules in-process. It opens the viewer on property 3, lets the add
 * rule open the asset lookup, and hands the close handler grid states parsed from form strings. It
 * then edits one link through a grid bound to PO.AssetProperties and reloads that link from
 * storage.
 */
using System.Linq;
using System.Web;
using Welririx.AssetManagement;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Xunit;

namespace Welririx.Property.Tests
{
	/// <summary>
	/// J8 sits behind the Asset Management licence, which is always refused, so the viewer shows no
	/// Assets tab. Its rules are called here directly, in-process, with the grid states their
	/// grids would post.
	/// </summary>
	public class AssetRules
	{
		/// <summary>
		/// Lets the grid collect its state from a parsed form string on behalf of the owner applet,
		/// as if the page had posted it.
		/// </summary>
		static GridState Posted(Grid grid, VisualApplet owner, string form)
		{
			return (GridState)grid.Collect(owner, HttpUtility.ParseQueryString(form));
		}

		static Grid LookupGrid()
		{
			var grid = new Grid { ID = "g", Bind = "Assets", KeyColumn = "AssetKey", CanEdit = true };
			grid.Columns.Add(new GridColumn("AssetKey", "Key", "AssetKey") { HideAlways = true });
			grid.Columns.Add(new GridColumn("fromFt", "From", "fromFt"));
			grid.Columns.Add(new GridColumn("toFt", "To", "toFt"));
			return grid;
		}

		[Fact]
		public void J8_AssetIsLinkedOnceAndRoadwayDistancesGetMetres()
		{
			var viewer = (PropertyViewerApplet)AppletHost.Open("Welririx.Property.PropertyViewerApplet", "InitView", new object[0]);
			var property = (IPropertyInformation)viewer.CompList.GetByID("PO");
			property.PropertyKey = 3;
			property.LoadByKey();

			viewer.AddAssetPropLinkRule();
			VisualDelegate found = viewer.FindChild("Welririx.AssetManagement.AssetLookupApplet");
			VisualApplet lookup;
			VisualApplet.GetAppletInstance(out lookup, new VisualContext(null, null, null, found.AppletID, found.Moniker, null));
			// Asset 2 is picked twice, the second time with 5 and 6, and asset 3 once. Below, each
			// asset must have one link, and asset 2 must keep 100 and 250.
			viewer.OnAssetPopupClose(Posted(LookupGrid(), lookup, "g$n=2&g$k0=2&g$sel=0&g$c0$fromFt=100&g$c0$toFt=250"));
			viewer.OnAssetPopupClose(Posted(LookupGrid(), lookup, "g$n=2&g$k0=2&g$sel=0&g$c0$fromFt=5&g$c0$toFt=6"));
			viewer.OnAssetPopupClose(Posted(LookupGrid(), lookup, "g$n=2&g$k1=3&g$sel=1&g$c1$fromFt=7&g$c1$toFt=8"));

			property.LoadByKey();
			var links = ((IPropertyInformationBase)property).AssetProperties.Cast<AssetProperty>().ToList();
			AssetProperty road = links.Single(a => a.AssetKey.AssetKey == 2);
			// Metres are feet times 0.3048: 100 gives 30.48 and 250 gives 76.2. Asset 3 stays at 0
			// metres although 7 was posted.
			Assert.Equal(new[] { 100, 250, 30.48, 76.2 }, new[] { road.FeetFromEntity, road.FeetToEntity, road.MetersFromEntity, road.MetersToEntity }.Select(d => System.Math.Round(d, 2)));
			Assert.Equal(0, links.Single(a => a.AssetKey.AssetKey == 3).MetersFromEntity);

			var assets = new Grid { ID = "grdAssets", Bind = "PO.AssetProperties", KeyColumn = "gcCompPropLinkKey", CanEdit = true, OnRowChangeRuleId = "UpdateRoadwayDistance" };
			assets.Columns.Add(new GridColumn("gcCompPropLinkKey", "Key", "AssetPropertyKey") { HideAlways = true });
			assets.Columns.Add(new GridColumn("gcFeetFrom", "From", "FeetFromEntity"));
			assets.Columns.Add(new GridColumn("gcFeetTo", "To", "FeetToEntity"));
			assets.Columns.Add(new GridColumn("gcComments", "Comments", "Comments"));
			// The rule reads its source grid and that grid's posted state from the context, so
			// both are set first. The new From of 200 must be stored as 60.96 metres.
			viewer.VContext.SourceID = "grdAssets";
			viewer.VContext.ControlValues["grdAssets"] = Posted(assets, viewer,
				"__do=UpdateRoadwayDistance|grdAssets|*&grdAssets$n=1&grdAssets$k0=" + road.AssetPropertyKey + "&grdAssets$c0$gcFeetFrom=200&grdAssets$c0$gcFeetTo=250&grdAssets$c0$gcComments=Moved");
			Assert.True(viewer.UpdateRoadwayDistance().IsSuccess);

			var saved = new AssetProperty { AssetPropertyKey = road.AssetPropertyKey };
			saved.LoadByKey();
			Assert.Equal(60.96, System.Math.Round(saved.MetersFromEntity, 2));
			Assert.Equal("Moved", saved.Comments);
		}
	}
}
