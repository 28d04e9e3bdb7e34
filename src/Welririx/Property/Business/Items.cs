/*
 * Defines the items that can belong to a property: occupancies, vessels, conveyances, facades,
 * equipment, cranes and derricks, and materials. Each item has a link class to a property and a
 * collection of those links. Each item class names its key and ID fields through KeyName and
 * IdName, and reads every field by string name through Get, Set and CodeOf. Status, Type and the
 * other coded values are read-only. The interfaces show only the key and ID, so any other field
 * needs the concrete class. Each link collection carries the property's key as an int.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
	/// <summary>
	/// Only the key and a read-only ID are exposed. Fields such as MaxOccupancy, the coded values
	/// and the dates are reachable only on PropertyOccupancy.
	/// </summary>
	public interface IPropertyOccupancy : IComponent
	{
		int PropertyOccupancyKey { get; set; }
		string PropertyOccupancyID { get; }
	}

	public class PropertyOccupancy : Component, IPropertyOccupancy
	{
		/// <summary>
		/// These two names must equal the strings that the key and ID accessors below pass to Get
		/// and Set.
		/// </summary>
		protected override string KeyName { get { return "PropertyOccupancyKey"; } }
		protected override string IdName { get { return "PropertyOccupancyID"; } }
		public int PropertyOccupancyKey { get { return Get<int>("PropertyOccupancyKey"); } set { Set("PropertyOccupancyKey", value); } }
		public string PropertyOccupancyID { get { return Get<string>("PropertyOccupancyID"); } set { Set("PropertyOccupancyID", value); } }
		/// <summary>
		/// Coded values come through CodeOf and have no setter on this class.
		/// </summary>
		public CodeValue Status { get { return CodeOf("Status"); } }
		public CodeValue Type { get { return CodeOf("Type"); } }
		public string Location { get { return Get<string>("Location"); } set { Set("Location", value); } }
		public string BuildingCodeHabitableRooms { get { return Get<string>("BuildingCodeHabitableRooms"); } set { Set("BuildingCodeHabitableRooms", value); } }
		public string BuildingCodeOccupancyGroup { get { return Get<string>("BuildingCodeOccupancyGroup"); } set { Set("BuildingCodeOccupancyGroup", value); } }
		public string Code { get { return Get<string>("Code"); } set { Set("Code", value); } }
		public string Comments { get { return Get<string>("Comments"); } set { Set("Comments", value); } }
		/// <summary>
		/// Numeric fields are plain int, so they cannot hold null. The two dates below are
		/// DateTime? and can.
		/// </summary>
		public int LiveLoad { get { return Get<int>("LiveLoad"); } set { Set("LiveLoad", value); } }
		public int MaxOccupancy { get { return Get<int>("MaxOccupancy"); } set { Set("MaxOccupancy", value); } }
		public string ZoneRoomUnits { get { return Get<string>("ZoneRoomUnits"); } set { Set("ZoneRoomUnits", value); } }
		public int ZoneUseGroup { get { return Get<int>("ZoneUseGroup"); } set { Set("ZoneUseGroup", value); } }
		public int SqFootage { get { return Get<int>("SqFootage"); } set { Set("SqFootage", value); } }
		/// <summary>
		/// EffectiveDate and ExpireDate are nullable here, unlike PropertyHierarchy, which stores
		/// them as non-null DateTime.
		/// </summary>
		public DateTime? EffectiveDate { get { return Get<DateTime?>("EffectiveDate"); } set { Set("EffectiveDate", value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>("ExpireDate"); } set { Set("ExpireDate", value); } }
	}

	/// <summary>
	/// Links one property to one occupancy. The references are read-only through this interface and
	/// can be set only through PropertyOccupancyLink.
	/// </summary>
	public interface IPropertyOccupancyLink : IComponent
	{
		IPropertyInformation PropertyKey { get; }
		IPropertyOccupancy OccupancyKey { get; }
	}

	public class PropertyOccupancyLink : Component, IPropertyOccupancyLink
	{
		/// <summary>
		/// Each reference goes through Ref and SetRef under its property's own name, PropertyKey or
		/// OccupancyKey.
		/// </summary>
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
		public IPropertyOccupancy OccupancyKey { get { return Ref<IPropertyOccupancy>("OccupancyKey"); } set { SetRef("OccupancyKey", value); } }
	}

	/// <summary>
	/// PropertyKey is get-only in the interface; the class adds a setter.
	/// </summary>
	public interface IPropertyOccupancyLinkCollection : IComponentCollection
	{
		int PropertyKey { get; }
	}

	public class PropertyOccupancyLinkCollection : ComponentCollection, IPropertyOccupancyLinkCollection
	{
		/// <summary>
		/// Names PropertyOccupancyLink by namespace and class; the string must follow any rename of
		/// that class.
		/// </summary>
		protected override string ItemMoniker { get { return "Welririx.Property.PropertyOccupancyLink"; } }
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
	}

	/// <summary>
	/// The type name is plural but the key and ID are singular: PropertyVesselKey and
	/// PropertyVesselID, which KeyName and IdName repeat.
	/// </summary>
	public interface IPropertyVessels : IComponent
	{
		int PropertyVesselKey { get; set; }
		string PropertyVesselID { get; }
	}

	/// <summary>
	/// The link types refer to this class through IPropertyVessels, also plural.
	/// </summary>
	public class PropertyVessels : Component, IPropertyVessels
	{
		protected override string KeyName { get { return "PropertyVesselKey"; } }
		protected override string IdName { get { return "PropertyVesselID"; } }
		public int PropertyVesselKey { get { return Get<int>("PropertyVesselKey"); } set { Set("PropertyVesselKey", value); } }
		public string PropertyVesselID { get { return Get<string>("PropertyVesselID"); } set { Set("PropertyVesselID", value); } }
		public CodeValue Status { get { return CodeOf("Status"); } }
		public CodeValue Type { get { return CodeOf("Type"); } }
		public string Location { get { return Get<string>("Location"); } set { Set("Location", value); } }
		/// <summary>
		/// ASME_Code is a coded value like Status and Type, read through CodeOf with no setter.
		/// </summary>
		public CodeValue ASME_Code { get { return CodeOf("ASME_Code"); } }
		/// <summary>
		/// Capacity is a string here, while PropertyConveyance stores its Capacity as an int.
		/// </summary>
		public string Capacity { get { return Get<string>("Capacity"); } set { Set("Capacity", value); } }
		public string Mfg { get { return Get<string>("Mfg"); } set { Set("Mfg", value); } }
		public string Operation { get { return Get<string>("Operation"); } set { Set("Operation", value); } }
		public string SerialNumber { get { return Get<string>("SerialNumber"); } set { Set("SerialNumber", value); } }
		/// <summary>
		/// Steam is a plain bool, so it holds only true or false and has no unset state.
		/// </summary>
		public bool Steam { get { return Get<bool>("Steam"); } set { Set("Steam", value); } }
		public DateTime? EffectiveDate { get { return Get<DateTime?>("EffectiveDate"); } set { Set("EffectiveDate", value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>("ExpireDate"); } set { Set("ExpireDate", value); } }
	}

	public interface IPropertyVesselLink : IComponent
	{
		IPropertyInformation PropertyKey { get; }
		IPropertyVessels VesselKey { get; }
	}

	public class PropertyVesselLink : Component, IPropertyVesselLink
	{
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
		/// <summary>
		/// VesselKey points at IPropertyVessels, the plural-named item type.
		/// </summary>
		public IPropertyVessels VesselKey { get { return Ref<IPropertyVessels>("VesselKey"); } set { SetRef("VesselKey", value); } }
	}

	public interface IPropertyVesselLinkCollection : IComponentCollection
	{
		int PropertyKey { get; }
	}

	/// <summary>
	/// Names PropertyVesselLink, singular, not the plural item class.
	/// </summary>
	public class PropertyVesselLinkCollection : ComponentCollection, IPropertyVesselLinkCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.PropertyVesselLink"; } }
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
	}

	/// <summary>
	/// Same shape as the other items: the key and a read-only ID on the interface, and everything
	/// else on the class.
	/// </summary>
	public interface IPropertyConveyance : IComponent
	{
		int PropertyConveyanceKey { get; set; }
		string PropertyConveyanceID { get; }
	}

	/// <summary>
	/// Same pattern as PropertyOccupancy, with key PropertyConveyanceKey and ID
	/// PropertyConveyanceID.
	/// </summary>
	public class PropertyConveyance : Component, IPropertyConveyance
	{
		protected override string KeyName { get { return "PropertyConveyanceKey"; } }
		protected override string IdName { get { return "PropertyConveyanceID"; } }
		public int PropertyConveyanceKey { get { return Get<int>("PropertyConveyanceKey"); } set { Set("PropertyConveyanceKey", value); } }
		public string PropertyConveyanceID { get { return Get<string>("PropertyConveyanceID"); } set { Set("PropertyConveyanceID", value); } }
		public CodeValue Status { get { return CodeOf("Status"); } }
		public CodeValue Type { get { return CodeOf("Type"); } }
		public string Location { get { return Get<string>("Location"); } set { Set("Location", value); } }
		/// <summary>
		/// Capacity, Openings, Rise, Speed and Stops are ints; KeyedAccess and PowerDoors are
		/// bools.
		/// </summary>
		public int Capacity { get { return Get<int>("Capacity"); } set { Set("Capacity", value); } }
		public bool KeyedAccess { get { return Get<bool>("KeyedAccess"); } set { Set("KeyedAccess", value); } }
		public string Mfg { get { return Get<string>("Mfg"); } set { Set("Mfg", value); } }
		public int Openings { get { return Get<int>("Openings"); } set { Set("Openings", value); } }
		public bool PowerDoors { get { return Get<bool>("PowerDoors"); } set { Set("PowerDoors", value); } }
		public int Rise { get { return Get<int>("Rise"); } set { Set("Rise", value); } }
		public int Speed { get { return Get<int>("Speed"); } set { Set("Speed", value); } }
		public int Stops { get { return Get<int>("Stops"); } set { Set("Stops", value); } }
		public DateTime? EffectiveDate { get { return Get<DateTime?>("EffectiveDate"); } set { Set("EffectiveDate", value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>("ExpireDate"); } set { Set("ExpireDate", value); } }
	}

	public interface IPropertyConveyanceLink : IComponent
	{
		IPropertyInformation PropertyKey { get; }
		/// <summary>
		/// The item end is named ConveyanceKey, while GroupConveyanceLink names its matching end
		/// Conveyance.
		/// </summary>
		IPropertyConveyance ConveyanceKey { get; }
	}

	public class PropertyConveyanceLink : Component, IPropertyConveyanceLink
	{
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
		public IPropertyConveyance ConveyanceKey { get { return Ref<IPropertyConveyance>("ConveyanceKey"); } set { SetRef("ConveyanceKey", value); } }
	}

	public interface IPropertyConveyanceLinkCollection : IComponentCollection
	{
		int PropertyKey { get; }
	}

	public class PropertyConveyanceLinkCollection : ComponentCollection, IPropertyConveyanceLinkCollection
	{
		/// <summary>
		/// Names PropertyConveyanceLink; keep it in step with that class's full name.
		/// </summary>
		protected override string ItemMoniker { get { return "Welririx.Property.PropertyConveyanceLink"; } }
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
	}

	public interface IPropertyFacade : IComponent
	{
		int PropertyFacadeKey { get; set; }
		string PropertyFacadeID { get; }
	}

	/// <summary>
	/// PropertyFacade carries only the common fields: key, ID, Status, Type, Location and the two
	/// nullable dates.
	/// </summary>
	public class PropertyFacade : Component, IPropertyFacade
	{
		protected override string KeyName { get { return "PropertyFacadeKey"; } }
		protected override string IdName { get { return "PropertyFacadeID"; } }
		public int PropertyFacadeKey { get { return Get<int>("PropertyFacadeKey"); } set { Set("PropertyFacadeKey", value); } }
		public string PropertyFacadeID { get { return Get<string>("PropertyFacadeID"); } set { Set("PropertyFacadeID", value); } }
		public CodeValue Status { get { return CodeOf("Status"); } }
		public CodeValue Type { get { return CodeOf("Type"); } }
		public string Location { get { return Get<string>("Location"); } set { Set("Location", value); } }
		public DateTime? EffectiveDate { get { return Get<DateTime?>("EffectiveDate"); } set { Set("EffectiveDate", value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>("ExpireDate"); } set { Set("ExpireDate", value); } }
	}

	public interface IPropertyFacadeLink : IComponent
	{
		IPropertyInformation PropertyKey { get; }
		IPropertyFacade FacadeKey { get; }
	}

	public class PropertyFacadeLink : Component, IPropertyFacadeLink
	{
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
		/// <summary>
		/// The facade end is FacadeKey, while GroupFacade names its matching end Facade.
		/// </summary>
		public IPropertyFacade FacadeKey { get { return Ref<IPropertyFacade>("FacadeKey"); } set { SetRef("FacadeKey", value); } }
	}

	public interface IPropertyFacadeLinkCollection : IComponentCollection
	{
		int PropertyKey { get; }
	}

	public class PropertyFacadeLinkCollection : ComponentCollection, IPropertyFacadeLinkCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.PropertyFacadeLink"; } }
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
	}

	public interface IPropertyEquipment : IComponent
	{
		int PropertyEquipmentKey { get; set; }
		string PropertyEquipmentID { get; }
	}

	/// <summary>
	/// PropertyEquipment has the same common fields as PropertyFacade.
	/// </summary>
	public class PropertyEquipment : Component, IPropertyEquipment
	{
		protected override string KeyName { get { return "PropertyEquipmentKey"; } }
		protected override string IdName { get { return "PropertyEquipmentID"; } }
		public int PropertyEquipmentKey { get { return Get<int>("PropertyEquipmentKey"); } set { Set("PropertyEquipmentKey", value); } }
		public string PropertyEquipmentID { get { return Get<string>("PropertyEquipmentID"); } set { Set("PropertyEquipmentID", value); } }
		public CodeValue Status { get { return CodeOf("Status"); } }
		public CodeValue Type { get { return CodeOf("Type"); } }
		public string Location { get { return Get<string>("Location"); } set { Set("Location", value); } }
		public DateTime? EffectiveDate { get { return Get<DateTime?>("EffectiveDate"); } set { Set("EffectiveDate", value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>("ExpireDate"); } set { Set("ExpireDate", value); } }
	}

	/// <summary>
	/// The link and its item end are shortened to Equip, as in IPropertyEquipLink and EquipKey,
	/// while the item type keeps the full word Equipment.
	/// </summary>
	public interface IPropertyEquipLink : IComponent
	{
		IPropertyInformation PropertyKey { get; }
		IPropertyEquipment EquipKey { get; }
	}

	public class PropertyEquipLink : Component, IPropertyEquipLink
	{
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
		public IPropertyEquipment EquipKey { get { return Ref<IPropertyEquipment>("EquipKey"); } set { SetRef("EquipKey", value); } }
	}

	public interface IPropertyEquipLinkCollection : IComponentCollection
	{
		int PropertyKey { get; }
	}

	public class PropertyEquipLinkCollection : ComponentCollection, IPropertyEquipLinkCollection
	{
		/// <summary>
		/// Names PropertyEquipLink, the shortened name, not PropertyEquipment.
		/// </summary>
		protected override string ItemMoniker { get { return "Welririx.Property.PropertyEquipLink"; } }
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
	}

	public interface IPropertyCraneDerrick : IComponent
	{
		int PropertyCraneDerrickKey { get; set; }
		/// <summary>
		/// The ID drops the Property prefix: it is CraneDerrickID, while the key is
		/// PropertyCraneDerrickKey.
		/// </summary>
		string CraneDerrickID { get; }
	}

	public class PropertyCraneDerrick : Component, IPropertyCraneDerrick
	{
		protected override string KeyName { get { return "PropertyCraneDerrickKey"; } }
		/// <summary>
		/// IdName uses the same shortened CraneDerrickID, matching the accessor below.
		/// </summary>
		protected override string IdName { get { return "CraneDerrickID"; } }
		public int PropertyCraneDerrickKey { get { return Get<int>("PropertyCraneDerrickKey"); } set { Set("PropertyCraneDerrickKey", value); } }
		public string CraneDerrickID { get { return Get<string>("CraneDerrickID"); } set { Set("CraneDerrickID", value); } }
		public CodeValue Status { get { return CodeOf("Status"); } }
		public CodeValue Type { get { return CodeOf("Type"); } }
		public string Location { get { return Get<string>("Location"); } set { Set("Location", value); } }
		public string Mfg { get { return Get<string>("Mfg"); } set { Set("Mfg", value); } }
		public DateTime? EffectiveDate { get { return Get<DateTime?>("EffectiveDate"); } set { Set("EffectiveDate", value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>("ExpireDate"); } set { Set("ExpireDate", value); } }
	}

	/// <summary>
	/// The link names shorten Property to Prop, as in IPropCraneDerrickLink and
	/// PropCraneDerrickLink.
	/// </summary>
	public interface IPropCraneDerrickLink : IComponent
	{
		IPropertyInformation PropertyKey { get; }
		IPropertyCraneDerrick CraneDerrickKey { get; }
	}

	public class PropCraneDerrickLink : Component, IPropCraneDerrickLink
	{
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
		public IPropertyCraneDerrick CraneDerrickKey { get { return Ref<IPropertyCraneDerrick>("CraneDerrickKey"); } set { SetRef("CraneDerrickKey", value); } }
	}

	public interface IPropCraneDerrickLinkCollection : IComponentCollection
	{
		int PropertyKey { get; }
	}

	public class PropCraneDerrickLinkCollection : ComponentCollection, IPropCraneDerrickLinkCollection
	{
		/// <summary>
		/// The moniker also uses the Prop prefix; writing PropertyCraneDerrickLink here would name
		/// a class this file does not define.
		/// </summary>
		protected override string ItemMoniker { get { return "Welririx.Property.PropCraneDerrickLink"; } }
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
	}

	public interface IPropertyMaterial : IComponent
	{
		int PropertyMaterialKey { get; set; }
		string PropertyMaterialID { get; }
	}

	/// <summary>
	/// PropertyMaterial carries the same common fields as PropertyFacade and PropertyEquipment.
	/// </summary>
	public class PropertyMaterial : Component, IPropertyMaterial
	{
		protected override string KeyName { get { return "PropertyMaterialKey"; } }
		protected override string IdName { get { return "PropertyMaterialID"; } }
		public int PropertyMaterialKey { get { return Get<int>("PropertyMaterialKey"); } set { Set("PropertyMaterialKey", value); } }
		public string PropertyMaterialID { get { return Get<string>("PropertyMaterialID"); } set { Set("PropertyMaterialID", value); } }
		public CodeValue Status { get { return CodeOf("Status"); } }
		public CodeValue Type { get { return CodeOf("Type"); } }
		public string Location { get { return Get<string>("Location"); } set { Set("Location", value); } }
		public DateTime? EffectiveDate { get { return Get<DateTime?>("EffectiveDate"); } set { Set("EffectiveDate", value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>("ExpireDate"); } set { Set("ExpireDate", value); } }
	}

	public interface IPropertyMaterialLink : IComponent
	{
		IPropertyInformation PropertyKey { get; }
		IPropertyMaterial MaterialKey { get; }
	}

	public class PropertyMaterialLink : Component, IPropertyMaterialLink
	{
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
		/// <summary>
		/// MaterialKey points at the material, while GroupMaterialLink names its matching end
		/// Material.
		/// </summary>
		public IPropertyMaterial MaterialKey { get { return Ref<IPropertyMaterial>("MaterialKey"); } set { SetRef("MaterialKey", value); } }
	}

	public interface IPropertyMaterialLinkCollection : IComponentCollection
	{
		int PropertyKey { get; }
	}

	public class PropertyMaterialLinkCollection : ComponentCollection, IPropertyMaterialLinkCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.PropertyMaterialLink"; } }
		/// <summary>
		/// As in every link collection here, PropertyKey is read through KeyOf and written through
		/// Set under the same name.
		/// </summary>
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
	}
}
