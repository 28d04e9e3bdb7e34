using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace PropertyApplet
{
	/// <summary>
	/// Code-behind for the information tab of the create screen. The fields are bound by the
	/// framework, and Page_Load is empty, so this class adds no behaviour.
	/// </summary>
	public class PropertyCreateInfo : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebLegalOwner;
		protected Welririx.UI.Web.Controls.CheckBox cbVacant;
		protected Welririx.UI.Web.Controls.CheckBox cbTaxExempt;
		protected Welririx.UI.Web.Controls.CheckBox cbCityOwned;
		protected Welririx.UI.Web.Controls.EditBox ebHealthArea;
		protected Welririx.UI.Web.Controls.EditBox ebSubDivision;
		protected Welririx.UI.Web.Controls.EditBox ebCounty;
		protected Welririx.UI.Web.Controls.EditBox ebNotes;
		protected Welririx.UI.Web.Controls.EditBox ebTaxBlock;
		protected Welririx.UI.Web.Controls.EditBox ebCensusTrace;
		protected Welririx.UI.Web.Controls.EditBox ebLandMark;
		protected Welririx.UI.Web.Controls.EditBox ebStatus;
		protected Welririx.UI.Web.Controls.EditBox ebType;
		protected Welririx.UI.Web.Controls.EditBox ebName;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit so the Load handler is hooked before the
		/// load phase.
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
