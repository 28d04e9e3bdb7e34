/*
 * Defines parcels and addresses, and the links that tie properties to parcels, addresses, contacts
 * and other properties. The plain link types hold two named references, and their collections
 * carry both keys. Address adds a search helper that turns its filled fields into LIKE terms.
 * PropertyHierarchy and PropertyHierarchyCollection save and delete property-to-property links
 * inside transactions. They first ask through Inquire whether a link is stored, and if it is not,
 * they only change it in memory. Each transactional method commits when the combined Result
 * succeeds and rolls back otherwise.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Property
{
	/// <summary>
	/// IParcelBase exposes only the key; the ID, name and coded fields are on Parcel.
	/// </summary>
	public interface IParcelBase
	{
		int ParcelKey { get; set; }
	}

	public interface IParcel : IParcelBase, IComponent { }

	public class Parcel : Component, IParcel
	{
		protected override string KeyName { get { return "ParcelKey"; } }
		protected override string IdName { get { return "ParcelID"; } }
		public int ParcelKey { get { return Get<int>("ParcelKey"); } set { Set("ParcelKey", value); } }
		public string ParcelID { get { return Get<string>("ParcelID"); } set { Set("ParcelID", value); } }
		public string ParcelName { get { return Get<string>("ParcelName"); } set { Set("ParcelName", value); } }
		public CodeValue ParcelType { get { return CodeOf("ParcelType"); } }
		public CodeValue ParcelStatus { get { return CodeOf("ParcelStatus"); } }
		public CodeValue County { get { return CodeOf("County"); } }
		public CodeValue Area { get { return CodeOf("Area"); } }
		public string SubdivisionCode { get { return Get<string>("SubdivisionCode"); } set { Set("SubdivisionCode", value); } }
	}

	public interface IProperty_ParcelBase
	{
		IParcel ParcelKey { get; set; }
		IPropertyInformation PropertyKey { get; set; }
	}

	public interface IProperty_Parcel : IProperty_ParcelBase, IComponent { }

	public class Property_Parcel : Component, IProperty_Parcel
	{
		public IParcel ParcelKey { get { return Ref<IParcel>("ParcelKey"); } set { SetRef("ParcelKey", value); } }
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
	}

	/// <summary>
	/// Has both a PropertyKey and a ParcelKey, each read through KeyOf and written through Set.
	/// </summary>
	public interface IProperty_ParcelCollection : IComponentCollection
	{
		int PropertyKey { get; set; }
		int ParcelKey { get; set; }
	}

	public class Property_ParcelCollection : ComponentCollection, IProperty_ParcelCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.Property_Parcel"; } }
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
		public int ParcelKey { get { return KeyOf("ParcelKey"); } set { Set("ParcelKey", value); } }
	}

	public interface IAddress : IComponent
	{
		int AddressKey { get; set; }
		Result GetSearchParams(string entity, string path, DBOperativeCollection select, DBOperativeCollection where, DBOperativeCollection orderBy, bool keysOnly, bool orderByKey);
	}

	public class Address : Component, IAddress
	{
		/// <summary>
		/// The fields searched, in the order their terms are added to where.
		/// </summary>
		static readonly string[] SearchFields = { "HouseNumber", "Street", "City", "State", "Zip" };

		protected override string KeyName { get { return "AddressKey"; } }
		public int AddressKey { get { return Get<int>("AddressKey"); } set { Set("AddressKey", value); } }
		public string HouseNumber { get { return Get<string>("HouseNumber"); } set { Set("HouseNumber", value); } }
		public string Street { get { return Get<string>("Street"); } set { Set("Street", value); } }
		public string City { get { return Get<string>("City"); } set { Set("City", value); } }
		public string State { get { return Get<string>("State"); } set { Set("State", value); } }
		public string Zip { get { return Get<string>("Zip"); } set { Set("Zip", value); } }
		/// <summary>
		/// Joins the parts with a space and a comma, and null parts become empty. So 12, Elm and
		/// Troy give "12 Elm, Troy", and an empty address gives " , ".
		/// </summary>
		public override string PrettyName { get { return HouseNumber + " " + Street + ", " + City; } }

		/// <summary>Adds a LIKE term, under the given path, for each address field that holds text.</summary>
		public Result GetSearchParams(string entity, string path, DBOperativeCollection select, DBOperativeCollection where, DBOperativeCollection orderBy, bool keysOnly, bool orderByKey)
		{
			// Trace with path Addr: a Street of "  Main " adds Addr.Street LIKE "Main", while a
			// City of null or "   " adds nothing. No wildcard is added here, so the trimmed value
			// goes to the operator as typed.
			foreach (string field in SearchFields)
			{
				string value = Get<string>(field);
				// The first test guards Trim against null; the second skips values that are only
				// whitespace.
				if (!string.IsNullOrEmpty(value) && value.Trim().Length > 0)
					where.Add(new IDOperativeByCommonID(entity, path + "." + field, ComparisonOperator.Like, value.Trim()));
			}
			// Returns Success even when no field adds a term.
			return Result.Success;
		}
	}

	public interface IPropertyAddressLinkBase
	{
		IAddress AddressKey { get; set; }
		IPropertyInformation PropertyKey { get; set; }
	}

	public interface IPropertyAddressLink : IPropertyAddressLinkBase, IComponent { }

	public class PropertyAddressLink : Component, IPropertyAddressLink
	{
		public IAddress AddressKey { get { return Ref<IAddress>("AddressKey"); } set { SetRef("AddressKey", value); } }
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
	}

	public interface IPropertyAddressLinkCollection : IComponentCollection
	{
		int AddressKey { get; set; }
		int PropertyKey { get; set; }
	}

	public class PropertyAddressLinkCollection : ComponentCollection, IPropertyAddressLinkCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.PropertyAddressLink"; } }
		public int AddressKey { get { return KeyOf("AddressKey"); } set { Set("AddressKey", value); } }
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
	}

	public interface IPropertyInformationContactBase
	{
		IContact ContactKey { get; set; }
		IPropertyInformation PropertyKey { get; set; }
	}

	public interface IPropertyInformationContact : IPropertyInformationContactBase, IComponent { }

	public class PropertyInformationContact : Component, IPropertyInformationContact
	{
		public IContact ContactKey { get { return Ref<IContact>("ContactKey"); } set { SetRef("ContactKey", value); } }
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
	}

	public interface IPropertyInformationContactCollection : IComponentCollection
	{
		int PropertyKey { get; set; }
		int ContactKey { get; set; }
	}

	public class PropertyInformationContactCollection : ComponentCollection, IPropertyInformationContactCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.PropertyInformationContact"; } }
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
		public int ContactKey { get { return KeyOf("ContactKey"); } set { Set("ContactKey", value); } }
	}

	public interface IPropertyHierarchy : IComponent
	{
		IPropertyInformation ParentProperty { get; set; }
		IPropertyInformation ChildProperty { get; set; }
		/// <summary>
		/// Unlike the item dates, these are non-nullable DateTime.
		/// </summary>
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		Result UpdateHierarchyLink(IPropertyInformation parent, IPropertyInformation child, DateTime effective, DateTime expire);
	}

	/// <summary>Files a child property under a parent property for a span of dates.</summary>
	public class PropertyHierarchy : Component, IPropertyHierarchy
	{
		/// <summary>
		/// HierarchyKey is the stored key but is not on the interface, so callers holding
		/// IPropertyHierarchy cannot read it.
		/// </summary>
		protected override string KeyName { get { return "HierarchyKey"; } }
		public int HierarchyKey { get { return Get<int>("HierarchyKey"); } set { Set("HierarchyKey", value); } }
		public IPropertyInformation ParentProperty { get { return Ref<IPropertyInformation>("ParentProperty"); } set { SetRef("ParentProperty", value); } }
		public IPropertyInformation ChildProperty { get { return Ref<IPropertyInformation>("ChildProperty"); } set { SetRef("ChildProperty", value); } }
		public DateTime EffectiveDate { get { return Get<DateTime>("EffectiveDate"); } set { Set("EffectiveDate", value); } }
		public DateTime ExpireDate { get { return Get<DateTime>("ExpireDate"); } set { Set("ExpireDate", value); } }

		/// <summary>
		/// Points the link at the given parent and child and dates, and saves it; a link not yet stored
		/// only takes the values, which are stored when its property is saved.
		/// </summary>
		public Result UpdateHierarchyLink(IPropertyInformation parent, IPropertyInformation child, DateTime effective, DateTime expire)
		{
			// The four values are set before Inquire, so an unstored link still keeps them in
			// memory when the method returns early.
			ParentProperty = parent;
			ChildProperty = child;
			EffectiveDate = effective;
			ExpireDate = expire;
			if (Inquire().IsNoDataFound) return Result.Success;
			Result result = BeginTransaction();
			// Result += combines the begin result with Update's result, and that combined result
			// is what the caller gets back either way.
			result += Update();
			// Commit or rollback depends on the combined result, so a failure from either
			// BeginTransaction or Update ends in a rollback.
			if (result.IsSuccess) CommitTransaction();
			else RollBackTransaction();
			return result;
		}
	}

	public interface IPropertyHierarchyCollection : IComponentCollection
	{
		Result AddHierarchyLink(IPropertyInformation parent, IPropertyInformation child, DateTime effective, DateTime expire);
		Result DeleteHierarchyLink(IPropertyHierarchy link);
	}

	/// <summary>The parent links (or child links) of a property.</summary>
	public class PropertyHierarchyCollection : ComponentCollection, IPropertyHierarchyCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.PropertyHierarchy"; } }

		/// <summary>Saves a new link between the two properties and lists it here.</summary>
		public Result AddHierarchyLink(IPropertyInformation parent, IPropertyInformation child, DateTime effective, DateTime expire)
		{
			// Built in memory with its four values; it joins this list only after its save
			// commits.
			var link = new PropertyHierarchy { ParentProperty = parent, ChildProperty = child, EffectiveDate = effective, ExpireDate = expire };
			Result result = BeginTransaction();
			result += link.Add();
			if (result.IsSuccess)
			{
				CommitTransaction();
				// Added to the list after CommitTransaction, so a failed or rolled-back save never
				// lists the link.
				Add(link);
			}
			else RollBackTransaction();
			return result;
		}

		/// <summary>Deletes the link, which also takes it out of this list; a link not yet stored is only taken out.</summary>
		public Result DeleteHierarchyLink(IPropertyHierarchy link)
		{
			// An unstored link returns Remove's result directly, with no transaction. A null link
			// throws here, on the Inquire call.
			if (link.Inquire().IsNoDataFound) return Remove(link);
			Result result = BeginTransaction();
			// Only Delete runs in the transaction; this method makes no Remove call for a stored
			// link.
			result += link.Delete();
			if (result.IsSuccess) CommitTransaction();
			else RollBackTransaction();
			return result;
		}
	}
}
