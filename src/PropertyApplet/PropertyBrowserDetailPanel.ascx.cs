/*
 * Code-behind for a user control that holds edit boxes and check boxes for property fields; it
 * attaches an empty Page_Load during initialisation and does no loading or saving of its own.
 */
namespace PropertyApplet
{
  using System;
  using Welririx.UI.Web.Controls;

  public class PropertyBrowserDetailPanel : System.Web.UI.UserControl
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
      // InitializeComponent runs first so the Load handler is attached before base.OnInit does its
      // own Init processing.
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent()
    {
      this.Load += new System.EventHandler(this.Page_Load);
    }
  }
}
