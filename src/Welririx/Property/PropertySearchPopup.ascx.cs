/*
 * Code-behind for the property search popup that PropertySearchPopupApplet shows through the path
 * "/PropertySearchPopup.ascx". It holds the designer-declared controls: property and parcel ID and
 * name edit boxes, hebFirstName and hebLastName, labels, a group box, a user control container, a
 * search grid layout and the grdSearch grid with PropertyKey, PropertyID and PropertyName columns.
 * Page_Load is empty, so the control adds no load behaviour of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Database;
using Welririx.UI.Web.Controls;
using Welririx.Resources;

namespace Welririx.Property
{
	public class PropertySearchPopup : System.Web.UI.UserControl
	{
		
		protected Welririx.UI.Web.Controls.GridColumn PropertyKey;
		protected Welririx.UI.Web.Controls.GridColumn PropertyID;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		
		protected Welririx.UI.Web.Controls.UserControlContainer uccPopupAddr;
		protected Welririx.UI.Web.Controls.EditBox ebPropertyName;
		protected Welririx.UI.Web.Controls.Label Label1;
		protected Welririx.UI.Web.Controls.EditBox ebPropertyID;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.Grid grdSearch;

		protected Welririx.UI.Web.Controls.EditBox ebParcelName;
		protected Welririx.UI.Web.Controls.EditBox ebParcelID;
		protected Welririx.UI.Web.Controls.Label Label2;
		protected Welririx.UI.Web.Controls.Label Label3;
		protected Welririx.UI.Web.Controls.EditBox hebLastName;
		protected Welririx.UI.Web.Controls.EditBox hebFirstName;
		protected Welririx.UI.Web.Controls.GridColumn PropertyName;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that Page_Load is attached to Load before
		/// that event can fire.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
