/*
 * Drives the create and category screens through Browser on the server shared by the "server"
 * collection, so rows written here stay for later tests, and each test that adds a property gives
 * it its own ID. A test opens a job with a key and a kind, sends field values with each button
 * press, and checks the result by opening a second screen in a fresh Browser. That Browser has its
 * own session, so it reads what was stored. One test calls the save rule in-process instead.
 */
using System.Linq;
using Xunit;

namespace Welririx.Property.Tests
{
	/// <summary>Creating properties (J11) and categories (J16 to J18), opened from the start page.</summary>
	[Collection("server")]
	public class CreateJobs
	{
		readonly Server server;

		public CreateJobs(Server server) { this.server = server; }

		[Fact]
		public void J11_NewPropertyIsSavedAsVersionOneWithItsParcel()
		{
			// Key 5 is the parent key. Once Save closes the screen, the start page comes back, and
			// its message reports that key with Add.
			Browser b = new Browser(server).Open("J11", 5);
			b.Press("Information", "", "ebPropertyID=P-T11").Press("Parcels", "", "ebName=Test Eleven");
			// Several buttons read Add, so the second argument picks the one whose action contains
			// ParcelPopupRule; the typed fields travel with the same post.
			b.Press("Add", "ParcelPopupRule").Press("Search", "", "ebParcelID=PCL-002").Press("OK", "", "grdParcels$sel=0");
			Assert.Equal("PCL-002", b.Rows("grdProperty2Parcels").Single()[0]);
			b.Press("Save", "SavePropertyRule");
			Assert.Contains("Create Property Information closed with: 5, Add", b.Messages);

			Browser viewer = new Browser(server).Open("J3", Browser.KeyOf(server, "P-T11"));
			Assert.Equal("1", viewer.Value("ebVersion"));
			Assert.Equal("Test Eleven", viewer.Value("ebName"));
			Assert.Equal("PCL-002", viewer.Press("Parcels").Rows("grdProperty2Parcels").Single()[0]);
		}

		[Fact]
		public void J11_SaveOnTheScreenOpenedWithoutAnActionSavesNothing()
		{
			// Opened with no arguments, so the screen has neither the CreateProperty action nor a
			// parent key; the save rule must still report success.
			var create = (PropertyCreateApplet)Welririx.UI.Web.AppletHost.Open("Welririx.Property.PropertyCreateApplet", "InitView", new object[0]);
			Assert.True(create.SavePropertyRule().IsSuccess);
		}

		[Fact]
		public void J11_AddressDeletedBeforeSavingIsNotSaved()
		{
			Browser b = new Browser(server).Open("J11", 2).Press("Addresses", "", "ebPropertyID=P-T11A");
			b.Press("Add", "AddressPopupRule").Press("Search", "", "ebStreet=Mill").Press("OK", "", "grdAddresses$sel=0");
			b.Press("Add", "AddressPopupRule").Press("Search", "", "ebStreet=Harbor").Press("OK", "", "grdAddresses$sel=0");
			// The row is found by its street text in the second column, then deleted by the key in
			// its hidden field.
			b.Delete("gridAddressLinks", b.Rows("gridAddressLinks").FindIndex(r => r[1] == "Harbor Rd"));
			Assert.Equal("Mill Ln", b.Rows("gridAddressLinks").Single()[1]);
			b.Press("Save", "SavePropertyRule");

			Browser viewer = new Browser(server).Open("J3", Browser.KeyOf(server, "P-T11A"));
			Assert.Equal("Mill Ln", viewer.Press("Addresses").Rows("gridAddressLinks").Single()[1]);
		}

		[Fact]
		public void J11_HierarchyRowsAreDeletedAndChangedBeforeSaving()
		{
			Browser b = new Browser(server).Open("J11", 2).Press("Hierarchy", "", "ebPropertyID=P-T11H");
			foreach (string child in new[] { "P-300", "P-400" })
				b.Press("Add", "UpdateChildrenGrid", "grdChildren$new$_gcChildPropertyId=" + child,
					"grdChildren$new$_gcChildEffective=2024-01-01", "grdChildren$new$_gcChildExpired=2030-01-01");
			b.Delete("grdChildren", b.Rows("grdChildren").FindIndex(r => r[0] == "P-400"));
			// After the delete only P-300 is left, as row 0, so this post changes its expiry to
			// 2031-01-01 before the property is saved.
			b.Press("Save", "UpdateChildrenGrid", "grdChildren$c0$_gcChildExpired=2031-01-01");
			Assert.Empty(b.Messages);
			b.Press("Save", "SavePropertyRule");

			Browser viewer = new Browser(server).Open("J3", Browser.KeyOf(server, "P-T11H"));
			Assert.Equal(new[] { "P-300", "2024-01-01", "2031-01-01" }, viewer.Press("Hierarchy").Rows("grdChildren").Single());
		}

