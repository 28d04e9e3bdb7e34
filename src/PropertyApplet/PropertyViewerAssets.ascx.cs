/*
 * Code-behind for a user control that declares a grid and its columns for asset rows; it contains
 * no data binding and no event wiring.
 */
namespace PropertyApplet
{
  using Welririx.UI.Web.Controls;
  using System.Web.UI;
  
  public class PropertyViewerAssets : System.Web.UI.UserControl
  {
    protected Grid grdAssets;
    protected GridColumn GridColumn1;
    protected GridColumn GridColumn2;
    protected GridColumn gcDescription;
    protected GridColumn gcFeetFrom;
    protected GridColumn gcFeetTo;
    protected GridColumn gcExpired;
    protected GridColumn gcAssetKey;
    protected GridColumn gcCompPropLinkKey;
    protected GridColumn gcComments;

    /// <summary>
    /// Nothing in this class attaches this handler to Load, and its body is empty.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {

    }
  }
}
