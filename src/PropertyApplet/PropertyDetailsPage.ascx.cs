using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;


namespace PropertyApplet
{
	/// <summary>
	/// Code-behind for the details page, declaring the grid and its group, type and id columns with
	/// no logic.
	/// </summary>
	public class PropertyDetailsPage : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid gridPropertyDetails;
		protected Welririx.UI.Web.Controls.GridColumn gcGroupID;
		protected Welririx.UI.Web.Controls.GridColumn gcPropertyType;
		protected Welririx.UI.Web.Controls.GridColumn gcPropertyID;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Designer wiring, which must run before base.OnInit.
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
