// Stand-in for the Welririx framework: the start page, doing the host's part of opening each of
// the module's screens with the arguments the framework would pass.
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web
{
	public class StartPage : IHttpHandler, IRequiresSessionState
	{
		class Job
		{
			public string Id, Title, Moniker, Method, KeyLabel;
			public string[] Kinds = new string[0];
			public Func<string, string, object[]> Args;
		}

		static readonly string[] Items = { "Occupancy", "Conveyance", "PressureVessel", "Facade", "Equipment", "CraneDerrick", "Material" };
		static readonly string[] GroupItems = { "Group2Occupancy", "Group2PressureVessel", "Group2Conveyance", "Group2Facade", "Group2Equipment", "Group2Cranes", "Group2Material" };

		static Job J(string id, string title, string moniker, string method, string keyLabel, Func<string, string, object[]> args, params string[] kinds)
		{
			return new Job { Id = id, Title = title, Moniker = "Welririx.Property." + moniker, Method = method, KeyLabel = keyLabel, Args = args, Kinds = kinds };
		}

		static int Int(string s) { return Converter.CastToInt(s); }

		static object[] ViewerArgs(string key, string kind) { return new object[] { "Open Property Information", key }; }

		static readonly Job[] Jobs =
		{
			J("J1", "Search properties", "PropertyBrowserSearchApplet", "InitView", null, (k, x) => new object[0]),
			J("J2", "Property summary", "PropertyBrowserDetailApplet", "InitViewEx", "Property key", (k, x) => new object[] { Int(k), null }),
			J("J3", "View and edit a property", "PropertyViewerApplet", "InitView", "Property key", ViewerArgs),
			J("J4", "New version of a property (viewer, Create New Version)", "PropertyViewerApplet", "InitView", "Property key", ViewerArgs),
			J("J5", "Link and unlink parcels (viewer, Parcels tab)", "PropertyViewerApplet", "InitView", "Property key", ViewerArgs),
			J("J6", "Link and unlink contacts (viewer, Contacts tab)", "PropertyViewerApplet", "InitView", "Property key", ViewerArgs),
			J("J7", "Link and unlink addresses (viewer, Addresses tab)", "PropertyViewerApplet", "InitView", "Property key", ViewerArgs),
			J("J8", "Asset links (viewer; needs the Asset Management licence)", "PropertyViewerApplet", "InitView", "Property key", ViewerArgs),
			J("J9", "Parent and child properties (viewer, Hierarchy tab)", "PropertyViewerApplet", "InitView", "Property key", ViewerArgs),
			J("J10", "Category tree (viewer, Details tab)", "PropertyViewerApplet", "InitView", "Property key", ViewerArgs),
			J("J11", "Create a property", "PropertyCreateApplet", "InitView", "Parent key", (k, x) => new object[] { "CreateProperty", k }),
			J("J12", "Pick a property", "PropertySearchPopupApplet", "InitView", null, (k, x) => new object[] { true }),
			J("J13", "Pick or add a parcel", "ParcelPopupSearchApplet", "InitView", null, (k, x) => new object[] { true }),
			J("J14", "Pick or add a contact", "ContactPopupSearchApplet", "InitView", null, (k, x) => new object[] { true }),
			J("J15", "Add a contact", "ContactInfoApplet", "InitView", null, (k, x) => new object[0]),
			J("J16", "Create or rename a category", "UpdateGroupApplet", "InitView", "Group or property key", (k, x) => new object[] { x, k },
				"CreateGroup,Group2Group", "CreateGroup,Property2Group", "RenameGroup"),
			J("J17", "Assign groups to a property", "Group2GroupApplet", "InitViewEx", "Property key", (k, x) => new object[] { Int(k), null }),
			J("J18", "List a property's or a group's groups", "Property2GroupApplet", "InitViewEx", "Property or group key", GroupsOf, "Property", "Group"),
			J("J19", "Property details", "PropertyDetailsApplet", "InitViewEx", "Property key", (k, x) => new object[] { Int(k), null }),
			J("J20", "Group details", "GroupBrowserDetailApplet", "InitViewEx", "Group key", (k, x) => new object[] { Int(k), null }),
			J("J21", "Occupancy details", "OccupancyBrowserDetailApplet", "InitViewEx", "Occupancy key", (k, x) => new object[] { Int(k), null }),
			J("J22", "Pressure vessel details", "VesselBrowserDetailApplet", "InitViewEx", "Vessel key", (k, x) => new object[] { Int(k), null }),
			J("J23", "A property's items", "PropertyDetailsDetailBrowserApplet", "InitViewEx", "Property key", (k, x) => new object[] { Int(k), null, x }, Items),
			J("J24", "A group's items", "Group2OccupancyApplet", "InitViewEx", "Group key", (k, x) => new object[] { Int(k), null, x }, GroupItems),
		};

		/// <summary>A property key, or for a group the group's child hierarchy collection, as the framework passes them.</summary>
		static object[] GroupsOf(string key, string kind)
		{
			if (kind != "Group") return new object[] { Int(key), null };
			var groups = (IComponent)ServerApplication.NewComponent("Welririx.Property.GroupHierarchyCollection", null, null);
			groups.SetProperty("ParentKey", Int(key));
			return new object[] { groups, null };
		}

		public bool IsReusable { get { return false; } }

		public void ProcessRequest(HttpContext context)
		{
			AppletSession session = AppletHost.Session;
			Job job = Jobs.FirstOrDefault(j => j.Id == context.Request["open"]);
			if (job != null)
			{
				VisualApplet a = AppletHost.Open(job.Moniker, job.Method, job.Args(context.Request["key"] ?? "", context.Request["kind"] ?? job.Kinds.FirstOrDefault()));
				if (!a.closed)
				{
					context.Response.Redirect(AppletHost.Absolute(AppletHost.UrlOf(a)), false);
					return;
				}
			}
			var html = new StringBuilder("<!DOCTYPE html><html><head><title>Property module</title></head><body><h2>Property module</h2>");
			foreach (string m in session.Messages) html.Append("<p class=\"msg\">" + HttpUtility.HtmlEncode(m) + "</p>");
			session.Messages.Clear();
			html.Append("<table>");
			foreach (Job j in Jobs)
			{
				html.Append("<tr><td>" + j.Id + "</td><td>" + HttpUtility.HtmlEncode(j.Title) + "</td><td><form method=\"get\" action=\"start.axd\"><input type=\"hidden\" name=\"open\" value=\"" + j.Id + "\"/>");
				if (j.KeyLabel != null) html.Append(HttpUtility.HtmlEncode(j.KeyLabel) + " <input type=\"text\" name=\"key\" size=\"6\"/> ");
				if (j.Kinds.Length > 0)
					html.Append("<select name=\"kind\">" + string.Concat(j.Kinds.Select(k => "<option>" + HttpUtility.HtmlEncode(k) + "</option>")) + "</select> ");
				html.Append("<button type=\"submit\">Open</button></form></td></tr>");
			}
			context.Response.ContentType = "text/html";
			context.Response.Write(html.Append("</table></body></html>"));
		}
	}
}
