using Welririx.Core;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.Property
{
	/// <summary>
	/// Address search popup used by the property screens. It closes with the chosen address's
	/// AddressKey as an int, the form their OnAddrPopupClose handlers read.
	/// </summary>
	public class AddressPopupApplet : SearchApplet
	{
		private const string GridID = "grdAddresses";

		protected override string DefaultTitle
		{
			get { return "Address Search"; }
			set { base.DefaultTitle = value; }
		}

		public Result InitView(string criteria)
		{
			return base.InitView(true, PagePath + "/AddressPopup.ascx");
		}

		/// <summary>
		/// Closes with the key of the address chosen in the grid; without a choice the popup stays
		/// open and says so.
		/// </summary>
		public Result OnAddressChosen()
		{
			GridState state = GetControlValue(GridID) as GridState;
			if (state == null || state.SelectedKey == null)
				return OpenMessageBox("Choose an address first.");
			return CloseModalView(true, int.Parse((string)state.SelectedKey));
		}
	}
}
