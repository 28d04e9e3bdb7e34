/*
 * Code-behind for a user control with the same edit boxes and check boxes as
 * PropertyBrowserDetailPanel; it only wires an empty Page_Load and sets no control values itself.
 */
namespace PropertyApplet
{
  using System;
  using Welririx.UI.Web.Controls;
  
  public class PropertyViewerInfo : System.Web.UI.UserControl
  {
    protected EditBox ebType;
    protected EditBox ebStatus;
    protected EditBox ebLandMark;
    protected EditBox ebCensusTrace;
    protected EditBox ebTaxBlock;
    protected EditBox ebNotes;
    protected EditBox ebCounty;
    protected EditBox ebSubDivision;
    protected EditBox ebHealthArea;
    protected CheckBox cbCityOwned ;
    protected CheckBox cbTaxExempt ;
    protected CheckBox cbVacant ;		
    protected EditBox ebLegalOwner;
    protected EditBox ebName;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    protected override void OnInit(EventArgs e)
    {
      // OnInit is the only place Page_Load gets attached, and that happens ahead of the base Init
      // processing.
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent()
    {
      this.Load += new System.EventHandler(this.Page_Load);
    }
  }
}
