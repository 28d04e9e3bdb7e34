/*
 * Code-behind for a property search panel user control with three edit boxes for property ID, type
 * and name. OnInit only wires an empty Load handler.
 */
using Welririx.Core;
using Welririx.Resources;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace PropertyApplet
{
	public class PropertyBrowserSearchPanelUS : System.Web.UI.UserControl
	{
		protected EditBox ebPropertyID;
		protected EditBox ebPropertyType;
		protected EditBox ebPropertyName;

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
