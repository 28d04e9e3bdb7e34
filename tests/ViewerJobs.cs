using System.Linq;
using Xunit;

namespace Welririx.Property.Tests
{
	/// <summary>Jobs run on the property viewer (J3 to J10), opened from the start page.</summary>
	[Collection("server")]
	public class ViewerJobs
	{
		readonly Server server;

		public ViewerJobs(Server server) { this.server = server; }

		Browser Viewer(int key) { return new Browser(server).Open("J3", key); }

		[Fact]
		public void J3_EditedFieldsAreSavedAndShownAgain()
		{
			Browser b = Viewer(6);
			Assert.Equal("P-400", b.Value("ebPropertyID"));
			b.Press("Save", "UpdatePropertyRule", "ebName=Riverside Flats", "cbVacant=on");
			Assert.Contains("The record was saved.", b.Messages);

			Browser again = Viewer(6);
			Assert.Equal("Riverside Flats", again.Value("ebName"));
			Assert.True(again.Checked("cbVacant"));
		}

		[Fact]
		public void J5_ParcelIsLinkedOnceAndUnlinked()
		{
			Browser b = Viewer(3).Press("Parcels");
			b.Press("Add", "ParcelPopupRule").Press("Search", "", "ebParcelID=PCL-001").Press("OK", "", "grdParcels$sel=0");
			Assert.Contains(b.Rows("grdProperty2Parcels"), r => r[0] == "PCL-001");

			b.Press("Add", "ParcelPopupRule").Press("Search", "", "ebParcelID=PCL-001").Press("OK", "", "grdParcels$sel=0");
			Assert.Contains("This parcel is already linked to the property.", b.Messages);

			int row = b.Rows("grdProperty2Parcels").FindIndex(r => r[0] == "PCL-001");
			b.Press("Delete marked", "", "grdProperty2Parcels$d" + row + "=on");
			Assert.DoesNotContain(b.Rows("grdProperty2Parcels"), r => r[0] == "PCL-001");
			Assert.DoesNotContain(Viewer(3).Press("Parcels").Rows("grdProperty2Parcels"), r => r[0] == "PCL-001");
		}
	}
}
