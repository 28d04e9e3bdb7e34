using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Property
{
	public interface IPropertyInformationBase
	{
		int PropertyKey { get; set; }
		int Version { get; set; }
		DateTime? ExpireDate { get; }
		bool IsCurrent { get; }
		IProperty_ParcelCollection Property_Parcels { get; }
		IPropertyInformationContactCollection PropertyInformationContactLinks { get; }
		IPropertyAddressLinkCollection PropertyAddressLinks { get; }
		IComponentCollection AssetProperties { get; }
	}

	public interface IPropertyInformation : IPropertyInformationBase, IComponent
	{
		string PropertyID { get; set; }
		string PropertyName { get; set; }
		CodeValue PropertyType { get; }
		bool IsEffective { get; }
		IPropertyInformationGroupLinkCollection PropertyInformationGroupLinks { get; }
		IPropertyOccupancyLinkCollection PropertyOccupancyLinks { get; }
		IPropertyVesselLinkCollection PropertyVesselLinkLinks { get; }
		IPropertyConveyanceLinkCollection PropertyConveyanceLinks { get; }
		IPropertyFacadeLinkCollection PropertyFacadeLinks { get; }
		IPropertyEquipLinkCollection PropertyEquipLinks { get; }
		IPropCraneDerrickLinkCollection PropCraneDerrickLinks { get; }
		IPropertyMaterialLinkCollection PropertyMaterialLinks { get; }
		IPropertyHierarchyCollection PropertyParents { get; }
		IPropertyHierarchyCollection PropertyChildren { get; }
		Result UpdateTransaction();
		Result SetToCurrent();
		Result CreateNewVersion(out IPropertyInformation newVersion);
	}

	/// <summary>
	/// One version of a property. Every version is its own row with its own PropertyKey; the
	/// versions of a property share its PropertyID, and one of them is the current version.
	/// </summary>
	public class PropertyInformation : Component, IPropertyInformation
	{
		protected override string KeyName { get { return "PropertyKey"; } }
		protected override string IdName { get { return "PropertyID"; } }

		public int PropertyKey { get { return Get<int>("PropertyKey"); } set { Set("PropertyKey", value); } }
		public string PropertyID { get { return Get<string>("PropertyID"); } set { Set("PropertyID", value); } }
		public string PropertyName { get { return Get<string>("PropertyName"); } set { Set("PropertyName", value); } }
		public CodeValue PropertyType { get { return CodeOf("PropertyType"); } }
		public CodeValue Status { get { return CodeOf("Status"); } }
		public string LandMark { get { return Get<string>("LandMark"); } set { Set("LandMark", value); } }
		public string CensusTract { get { return Get<string>("CensusTract"); } set { Set("CensusTract", value); } }
		public string TaxBlock { get { return Get<string>("TaxBlock"); } set { Set("TaxBlock", value); } }
		public string Notes { get { return Get<string>("Notes"); } set { Set("Notes", value); } }
		public string County { get { return Get<string>("County"); } set { Set("County", value); } }
		public string SubDivision { get { return Get<string>("SubDivision"); } set { Set("SubDivision", value); } }
		public string HealthArea { get { return Get<string>("HealthArea"); } set { Set("HealthArea", value); } }
		public string LegalOwner { get { return Get<string>("LegalOwner"); } set { Set("LegalOwner", value); } }
		public bool CityOwned { get { return Get<bool>("CityOwned"); } set { Set("CityOwned", value); } }
		public bool TaxExempt { get { return Get<bool>("TaxExempt"); } set { Set("TaxExempt", value); } }
		public bool Vacant { get { return Get<bool>("Vacant"); } set { Set("Vacant", value); } }
		public int Version { get { return Get<int>("Version"); } set { Set("Version", value); } }
		public bool IsCurrent { get { return Get<bool>("IsCurrent"); } set { Set("IsCurrent", value); } }
		public DateTime? EffectiveDate { get { return Get<DateTime?>("EffectiveDate"); } set { Set("EffectiveDate", value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>("ExpireDate"); } set { Set("ExpireDate", value); } }

		/// <summary>The version has taken effect: its effective date is today or earlier.</summary>
		public bool IsEffective { get { return EffectiveDate.HasValue && EffectiveDate.Value <= DateTime.Now; } }

		public IProperty_ParcelCollection Property_Parcels { get { return Coll<Property_ParcelCollection>("Property_Parcels", "PropertyKey"); } }
		public IPropertyAddressLinkCollection PropertyAddressLinks { get { return Coll<PropertyAddressLinkCollection>("PropertyAddressLinks", "PropertyKey"); } }
		public IPropertyInformationContactCollection PropertyInformationContactLinks { get { return Coll<PropertyInformationContactCollection>("PropertyInformationContactLinks", "PropertyKey"); } }
		public IComponentCollection AssetProperties { get { return Coll<AssetPropertyCollection>("AssetProperties", "PropertyKey"); } }
		public IPropertyInformationGroupLinkCollection PropertyInformationGroupLinks { get { return Coll<PropertyInformationGroupLinkCollection>("PropertyInformationGroupLinks", "PropertyKey"); } }
		public IPropertyOccupancyLinkCollection PropertyOccupancyLinks { get { return Coll<PropertyOccupancyLinkCollection>("PropertyOccupancyLinks", "PropertyKey"); } }
		public IPropertyVesselLinkCollection PropertyVesselLinkLinks { get { return Coll<PropertyVesselLinkCollection>("PropertyVesselLinkLinks", "PropertyKey"); } }
		public IPropertyConveyanceLinkCollection PropertyConveyanceLinks { get { return Coll<PropertyConveyanceLinkCollection>("PropertyConveyanceLinks", "PropertyKey"); } }
		public IPropertyFacadeLinkCollection PropertyFacadeLinks { get { return Coll<PropertyFacadeLinkCollection>("PropertyFacadeLinks", "PropertyKey"); } }
		public IPropertyEquipLinkCollection PropertyEquipLinks { get { return Coll<PropertyEquipLinkCollection>("PropertyEquipLinks", "PropertyKey"); } }
		public IPropCraneDerrickLinkCollection PropCraneDerrickLinks { get { return Coll<PropCraneDerrickLinkCollection>("PropCraneDerrickLinks", "PropertyKey"); } }
		public IPropertyMaterialLinkCollection PropertyMaterialLinks { get { return Coll<PropertyMaterialLinkCollection>("PropertyMaterialLinks", "PropertyKey"); } }
		public IPropertyHierarchyCollection PropertyParents { get { return Coll<PropertyHierarchyCollection>("PropertyParents", "ChildProperty"); } }
		public IPropertyHierarchyCollection PropertyChildren { get { return Coll<PropertyHierarchyCollection>("PropertyChildren", "ParentProperty"); } }

		public override string PrettyName { get { return PropertyID + " " + PropertyName; } }

		/// <summary>Every stored version that shares this property's PropertyID, lowest version first.</summary>
		List<PropertyInformation> Versions()
		{
			var where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("Property", "PropertyInformation.PropertyID", ComparisonOperator.Equals, PropertyID));
			return DBOperativeCollection.Search("PropertyInformation", where).Cast<PropertyInformation>().OrderBy(p => p.Version).ToList();
		}

		/// <summary>
		/// Loads by PropertyID: the given Version, or with Version 0 the current version (the highest
		/// one when none is marked current).
		/// </summary>
		public override Result LoadByID()
		{
			if (string.IsNullOrEmpty(PropertyID)) return Result.NoDataFound;
			List<PropertyInformation> all = Versions();
			PropertyInformation found = Version > 0 ? all.FirstOrDefault(p => p.Version == Version)
				: all.FirstOrDefault(p => p.IsCurrent) ?? all.LastOrDefault();
			if (found == null) return Result.NoDataFound;
			PropertyKey = found.PropertyKey;
			return LoadByKey();
		}

		/// <summary>A property given by its PropertyID alone, with no key or version, is its current version.</summary>
		public override Result Load()
		{
			return PropertyKey <= 1 && Version == 0 && !string.IsNullOrEmpty(PropertyID) ? LoadByID() : base.Load();
		}

		/// <summary>A new property is its own current version, in effect from today.</summary>
		public override Result Add()
		{
			if (Version <= 1)
			{
				IsCurrent = true;
				if (!EffectiveDate.HasValue) EffectiveDate = DateTime.Today;
			}
			return base.Add();
		}

		/// <summary>Saves the property, with its collections when ProcessCollectionsRecursively is on, in one transaction.</summary>
		public Result UpdateTransaction()
		{
			Result result = BeginTransaction();
			if (result.IsSuccess) result = Update();
			if (result.IsSuccess) CommitTransaction();
			else RollBackTransaction();
			return result;
		}

		/// <summary>Makes this version the current one; the version that was current expires now.</summary>
		public Result SetToCurrent()
		{
			Result result = BeginTransaction();
			foreach (PropertyInformation other in Versions().Where(p => p.PropertyKey != PropertyKey && p.IsCurrent))
			{
				other.IsCurrent = false;
				if (!other.ExpireDate.HasValue) other.ExpireDate = DateTime.Now;
				result += other.Update();
			}
			IsCurrent = true;
			ExpireDate = null;
			result += Update();
			if (result.IsSuccess) CommitTransaction();
			else RollBackTransaction();
			return result;
		}

		/// <summary>
		/// Copies this version into a new row with the next version number, which becomes current,
		/// with its own copy of each parcel, address, contact, asset and group link of this version;
		/// this version stops being current and expires now.
		/// </summary>
		public Result CreateNewVersion(out IPropertyInformation newVersion)
		{
			var copy = CopyOf(this, "PropertyKey");
			copy.PropertyType.Code = PropertyType.Code;
			copy.Status.Code = Status.Code;
			copy.Version = Versions().Select(p => p.Version).DefaultIfEmpty(0).Max() + 1;
			copy.IsCurrent = true;
			copy.EffectiveDate = DateTime.Today;
			copy.ExpireDate = null;
			IsCurrent = false;
			ExpireDate = DateTime.Now;
			copy.ProcessCollectionsRecursively = true;
			CopyLinks(Property_Parcels, copy.Property_Parcels);
			CopyLinks(PropertyAddressLinks, copy.PropertyAddressLinks);
			CopyLinks(PropertyInformationContactLinks, copy.PropertyInformationContactLinks);
			CopyLinks(AssetProperties, copy.AssetProperties);
			CopyLinks(PropertyInformationGroupLinks, copy.PropertyInformationGroupLinks);

			Result result = BeginTransaction();
			result += base.Update();
			if (result.IsSuccess) result += copy.Add();
			if (result.IsSuccess) CommitTransaction();
			else RollBackTransaction();
			newVersion = copy;
			return result;
		}

		/// <summary>A new component of the same class with the writable fields of this one, but for those named.</summary>
		static T CopyOf<T>(T from, params string[] skip)
		{
			var copy = (T)Activator.CreateInstance(from.GetType());
			foreach (var p in from.GetType().GetProperties().Where(p => p.CanWrite && !skip.Contains(p.Name)))
				p.SetValue(copy, p.GetValue(from, null), null);
			return copy;
		}

		/// <summary>Adds to the new version's collection a copy of each link, but for its own key and property.</summary>
		static void CopyLinks(IComponentCollection from, IComponentCollection to)
		{
			foreach (IComponent link in from)
				to.Add(CopyOf(link, "PropertyKey", "AssetPropertyKey"));
		}
	}
}
