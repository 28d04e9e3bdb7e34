// Stand-in for the other Welririx modules the Property module links to: contacts (Resources),
// assets (Asset Management) and the identity browser, with only the members the module calls.
using System;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	public interface IContactBase
	{
		int ContactKey { get; set; }
	}

	public interface IContact : IContactBase, IComponent { }

	public class Contact : Component, IContact
	{
		protected override string KeyName { get { return "ContactKey"; } }
		public int ContactKey { get { return Get<int>("ContactKey"); } set { Set("ContactKey", value); } }
		public string LastName { get { return Get<string>("LastName"); } set { Set("LastName", value); } }
		public string FirstName { get { return Get<string>("FirstName"); } set { Set("FirstName", value); } }
		public string City { get { return Get<string>("City"); } set { Set("City", value); } }
		public string State { get { return Get<string>("State"); } set { Set("State", value); } }
		public string Zip { get { return Get<string>("Zip"); } set { Set("Zip", value); } }
		public string DayPhone { get { return Get<string>("DayPhone"); } set { Set("DayPhone", value); } }
		public string EveningPhone { get { return Get<string>("EveningPhone"); } set { Set("EveningPhone", value); } }
		public string Email { get { return Get<string>("Email"); } set { Set("Email", value); } }
		public override string PrettyName { get { return LastName + ", " + FirstName; } }
	}

	/// <summary>The contact's fields, bound to the applet's "Contact".</summary>
	public class ContactFields : Control
	{
		protected virtual bool Editable { get { return true; } }

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			foreach (string f in new[] { "LastName", "FirstName", "City", "State", "Zip", "DayPhone", "EveningPhone", "Email" })
				Controls.Add(new EditBox { ID = "ebContact" + f, LabelText = f, Bind = "Contact." + f, Enabled = Editable });
		}
	}

	public class ContactSheet : ContactFields
	{
		protected override bool Editable { get { return false; } }
	}

	/// <summary>The contact editor shown inside another applet's page; it edits that applet's "Contact".</summary>
	public class ContactControlApplet : VisualApplet
	{
		protected override string PageUrl { get { return "class:Welririx.Resources.ContactFields"; } }

		protected override Result SetDefaultValues()
		{
			IComponent shared = parentApplet == null ? null : parentApplet.CompList.GetByID("Contact");
			CompList.Add(shared ?? new Contact(), "Contact");
			return Result.Success;
		}

		/// <summary>Refuses a contact without a last name; stores a valid one.</summary>
		public Result OnValidate()
		{
			var contact = (Contact)CompList.GetByID("Contact");
			if (string.IsNullOrEmpty(contact.LastName) || contact.LastName.Trim().Length == 0)
				return Result.Fail("A contact needs a last name.");
			contact.BeginTransaction();
			Result r = contact.persisted ? contact.Update() : contact.Add();
			if (r.IsSuccess) contact.CommitTransaction();
			else contact.RollBackTransaction();
			return r.IsSuccess ? OpenMessageBox("The contact " + contact.PrettyName + " was stored.") : r;
		}
	}
}

namespace Welririx.Core
{
	/// <summary>Shows one identity (a contact) read-only.</summary>
	public class IdentityBrowserApplet : VisualApplet
	{
		public Result InitView(string kind, string key)
		{
			var contact = new Welririx.Resources.Contact { ContactKey = Converter.CastToInt(key) };
			CompList.Add(contact, "Contact");
			Result r = contact.LoadByKey();
			return r.IsNoDataFound ? OpenMessageBox("There is no " + kind + " " + key + ".") : SetViewPage("class:Welririx.Resources.ContactSheet");
		}
	}
}

namespace Welririx.AssetManagement
{
	public class AssetTypeDefinition : Component
	{
		protected override string KeyName { get { return "AssetType"; } }
		public int AssetType { get { return Get<int>("AssetType"); } set { Set("AssetType", value); } }
		public string AppletMoniker { get { return Get<string>("AppletMoniker"); } set { Set("AppletMoniker", value); } }
		public string Description { get { return Get<string>("Description"); } set { Set("Description", value); } }
	}

	public interface IAssetBase
	{
		int AssetKey { get; set; }
	}

