/*
 * Code-behind for the page that ContactInfoApplet opens as its modal window. It declares a
 * navigation bar, three buttons and a user control container, and wires only an empty Load
 * handler.
 */
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Resources;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
	public class ContactInfo : Welririx.UI.Web.Controls.Page
	{
		protected NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected UserControlContainer UserControlContainer1;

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