		[Fact]
		public void J11_TakenPropertyIdAndMissingRightAreRefused()
		{
			Browser b = new Browser(server).Open("J11", 2).Press("Save", "SavePropertyRule", "ebPropertyID=P-100");
			Assert.Contains("A property with the ID P-100 already exists.", b.Messages);
			// A refused save keeps the create screen open instead of returning to the start page.
			Assert.Equal("Create Property Information", b.Title);

			// The limited user lacks the create right, so the message shows as soon as the job
			// opens.
			Assert.Contains("You do not have permission to Create a new Property.", new Browser(server, limited: true).Open("J11", 2).Messages);
		}

		[Fact]
		public void J16_CategoryIsCreatedUnderAGroupAndAPropertyAndRenamed()
		{
			Browser b = new Browser(server).Open("J16", 3, "CreateGroup,Group2Group").Press("Save", "", "ebGroupID=T16 Child");
			Assert.Contains("Create Category closed with: 3, Add", b.Messages);
			Browser children = new Browser(server).Open("J18", 3, "Group");
			Assert.Equal("T16 Child", children.Rows("gridProperty").Single()[0]);

			b = new Browser(server).Open("J16", 6, "CreateGroup,Property2Group").Press("Save", "", "ebGroupID=T16 Category");
			Assert.Contains("Create Category closed with: 6, Add", b.Messages);
			Assert.Contains(new Browser(server).Open("J18", 6).Rows("gridProperty"), r => r[0] == "T16 Category");

			// The children Browser still holds the listing made before the rename, so row 0's
			// hidden key is the new child group's key.
			string key = children.Value("gridProperty$k0");
			b = new Browser(server).Open("J16", key, "RenameGroup");
			Assert.Equal("T16 Child", b.Value("ebGroupID"));
			Assert.Contains("Rename Category closed with: " + key + ", Replace", b.Press("Save", "", "ebGroupID=T16 Renamed").Messages);
			Assert.Equal("T16 Renamed", new Browser(server).Open("J20", key).Value("ebGroupID"));
			Assert.Contains("There is no PropertyGroup 999 to update.", new Browser(server).Open("J16", 999, "RenameGroup").Press("Save", "", "ebGroupID=T16 Ghost").Messages);
		}

		[Fact]
		public void J16_EmptyActionOrNodeAndMissingRightsGiveTheirMessages()
		{
			// An empty kind is still sent, and the start page keeps the empty string instead of
			// using the job's first kind. A null key sends no key at all, which the start page
			// turns into an empty string.
			Assert.Contains("No action", new Browser(server).Open("J16", 2, "").Messages);
			Assert.Contains("No Parent Node", new Browser(server).Open("J16", null, "RenameGroup").Messages);
			Assert.Contains("You do not have permission to Create a new Category.", new Browser(server, limited: true).Open("J16", 2, "CreateGroup,Group2Group").Messages);
			Assert.Contains("You do not have permission to Rename Category.", new Browser(server, limited: true).Open("J16", 2, "RenameGroup").Messages);
		}

		[Fact]
		public void J17_TypedGroupIdIsLinkedAndListed()
		{
			Browser b = new Browser(server).Open("J17", 7).Press("Add", "OnRowAddRule", "gridProperty$new$GroupID=Waterfront");
			Assert.Contains(b.Rows("gridProperty"), r => r[0] == "Waterfront");
			Assert.Contains(new Browser(server).Open("J18", 7).Rows("gridProperty"), r => r[0] == "Waterfront");
		}

		[Fact]
		public void J18_ListsAPropertysGroupsAndAGroupsChildGroupsReadOnly()
		{
			Browser b = new Browser(server).Open("J18", 2);
			Assert.Contains(b.Rows("gridProperty"), r => r[0] == "Downtown");
			Assert.DoesNotContain("name=\"gridProperty$new", b.Html);
			Assert.Contains(new Browser(server).Open("J18", 2, "Group").Rows("gridProperty"), r => r[0] == "Downtown North");
		}
	}
}
