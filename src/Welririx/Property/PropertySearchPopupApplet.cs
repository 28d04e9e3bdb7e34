/*
 * Opens PropertySearchPopup.ascx as a search view: the parameterless InitView always passes true,
 * InitView(bool) passes the caller's modal flag instead, and QuitSearch closes the modal view,
 * passing false.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Database;
using Welririx.UI.Web.Controls;
using Welririx.Resources;


namespace Welririx.Property
{
	public class PropertySearchPopupApplet : Welririx.Search.SearchApplet
	{
		#region Empty contructor

		public PropertySearchPopupApplet()
		{}

		#endregion	
	
		#region ICustomWindowApplet Members

		public override Welririx.Core.Result InitView()
		{
			return base.InitView(true, PagePath + "/PropertySearchPopup.ascx");
		}

		public Welririx.Core.Result InitView(bool modal)
		{
			return base.InitView(modal, true, PagePath + "/PropertySearchPopup.ascx");
		}
		 

		#endregion
		#region Private helper functions
		public override Welririx.Core.Result QuitSearch()
		{
			return CloseModalView(false);
		}
		#endregion
	}
}
