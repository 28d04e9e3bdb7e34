/*
 * Code-behind for an ASP.NET page built on InfoViewerPage that holds references to the page's
 * buttons, edit boxes, check box, tab pages, map drawer and navigation bar. Its only logic
 * attaches an empty Page_Load to the Load event while the page initializes, so every behaviour
 * beyond that comes from the base class and the controls.
 */
namespace Welririx.Property
{
	using System;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// The PropertyViewer class handles property information (displaying and entering)
	/// </summary>
	public class PropertyViewer : Welririx.UI.Web.Controls.InfoViewerPage
	{
		/// <summary>
		/// ASP.NET assigns each of these fields from the markup control whose ID matches the field
		/// name, so renaming one on either side leaves the field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebPropertyID;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Button button5;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebVersion;
		protected Welririx.UI.Web.Controls.CheckBox CheckBox1;
		protected Welririx.UI.Web.Controls.TabPage tpgPropertyCreateInfo;
		protected Welririx.UI.Web.Controls.TabPage tpgParcelCreateInfo;
		protected Welririx.UI.Web.Controls.TabPage tpgAdresses;
		protected Welririx.UI.Web.Controls.TabPage tpgContacts;
		protected Welririx.UI.Web.Controls.TabPage tpgPropertyDistricts;
		protected Welririx.UI.Web.Controls.TabPage tpgPropertyEasements;
		protected Welririx.UI.Web.Controls.TabPage tpgPropertyLandUse;
		protected Welririx.UI.Web.Controls.TabPage tpgPropertyLegal;
		protected Welririx.UI.Web.Controls.TabPage tpgPropertyNotices;
		protected Welririx.UI.Web.Controls.TabPage tpgHierarchy;
		protected Welririx.UI.Web.Controls.TabPage tpgPropertyZoning;
		protected Welririx.UI.Web.Controls.TabPage tpgAttachments;
		protected Welririx.UI.Web.Controls.TabPage tabParcels;
		protected Welririx.UI.Web.Controls.Button button4;
		protected Welririx.UI.Web.Controls.TabPane tabs;
		protected Welririx.UI.Web.Controls.MapDrawer MapDrawer1;
		protected Welririx.UI.Web.Controls.TabPage tabDetails;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		/// <summary>
		/// Empty, and runs only because InitializeComponent subscribes it to Load.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The Load handler is attached during Init, before the base initialization runs, so it
			// is in place before the Load event fires.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
