/*
 * Code-behind for a user control holding a grid of parcel links and its columns; nothing is loaded
 * here, and initialisation only attaches an empty Page_Load.
 */
namespace PropertyApplet
{
  using System;
  using Welririx.UI.Web.Controls;
  
  public class PropertyViewerParcelLinks : System.Web.UI.UserControl
  {
    protected GridColumn gcParcelID;
    protected Grid grdProperty2Parcels;
    protected GridColumn gcParcelKey;
    protected GridColumn gcParcelName;
    protected GridColumn gcType;
    protected GridColumn gcStatus;
    protected GridColumn gcArea;
    protected GridColumn gcParcelID1;
    protected GridColumn gridColumn1;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    protected override void OnInit(EventArgs e)
    {
      // Attaches the Load handler before calling base.OnInit.
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent()
    {
      this.Load += new System.EventHandler(this.Page_Load);
    }
  }
}
