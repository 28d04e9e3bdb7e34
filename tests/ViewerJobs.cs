/*
 * Drives the property viewer through a Browser against a Server fixture shared by the "server"
 * collection, then checks messages, field values, grid rows and raw HTML. Pressing a button sends
 * a rule name and form fields, and the call returns the same Browser so presses can be chained.
 * Most tests open records by numeric key through Viewer. Tests that need a record of their own
 * save one from J11 under a new property ID and then find its key with Browser.KeyOf. Changes are
 * usually read back through a second Viewer, so an assertion shows what the server returns on a
 * new open, not only what the acting page displays.
 */
using System.Linq;
using Xunit;

namespace Welririx.Property.Tests
{
	/// <summary>Jobs run on the property viewer (J3 to J7, J9, J10), opened from the start page, and the rules they rest on.</summary>
	[Collection("server")]
	public class ViewerJobs
	{
		readonly Server server;

		public ViewerJobs(Server server) { this.server = server; }

		/// <summary>
		/// Every call builds a new Browser and opens page J3, so the result carries none of the
		/// state of an earlier page in the same test.
		/// </summary>
		Browser Viewer(object key) { return new Browser(server).Open("J3", key); }

		[Fact]
		public void J3_EditedFieldsAreSavedAndShownAgain()
		{
			Browser b = Viewer(6);
			Assert.Equal("P-400", b.Value("ebPropertyID"));
			b.Press("Save", "UpdatePropertyRule", "ebName=Riverside Flats", "cbVacant=on");
			Assert.Contains("The record was saved.", b.Messages);

			// A second open of key 6 shows whether the Save was stored, not just echoed on the
			// saving page.
			Browser again = Viewer(6);
			Assert.Equal("Riverside Flats", again.Value("ebName"));
			Assert.True(again.Checked("cbVacant"));
		}

		[Fact]
		public void J3_WithoutViewRightOnlyThePermissionMessageShows()
		{
			// With limited set, the page shows only the permission message, so Value returns null
			// because the ID field is not rendered.
			Browser b = new Browser(server, limited: true).Open("J3", 2);
			Assert.Contains("You do not have permission to View Properties!", b.Messages);
			Assert.Null(b.Value("ebPropertyID"));
		}

		[Fact]
		public void J3_EffectiveVersionThatIsNotCurrentBecomesCurrentOnlyOnYes()
		{
			Browser b = Viewer(4).Press("Save", "UpdatePropertyRule");
			Assert.Contains("This version is in effect but is not the current version. Make it the current version?", b.Messages);
			// Answering No must leave the flag off. The check uses a new open of key 4, not page
			// b.
			b.Press("No");
			Assert.False(Viewer(4).Checked("CheckBox1"));

			b.Press("Save", "UpdatePropertyRule").Press("Yes");
			Assert.True(b.Checked("CheckBox1"));
			Assert.True(Viewer(4).Checked("CheckBox1"));
			// After Yes, key 4 reads as current and key 5 must not.
			Assert.False(Viewer(5).Checked("CheckBox1"));
		}

		[Fact]
		public void J4_YesCreatesANewCurrentVersionAndNoLeavesItAlone()
		{
			Browser b = Viewer(7).Press("Create New Version");
			Assert.Contains("Create a new version of this property? The version shown stops being current and expires now.", b.Messages);
			b.Press("No");
			// After No, key 7 still opens version 1.
			Assert.Equal("1", Viewer(7).Value("ebVersion"));

			b.Press("Create New Version").Press("Yes");
			Assert.Contains("A new version of the property was created and is now the current version.", b.Messages);
			// Page b now shows the new version, which has no expire date and is current. Key 7
			// still opens the old version, which has been given an expire date and lost the flag.
			Assert.Equal("2", b.Value("ebVersion"));
			Assert.Equal("", b.Value("ebExpireDate"));
			Assert.True(b.Checked("CheckBox1"));

			Browser old = Viewer(7);
			Assert.Equal("1", old.Value("ebVersion"));
			Assert.NotEqual("", old.Value("ebExpireDate"));
			Assert.False(old.Checked("CheckBox1"));
		}

