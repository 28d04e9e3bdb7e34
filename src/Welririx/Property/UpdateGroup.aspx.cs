/*
 * Code-behind for the page that UpdateGroupApplet opens as its Create Category and Rename Category
 * dialog; it declares the buttons, the group ID edit box and grid columns, and only wires an empty
 * Page_Load.
 */
namespace Welririx.Property
{
  using System;
  using System.Web;
  using System.Web.UI.HtmlControls;
  using Welririx.UI.Web.Controls;

  public class UpdateGroup : Page
  {
    protected NavigationBar NavigationBar1;

    protected Button save;
    protected Button button1;
    protected Welririx.UI.Web.Controls.EditBox ebGroupID;
    protected GridColumn gridColumn1;
    protected GridColumn gridColumn2;
    protected Button close;

    private void Page_Load(object sender, System.EventArgs e)
    {
    }

    protected override void OnInit(EventArgs e)
    {
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent()
    {
      this.Load += new System.EventHandler(this.Page_Load);
    }
  }
}
