/*
 * Checks the read-only detail screens against seeded records at keys 2 and 3, and the item grids
 * that a start-page kind selects for a property (J23) or a group (J24). Item rows are added by
 * filling the grid's $new$ fields and pressing Add, edited through $c<row>$ fields, and removed
 * with Browser.Delete. Stored results are read back in a fresh Browser, whose own session shows
 * what was saved.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Welririx.Property.Tests
{
	/// <summary>Detail screens (J19 to J22) and the item grids of a property or a group (J23, J24).</summary>
	[Collection("server")]
	public class DetailJobs
	{
		readonly Server server;

		public DetailJobs(Server server) { this.server = server; }

		[Fact]
		public void J19_PropertyDetailsShowItsGroupsOccupanciesAndVessels()
		{
			Browser b = new Browser(server).Open("J19", 2);
			Assert.Equal("P-100", b.Value("ebPropertyID"));
			Assert.Contains(b.Rows("gridPropertyDetails"), r => r[0] == "Downtown");
			Assert.Contains(b.Rows("grdOccupancy"), r => r[0] == "Office floor 1");
			Assert.Contains(b.Rows("grdVessel"), r => r[0] == "Boiler A");
		}

		[Fact]
		public void J20_GroupDetailsHideEmptyGrids()
		{
			Browser b = new Browser(server).Open("J20", 2);
			Assert.Equal("Downtown", b.Value("ebGroupID"));
			Assert.Contains(b.Rows("grdOccupancy"), r => r[0] == "Office floor 1");
			Assert.Contains(b.Rows("grdVessel"), r => r[0] == "Boiler A");

			// Group 3 has no occupancies or vessels, so those grids must be left out of the page,
			// not shown empty.
			b = new Browser(server).Open("J20", 3);
			Assert.Equal("Waterfront", b.Value("ebGroupID"));
			Assert.DoesNotContain("id=\"grdOccupancy\"", b.Html);
			Assert.DoesNotContain("id=\"grdVessel\"", b.Html);
		}

		[Fact]
		public void J21_OccupancyDetailsShowItsFields()
		{
			Browser b = new Browser(server).Open("J21", 2);
			Assert.Equal("Office floor 1", b.Value("ebOccupancyID"));
			Assert.Equal("120", b.Value("ebMaxOccupancy"));
			Assert.Equal("2020-01-01", b.Value("ebEffectiveDate"));
		}

		[Fact]
		public void J22_VesselDetailsShowItsFields()
		{
			Browser b = new Browser(server).Open("J22", 2);
			Assert.Equal("Boiler A", b.Value("ebVesselID"));
			Assert.Equal("VIII", b.Value("ebAsmeCode"));
			Assert.True(b.Checked("cbSteam"));
		}

		[Fact]
		public void J23_PropertyItemsAreAddedEditedAndDeletedOneActionAPress()
		{
			Browser b = new Browser(server).Open("J23", 6, "Occupancy");
			b.Press("Add", "OnRowAddRule", "gridProperty$new$PropertyOccupancyID=T23 Shop", "gridProperty$new$MaxOccupancy=40", "gridProperty$new$Status=ACTIVE");
			Assert.Equal("T23 Shop", b.Rows("gridProperty").Single()[0]);
			Assert.Equal("40", b.Value("gridProperty$c0$MaxOccupancy"));
			// 'soon' is not a date, so this row must be refused; the listing below holds no T23
			// Late.
			b.Press("Add", "OnRowAddRule", "gridProperty$new$PropertyOccupancyID=T23 Late", "gridProperty$new$EffectiveDate=soon");
			Assert.Contains("'soon' is not a date", b.Messages);

			// One press carries an edit of row 0 and a filled new row; the checks below need
			// Ground floor stored on T23 Shop and T23 Cafe present exactly once.
			b.Press("Save", "OnRowAddRule", "gridProperty$c0$Location=Ground floor", "gridProperty$new$PropertyOccupancyID=T23 Cafe");
			b.Press("Add", "OnRowAddRule", "gridProperty$new$PropertyOccupancyID=T23 Cafe");
			// Pressing Save or Add with nothing changed or typed must give no message.
			Assert.Empty(b.Press("Save", "OnRowAddRule").Messages);
			Assert.Empty(b.Press("Add", "OnRowAddRule").Messages);
			List<string[]> rows = new Browser(server).Open("J23", 6, "Occupancy").Rows("gridProperty");
			Assert.Equal(new[] { "T23 Cafe", "T23 Shop" }, rows.Select(r => r[0]).OrderBy(s => s));
			Assert.Contains(rows, r => r[0] == "T23 Shop" && r.Contains("Ground floor"));

			// Each delete reloads the page, so the remaining row is row 0 again.
			b.Delete("gridProperty", 0).Delete("gridProperty", 0);
			Assert.Empty(new Browser(server).Open("J23", 6, "Occupancy").Rows("gridProperty"));
		}

		[Fact]
		public void J23_EmptyOrRepeatedDescriptionIsRefused()
		{
			Browser b = new Browser(server).Open("J23", 6, "Material");
			// A row with a location but no MaterialID has no description and must not be stored.
			b.Press("Add", "OnRowAddRule", "gridProperty$new$Location=Roof");
			Assert.Contains("Description is required.", b.Messages);
			Assert.Empty(b.Rows("gridProperty"));

			b.Press("Add", "OnRowAddRule", "gridProperty$new$MaterialID=T23 Brick");
			b.Press("Add", "OnRowAddRule", "gridProperty$new$MaterialID=T23 Slate");
			b.Press("Add", "OnRowAddRule", "gridProperty$new$MaterialID=T23 Brick");
			Assert.Contains("Description must be unique T23 Brick", b.Messages);
			Assert.Equal(2, b.Rows("gridProperty").Count);

			int slate = b.Rows("gridProperty").FindIndex(r => r[0] == "T23 Slate");
			// Renaming T23 Slate to an existing description is refused too, and a fresh listing
			// must still hold T23 Slate.
			b.Press("Save", "OnRowAddRule", "gridProperty$c" + slate + "$MaterialID=T23 Brick");
			Assert.Contains("Description must be unique T23 Brick", b.Messages);
			Assert.Contains(new Browser(server).Open("J23", 6, "Material").Rows("gridProperty"), r => r[0] == "T23 Slate");
		}

		[Fact]
		public void J23_J24_WithoutTheViewRightOnlyThePermissionMessageShows()
		{
			// The limited user lacks the view-occupancies right, so the permission message appears
			// for the property grid and also for the group grid.
			Assert.Contains("You do not have permission to View Occupancies.", new Browser(server, limited: true).Open("J23", 2, "Occupancy").Messages);
			Assert.Contains("You do not have permission to View Occupancies.", new Browser(server, limited: true).Open("J24", 2, "Group2Occupancy").Messages);
		}

		[Fact]
		public void J23_WithoutTheCreateRightNoNewRowIsOffered()
		{
			// The limited user lacks the right to create materials, so the test posts the add
			// action by hand; a fresh listing must still hold the one seeded row.
			Browser b = new Browser(server, limited: true).Open("J23", 2, "Material");
			Assert.Equal("Asbestos tiles", b.Rows("gridProperty").Single()[0]);
			Assert.DoesNotContain("gridProperty$new", b.Html);
			b.Post("OnRowAddRule|gridProperty|+", "gridProperty$new$MaterialID=T23 Posted");
			Assert.Single(new Browser(server, limited: true).Open("J23", 2, "Material").Rows("gridProperty"));
		}

		[Fact]
		public void J24_GroupItemsAreAddedAndDeleted()
		{
			Browser b = new Browser(server).Open("J24", 3, "Group2Conveyance");
			// A ticked checkbox is posted as on, and the added row must show PowerDoors checked.
			b.Press("Add", "OnRowAddRule", "gridProperty$new$ConveyanceID=T24 Lift", "gridProperty$new$PowerDoors=on", "gridProperty$new$Stops=4");
			Assert.Equal("T24 Lift", b.Rows("gridProperty").Single()[0]);
			Assert.True(b.Checked("gridProperty$c0$PowerDoors"));
			b.Press("Add", "OnRowAddRule", "gridProperty$new$ConveyanceID=T24 Hoist", "gridProperty$new$EffectiveDate=soon");
			Assert.Contains("'soon' is not a date", b.Messages);
			Assert.Single(b.Rows("gridProperty"));

			b.Press("Add", "OnRowAddRule", "gridProperty$new$ConveyanceID=T24 Lift");
			Assert.Contains("Description must be unique T24 Lift", b.Messages);

			b.Delete("gridProperty", 0);
			Assert.Empty(new Browser(server).Open("J24", 3, "Group2Conveyance").Rows("gridProperty"));
		}
	}
}