	public interface IAsset : IAssetBase, IReadOnlyComponent, IComponent
	{
		AssetTypeDefinition AssetType { get; }
	}

	public class Asset : Component, IAsset
	{
		protected override string KeyName { get { return "AssetKey"; } }
		protected override string IdName { get { return "AssetID"; } }
		public int AssetKey { get { return Get<int>("AssetKey"); } set { Set("AssetKey", value); } }
		public string AssetID { get { return Get<string>("AssetID"); } set { Set("AssetID", value); } }
		public string Description { get { return Get<string>("Description"); } set { Set("Description", value); } }
		public AssetTypeDefinition AssetType { get { return Ref<AssetTypeDefinition>("AssetType", typeof(AssetTypeDefinition).FullName); } }
	}

	public interface IAssetPropertyBase
	{
		IAsset AssetKey { get; }
		IComponent PropertyKey { get; set; }
		int AssetPropertyKey { get; set; }
		string Comments { get; set; }
	}

	public interface IAssetProperty : IAssetPropertyBase, IComponent
	{
		double FeetFromEntity { get; set; }
		double FeetToEntity { get; set; }
		double MetersFromEntity { get; set; }
		double MetersToEntity { get; set; }
	}

	/// <summary>Links an asset to a property, with the distances along a roadway.</summary>
	public class AssetProperty : Component, IAssetProperty
	{
		protected override string KeyName { get { return "AssetPropertyKey"; } }
		public int AssetPropertyKey { get { return Get<int>("AssetPropertyKey"); } set { Set("AssetPropertyKey", value); } }
		public IAsset AssetKey { get { return Ref<IAsset>("AssetKey"); } set { SetRef("AssetKey", value); } }
		public IComponent PropertyKey { get { return Ref<IComponent>("PropertyKey", "Welririx.Property.PropertyInformation"); } set { SetRef("PropertyKey", value); } }
		public string Comments { get { return Get<string>("Comments"); } set { Set("Comments", value); } }
		public double FeetFromEntity { get { return Get<double>("FeetFromEntity"); } set { Set("FeetFromEntity", value); } }
		public double FeetToEntity { get { return Get<double>("FeetToEntity"); } set { Set("FeetToEntity", value); } }
		public double MetersFromEntity { get { return Get<double>("MetersFromEntity"); } set { Set("MetersFromEntity", value); } }
		public double MetersToEntity { get { return Get<double>("MetersToEntity"); } set { Set("MetersToEntity", value); } }
	}

	public class AssetPropertyCollection : ComponentCollection
	{
		protected override string ItemMoniker { get { return typeof(AssetProperty).FullName; } }
	}

	/// <summary>The asset list to pick from: its grid carries AssetKey and the typed fromFt / toFt distances.</summary>
	public class AssetLookupView : Control
	{
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			var grid = new Grid { ID = "grdAssetLookup", Bind = "Assets", Title = "Assets", CanEdit = true, KeyColumn = "AssetKey" };
			grid.Columns.Add(new GridColumn("AssetKey", "Key", "AssetKey") { HideAlways = true });
			grid.Columns.Add(new GridColumn("AssetID", "Asset", "AssetID"));
			grid.Columns.Add(new GridColumn("Description", "Description", "Description"));
			grid.Columns.Add(new GridColumn("fromFt", "From (ft)", "fromFt"));
			grid.Columns.Add(new GridColumn("toFt", "To (ft)", "toFt"));
			Controls.Add(grid);
			Controls.Add(new Button { ID = "cmdChoose", Text = "OK", RuleId = "Choose", SourceID = "grdAssetLookup" });
		}
	}

	public class AssetLookupApplet : VisualApplet
	{
		public Result InitView(bool modal, bool multiSelect)
		{
			CompList.Add(new ResultCollection(typeof(Asset).FullName, DBOperativeCollection.Search("Asset", null)), "Assets");
			return OpenModalWindow("class:" + typeof(AssetLookupView).FullName, 600, 400, "Asset Lookup");
		}

		public Result Choose()
		{
			return CloseModalView(true, GetControlValue("grdAssetLookup"));
		}
	}
}