		[Fact]
		public void J4_NewVersionGetsItsOwnCopyOfTheLinks()
		{
			// Links one parcel, one address and one contact to a new property P-T4, saves it, and
			// then adds it to the Waterfront group on J17. This gives the new version links of
			// every kind to copy.
			Browser b = new Browser(server).Open("J11", 5).Press("Parcels", "", "ebPropertyID=P-T4");
			b.Press("Add", "ParcelPopupRule").Press("Search", "", "ebParcelID=PCL-001").Press("OK", "", "grdParcels$sel=0");
			b.Press("Addresses").Press("Add", "AddressPopupRule").Press("Search", "", "ebStreet=Mill").Press("OK", "", "grdAddresses$sel=0");
			b.Press("Contacts").Press("Add", "ContactPopupRule").Press("Search", "", "lastName=Lee").Press("OK", "", "ContactList$sel=0");
			b.Press("Save", "SavePropertyRule");
			// KeyOf returns the key of the ID's current version. After Create New Version it
			// returns a different key, which the NotEqual check relies on.
			string first = Browser.KeyOf(server, "P-T4");
			new Browser(server).Open("J17", first).Press("Add", "OnRowAddRule", "gridProperty$new$GroupID=Waterfront");

			Viewer(first).Press("Create New Version").Press("Yes");
			string current = Browser.KeyOf(server, "P-T4");
			Assert.NotEqual(first, current);
			// Both the old and the new key must show the same parcel, address, contact and group
			// rows.
			foreach (string key in new[] { first, current })
			{
				Browser v = Viewer(key);
				Assert.Equal("PCL-001", v.Press("Parcels").Rows("grdProperty2Parcels").Single()[0]);
				Assert.Equal("Mill Ln", v.Press("Addresses").Rows("gridAddressLinks").Single()[1]);
				Assert.Equal("Lee", v.Press("Contacts").Rows("grdContacts").Single()[0]);
				Assert.Equal("Waterfront", new Browser(server).Open("J18", key).Rows("gridProperty").Single()[0]);
			}
			// A parcel search on J1 must offer the current key as the one to open.
			Assert.Contains("__open||" + current, new Browser(server).Open("J1").Press("Search", "", "ebParcelID=PCL-001").Html);
		}

		[Fact]
		public void J5_ParcelIsLinkedOnceAndUnlinked()
		{
			Browser b = Viewer(3).Press("Parcels");
			// grdParcels$sel=0 picks the first row of the search results as the parcel to link.
			b.Press("Add", "ParcelPopupRule").Press("Search", "", "ebParcelID=PCL-001").Press("OK", "", "grdParcels$sel=0");
			Assert.Contains(b.Rows("grdProperty2Parcels"), r => r[0] == "PCL-001");

			b.Press("Add", "ParcelPopupRule").Press("Search", "", "ebParcelID=PCL-001").Press("OK", "", "grdParcels$sel=0");
			Assert.Contains("This parcel is already linked to the property.", b.Messages);

			// FindIndex gives the row position that Delete expects. The assertion before it has
			// already shown that the row exists, so the index is not -1.
			b.Delete("grdProperty2Parcels", b.Rows("grdProperty2Parcels").FindIndex(r => r[0] == "PCL-001"));
			Assert.DoesNotContain(b.Rows("grdProperty2Parcels"), r => r[0] == "PCL-001");
			// A new open of key 3 must show only PCL-003, so the add and the delete both reached
			// the server.
			Assert.Equal("PCL-003", Viewer(3).Press("Parcels").Rows("grdProperty2Parcels").Single()[0]);
		}

