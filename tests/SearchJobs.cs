/*
 * Exercises the search and pick screens through Browser against the shared server, reading results
 * straight from the returned HTML. Searches are checked by the keys in their Open buttons'
 * actions, and picks by the message the start page shows once the popup closes. One test runs the
 * search in-process to set a state that a page cannot.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.Property.Tests
{
	/// <summary>The search and pick jobs (J1, J2, J12 to J15), opened from the start page.</summary>
	[Collection("server")]
	public class SearchJobs
	{
		readonly Server server;

		public SearchJobs(Server server) { this.server = server; }

		/// <summary>The keys of the properties the browser search lists.</summary>
		static string[] Found(Browser b)
		{
			// Each listed property has an Open button whose action is "__open||" followed by its
			// key; for value="__open||3" this yields "3".
			return Regex.Matches(b.Html, "value=\"__open\\|\\|(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
		}

		[Fact]
		public void J1_SearchListsMatchesAndOpensTheChosenOne()
		{
			Browser b = new Browser(server).Open("J1").Press("Search", "", "ebPropertyID=P-2%");
			// P-2% must find only key 3, whose ID is P-200, as the opened detail shows.
			Assert.Equal(new[] { "3" }, Found(b));

			b.Press("Open", "__open||3");
			Assert.Equal("PropertyBrowserDetailApplet", b.Title);
			Assert.Equal("P-200", b.Value("ebPropertyID"));

			b = new Browser(server).Open("J1").Press("Search", "", "ebPropertyID=NONE");
			Assert.Empty(Found(b));
			Assert.Contains("No property matches.", b.Text);
		}

		[Fact]
		public void J1_ParcelAndAddressFieldsAndTheExpiredBoxNarrowTheSearch()
		{
			Browser b = new Browser(server).Open("J1");
			// The same Browser posts back every field of its last page, so each search clears the
			// field set before (for example "ebParcelName=") while setting the next one.
			Assert.Equal(new[] { "2" }, Found(b.Press("Search", "", "ebParcelName=lot 2")));
			Assert.Equal(new[] { "3" }, Found(b.Press("Search", "", "ebParcelName=", "ebSubdivision=SUB-B")));
			Assert.Equal(new[] { "6" }, Found(b.Press("Search", "", "ebSubdivision=", "ebStreet=River Dr")));
			Assert.Equal(new[] { "2", "6" }, Found(b.Press("Search", "", "ebStreet=", "ebCity=Springfield")));

			Assert.Single(Found(b.Press("Search", "", "ebCity=", "ebPropertyID=P-300")));
			// ebPropertyID still holds P-300 here, so ticking the expired box turns one match into
			// two.
			Assert.Equal(2, Found(b.Press("Search", "", "cbExpired=on")).Length);
		}

		[Fact]
		public void J1_AVersionThatExpiresLaterIsNotExpired()
		{
			// A current version that expires a year from now; with the expired box unticked, the
			// search must still list it.
			new PropertyInformation { PropertyID = "P-T1", Version = 1, IsCurrent = true, ExpireDate = System.DateTime.Now.AddYears(1) }.Add();
			var search = (PropertyBrowserSearchApplet)Welririx.UI.Web.AppletHost.Open("Welririx.Property.PropertyBrowserSearchApplet", "InitView", new object[0]);
			((IPropertyInformation)search.CompList.GetByID("PO")).PropertyID = "P-T1";
			// The search reads the box from the context's control values, so false stands for an
			// unticked box.
			search.VContext.ControlValues["cbExpired"] = false;
			Welririx.Core.Data.Paging.DataSetPager data;
			search.DoSearch(out data);
			Assert.Single(data.Rows);
		}

		[Fact]
		public void J2_SummaryZoomsToAContactAndReloadsAfterTheViewer()
		{
			Browser b = new Browser(server).Open("J2", 2);
			Assert.Equal("P-100", b.Value("ebPropertyID"));
			Assert.Contains(b.Rows("grdContacts"), r => r[0] == "Smith");

			b.Press("Open", "OnContactZoom");
			Assert.Equal("Smith", b.Value("ebContactLastName"));
			b.Press("Close", "__back");
			Assert.Equal("PropertyBrowserDetailApplet", b.Title);

			// The viewer opened from the summary saves a new name, which stays stored on the
			// shared server. After the viewer's Close, the summary must show that name, so it
			// reloads.
			b.Press("Open property").Press("Save", "UpdatePropertyRule", "ebName=Main Street Offices East").Press("Close", "Close|");
			Assert.Equal("Main Street Offices East", b.Value("ebName"));
		}

		/// <summary>
		/// A Title of "" means no h3 was found, as on the start page, which comes back when the
		/// opened screen closes at once. Keys 0 and 1 instead open a screen with empty fields.
		/// </summary>
		[Fact]
		public void J2_J19_J20_KeysOf0And1LoadNothingAndUnknownKeysOpenNoView()
		{
			Assert.Equal("", new Browser(server).Open("J2", 999).Title);
			Assert.Equal("", new Browser(server).Open("J19", 999).Title);
			Assert.Equal("", new Browser(server).Open("J23", 999, "Occupancy").Title);
			Assert.Equal("", new Browser(server).Open("J17", 999).Title);
			Assert.Equal("", new Browser(server).Open("J2", 1).Value("ebPropertyID"));
			Browser details = new Browser(server).Open("J19", 0);
			Assert.Equal("", details.Value("ebPropertyID"));
			Assert.Empty(details.Rows("grdOccupancy"));
			Assert.Equal("", new Browser(server).Open("J20", 1).Value("ebGroupID"));
		}

		[Fact]
		public void J12_PickClosesWithTheChosenRowAndQuitWithFalse()
		{
			Browser b = new Browser(server).Open("J12").Press("Search", "", "ebParcelID=PCL-002");
			Assert.Equal("P-100", b.Rows("grdSearch").Single()[0]);
			// grdSearch$sel=0 selects the first row before OK closes the popup with it.
			b.Press("OK", "", "grdSearch$sel=0");
			Assert.Contains("PropertySearchPopupApplet closed with: row 2", b.Messages);

			Assert.Contains("PropertySearchPopupApplet closed with: False", new Browser(server).Open("J12").Press("Quit").Messages);
		}

		[Fact]
		public void J13_NewParcelIsSavedAndCanBeFoundAndPicked()
		{
			Browser b = new Browser(server).Open("J13").Press("New parcel");
			b.Press("Save", "", "ebParcelID=PCL-013", "ebParcelName=Lot 13");
			Assert.Equal("Parcel Search", b.Title);

			b.Press("Search", "", "ebParcelID=PCL-013");
			// The saved parcel's third column is empty, since only its ID and name were typed.
			Assert.Equal(new[] { "PCL-013", "Lot 13", "" }, b.Rows("grdParcels").Single());
			b.Press("OK", "", "grdParcels$sel=0");
			Assert.Contains(b.Messages, m => m.StartsWith("Parcel Search closed with: row "));
		}

		[Fact]
		public void J14_ContactAddedFromThePopupIsPicked()
		{
			Browser b = new Browser(server).Open("J14").Press("New contact");
			b.Press("Save", "OnSave", "ebContactLastName=Tester", "ebContactFirstName=Fourteen").Press("Continue");
			Assert.Equal("Contact Search", b.Title);

			b.Press("Search", "", "lastName=Tester");
			Assert.Equal("Fourteen", b.Rows("ContactList").Single()[1]);
			b.Press("OK", "", "ContactList$sel=0");
			Assert.Contains(b.Messages, m => m.StartsWith("Contact Search closed with: row "));
		}

		[Fact]
		public void J14_RefreshListsANewContactThatMatchesTheLastSearch()
		{
			Browser b = new Browser(server).Open("J14").Press("Search", "", "city=Springfield");
			b.Press("New contact").Press("Save", "OnSave", "ebContactLastName=Ng", "ebContactCity=Springfield").Press("Continue");
			// Refresh must repeat the last search, for city Springfield, so the contact saved
			// meanwhile with that city appears.
			Assert.Contains(b.Press("Refresh").Rows("ContactList"), r => r[0] == "Ng");
		}

		[Fact]
		public void J15_EmptyNameIsRefusedAndATypedContactIsStored()
		{
			Browser b = new Browser(server).Open("J15").Press("Save", "OnSave");
			Assert.Contains("A contact needs a last name.", b.Messages);

			b.Press("Save", "OnSave", "ebContactLastName=Okafor", "ebContactFirstName=Ngozi");
			Assert.Contains("The contact Okafor, Ngozi was stored.", b.Messages);
			Assert.Contains("Add Contact closed with: True", b.Press("Continue").Messages);
			Assert.Single(new Browser(server).Open("J14").Press("Search", "", "lastName=Okafor").Rows("ContactList"));
		}
	}
}
