using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Property
{
	/// <summary>
	/// Modal that creates a parcel from the parcel popup. The new parcel is saved from the fields
	/// bound to "PARCEL", and the modal closes with its key.
	/// </summary>
	public class ParcelCreateInfoApplet : ChildVisualApplet
	{
		private const string CompListID = "PARCEL";

		protected override string PageUrl
		{
			get { return PagePath + "/ParcelCreateInfo.ascx"; }
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if (result.IsSuccess)
			{
				CompList.Add("Welririx.Property.Parcel", CompListID);
			}
			return result;
		}

		public Result InitView(string action, string key)
		{
			return OpenModalWindow(PageUrl, 500, 320, "Create Parcel");
		}

		/// <summary>
		/// Saves the parcel. A parcel ID is required and must not be taken; either fault shows a
		/// message and leaves the modal open.
		/// </summary>
		public Result SaveParcelRule()
		{
			Parcel parcel = (Parcel)CompList.GetByID(CompListID);
			if (string.IsNullOrEmpty(parcel.ParcelID) || parcel.ParcelID.Trim().Length == 0)
				return OpenMessageBox("A parcel needs a parcel ID.");

			Parcel existing = new Parcel();
			existing.ParcelID = parcel.ParcelID;
			Result result = existing.LoadByID();
			if (result.IsSuccess && !result.IsNoDataFound)
				return OpenMessageBox("A parcel with the ID " + parcel.ParcelID + " already exists.");

			result = parcel.BeginTransaction();
			if (result.IsSuccess)
				result = parcel.Add();
			if (result.IsSuccess)
			{
				parcel.CommitTransaction();
				result = CloseModalView(true, parcel.ParcelKey.ToString());
			}
			else
			{
				parcel.RollBackTransaction();
			}
			return result;
		}

		public Result CancelRule()
		{
			return CloseModalView(false);
		}
	}
}