		[Fact]
		public void J6_ContactIsLinkedOnceAndUnlinked()
		{
			Browser b = Viewer(6).Press("Contacts");
			// The partial last name "Jon" is expected to find Jones as the first result.
			b.Press("Add", "ContactPopupRule").Press("Search", "", "lastName=Jon").Press("OK", "", "ContactList$sel=0");
			Assert.Contains(b.Rows("grdContacts"), r => r[0] == "Jones");

			b.Press("Add", "ContactPopupRule").Press("Search", "", "lastName=Jon").Press("OK", "", "ContactList$sel=0");
			Assert.Contains("This contact is already linked to the property.", b.Messages);

			b.Delete("grdContacts", b.Rows("grdContacts").FindIndex(r => r[0] == "Jones"));
			Assert.DoesNotContain(Viewer(6).Press("Contacts").Rows("grdContacts"), r => r[0] == "Jones");
		}

		[Fact]
		public void J7_AddressesAreLinkedFromThePopupAndTheMapAndUnlinked()
		{
			Browser b = Viewer(6).Press("Addresses");
			b.Press("Add", "AddressPopupRule").Press("Search", "", "ebStreet=Mill").Press("OK", "", "grdAddresses$sel=0");
			Assert.Contains(b.Rows("gridAddressLinks"), r => r[1] == "Mill Ln");

			b.Press("Add", "AddressPopupRule").Press("Search", "", "ebStreet=Mill").Press("OK", "", "grdAddresses$sel=0");
			Assert.Contains("This address is already linked to the property.", b.Messages);

			b.Delete("gridAddressLinks", b.Rows("gridAddressLinks").FindIndex(r => r[1] == "Mill Ln"));
			Assert.DoesNotContain(b.Rows("gridAddressLinks"), r => r[1] == "Mill Ln");

			// MapDrawer1=3 stands for the address picked on the map. The link and the unlink are
			// each checked through a new open of key 6.
			b.Press("Link picked", "", "MapDrawer1=3");
			Assert.Contains(Viewer(6).Press("Addresses").Rows("gridAddressLinks"), r => r[1] == "Harbor Rd");
			b.Press("Unlink picked", "", "MapDrawer1=3");
			Assert.DoesNotContain(Viewer(6).Press("Addresses").Rows("gridAddressLinks"), r => r[1] == "Harbor Rd");
		}

		[Fact]
		public void J8_APostOfTheAssetRuleRunsNoRuleWhileTheAssetsTabIsNotShown()
		{
			// The assets tab is not part of the page, which the missing grdAssets markup confirms.
			Browser b = Viewer(3);
			Assert.DoesNotContain("grdAssets", b.Html);
			foreach (string source in new[] { "grdAssets", "button1" })
			{
				// Posts the event string directly, as if it came from the assets grid or button1.
				// An unchanged title and no asset lookup grid show that no rule ran.
				b.Post("AddAssetPropLinkRule|" + source + "|");
				Assert.Equal(Viewer(3).Title, b.Title);
				Assert.DoesNotContain("grdAssetLookup", b.Html);
			}
		}

		[Fact]
		public void J9_ParentLinkIsAddedChangedAndDeleted()
		{
			Browser b = Viewer(2).Press("Hierarchy");
			// Fields named $new$ fill the grid's add row. Fields named $c0$ edit existing row 0.
			b.Press("Add", "UpdateParentsGrid", "grdParents$new$_gcParentPropertyId=P-200", "grdParents$new$_gcParentEffective=2024-01-01", "grdParents$new$_gcParentExpired=2025-01-01");
			Assert.Equal(new[] { "P-200", "2024-01-01", "2025-01-01" }, b.Rows("grdParents").Single());

			b.Press("Save", "UpdateParentsGrid", "grdParents$c0$_gcParentExpired=2026-06-30");
			Assert.Equal("2026-06-30", Viewer(2).Press("Hierarchy").Rows("grdParents").Single()[2]);

			// Deleting row 0 must leave the stored parents list empty.
			b.Delete("grdParents", 0);
			Assert.Empty(Viewer(2).Press("Hierarchy").Rows("grdParents"));
		}

