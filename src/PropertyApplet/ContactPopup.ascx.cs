/*
 * Code-behind for a contact entry user control. It declares the form's edit boxes, two group boxes
 * and a contact grid. Its only wiring attaches an empty Load handler during initialisation.
 */
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace PropertyApplet
{
	public class ContactPopup : System.Web.UI.UserControl
	{
		/// <summary>
		/// ASP.NET binds these protected fields by name to controls with matching IDs in the .ascx
		/// markup, so renaming one here breaks that link.
		/// </summary>
		protected EditBox email;
		protected EditBox eveningPhone;
		protected EditBox dayPhone;
		protected EditBox zip;
		protected EditBox state;
		protected EditBox city;
		protected EditBox firstName;
		protected EditBox lastName;
		protected GroupBox GroupBox2;
		protected Grid ContactList;
		protected GroupBox GroupBox1;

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