		[Fact]
		public void J9_UnknownPropertyIdIsRefusedOnAddAndOnChange()
		{
			Browser b = Viewer(6).Press("Hierarchy");
			b.Press("Add", "UpdateChildrenGrid", "grdChildren$new$_gcChildPropertyId=P-999", "grdChildren$new$_gcChildEffective=2024-01-01", "grdChildren$new$_gcChildExpired=2025-01-01");
			Assert.Contains("There is no property with the ID P-999.", b.Messages);
			// The refused add leaves the children grid empty on the same page.
			Assert.Empty(b.Rows("grdChildren"));

			b.Press("Save", "UpdateParentsGrid", "grdParents$c0$_gcParentPropertyId=P-998");
			Assert.Contains("There is no property with the ID P-998.", b.Messages);
			// The refused change keeps the stored parent P-100.
			Assert.Equal("P-100", Viewer(6).Press("Hierarchy").Rows("grdParents").Single()[0]);
		}

		[Fact]
		public void J9_TypedPropertyIdLinksItsCurrentVersion()
		{
			new Browser(server).Open("J11", 5).Press("Save", "SavePropertyRule", "ebPropertyID=P-T9");
			string first = Browser.KeyOf(server, "P-T9");
			Viewer(first).Press("Create New Version").Press("Yes");
			string current = Browser.KeyOf(server, "P-T9");

			// Adding child P-T9 under key 3 links P-T9's current version. That version must then
			// list P-200, the ID of key 3, as its parent, while the older version gets no parent.
			Viewer(3).Press("Hierarchy").Press("Add", "UpdateChildrenGrid", "grdChildren$new$_gcChildPropertyId=P-T9",
				"grdChildren$new$_gcChildEffective=2024-01-01", "grdChildren$new$_gcChildExpired=2030-01-01");
			Assert.Equal("P-200", Viewer(current).Press("Hierarchy").Rows("grdParents").Single()[0]);
			Assert.Empty(Viewer(first).Press("Hierarchy").Rows("grdParents"));
		}

		[Fact]
		public void J9_OneSaveKeepsEachChangedRow()
		{
			new Browser(server).Open("J11", 5).Press("Save", "SavePropertyRule", "ebPropertyID=P-T9S");
			Browser b = Viewer(Browser.KeyOf(server, "P-T9S")).Press("Hierarchy");
			foreach (string child in new[] { "P-300", "P-600" })
				b.Press("Add", "UpdateChildrenGrid", "grdChildren$new$_gcChildPropertyId=" + child,
					"grdChildren$new$_gcChildEffective=2024-01-01", "grdChildren$new$_gcChildExpired=2030-01-01");
			// One Save press edits rows c0 and c1 together. Both new expiry dates must be kept.
			b.Press("Save", "UpdateChildrenGrid", "grdChildren$c0$_gcChildExpired=2031-01-01", "grdChildren$c1$_gcChildExpired=2032-01-01");
			// The dates are sorted because the test does not rely on the order of the stored rows.
			var expires = Viewer(Browser.KeyOf(server, "P-T9S")).Press("Hierarchy").Rows("grdChildren").Select(r => r[2]).OrderBy(d => d);
			Assert.Equal(new[] { "2031-01-01", "2032-01-01" }, expires);
		}

		[Fact]
		public void J10_TreeShowsCategoriesGroupsAndItems()
		{
			// "+" expands the node given by its path. Expanding Root must list each category and
			// group with its own expand button.
			Browser b = Viewer(2).Press("Details").Press("+", "|Root");
			foreach (string node in new[] { "Occupancy / Use", "Pressure Vessels", "Conveyances", "Cranes / Derricks", "Equipment", "Facades", "Materials", "Downtown" })
				Assert.Contains(node + " <button", b.Html);

			b.Press("+", "Root,GroupKey=2");
			// Expanding group 2 shows group 4 nested under it. Expanding a category lists its
			// items.
			Assert.Contains("Root,GroupKey=2,GroupKey=4", b.Html);
			b.Press("+", "Root,Occupancy / Use");
			Assert.Contains("<li>Office floor 1</li>", b.Html);
		}
	}
}
