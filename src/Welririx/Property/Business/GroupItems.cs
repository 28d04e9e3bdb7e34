/*
 * Defines the link records that tie a property group to the items filed under it: occupancies,
 * vessels, conveyances, facades, equipment, cranes and derricks, and materials. Each kind has a
 * link class and a matching collection type. Every link class reads and writes its two references
 * through Ref and SetRef by string name. Every collection names its item class in ItemMoniker and
 * carries the group's key as an int through KeyOf and Set. The interfaces expose the references
 * read-only, so code that sets them must hold the concrete class. The occupancy and vessel pairs
 * name their group end GroupKey; the other five name it Group.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
	/// <summary>
	/// Both ends of the link are read-only here; the setters exist only on GroupOccupancyLink.
	/// </summary>
	public interface IGroupOccupancyLink : IComponent
	{
		IPropertyGroup GroupKey { get; }
		IPropertyOccupancy OccupancyKey { get; }
	}

	public class GroupOccupancyLink : Component, IGroupOccupancyLink
	{
		/// <summary>
		/// The string passed to Ref and SetRef is the property's own name. Getter and setter must
		/// keep the same string, or they would address different names.
		/// </summary>
		public IPropertyGroup GroupKey { get { return Ref<IPropertyGroup>("GroupKey"); } set { SetRef("GroupKey", value); } }
		public IPropertyOccupancy OccupancyKey { get { return Ref<IPropertyOccupancy>("OccupancyKey"); } set { SetRef("OccupancyKey", value); } }
	}

	/// <summary>
	/// GroupKey is an int here, while the link's GroupKey is an IPropertyGroup reference: the
	/// collection carries the group's key as a number, not as an object.
	/// </summary>
	public interface IGroupOccupancyLinkCollection : IComponentCollection
	{
		int GroupKey { get; set; }
	}

	public class GroupOccupancyLinkCollection : ComponentCollection, IGroupOccupancyLinkCollection
	{
		/// <summary>
		/// Spells out the namespace and class name of GroupOccupancyLink, so renaming or moving
		/// that class needs this string changed to match.
		/// </summary>
		protected override string ItemMoniker { get { return "Welririx.Property.GroupOccupancyLink"; } }
		/// <summary>
		/// PropertyGroup.GroupOccupancyLinks passes the key name GroupKey to Coll, the same name
		/// used here; the two must stay equal.
		/// </summary>
		public int GroupKey { get { return KeyOf("GroupKey"); } set { Set("GroupKey", value); } }
	}

	public interface IGroupVesselLink : IComponent
	{
		IPropertyGroup GroupKey { get; }
		IPropertyVessels VesselKey { get; }
	}

	public class GroupVesselLink : Component, IGroupVesselLink
	{
		public IPropertyGroup GroupKey { get { return Ref<IPropertyGroup>("GroupKey"); } set { SetRef("GroupKey", value); } }
		public IPropertyVessels VesselKey { get { return Ref<IPropertyVessels>("VesselKey"); } set { SetRef("VesselKey", value); } }
	}

	public interface IGroupVesselLinkCollection : IComponentCollection
	{
		int GroupKey { get; set; }
	}

	public class GroupVesselLinkCollection : ComponentCollection, IGroupVesselLinkCollection
	{
		/// <summary>
		/// Names GroupVesselLink in the same way; keep it in step with that class's full name.
		/// </summary>
		protected override string ItemMoniker { get { return "Welririx.Property.GroupVesselLink"; } }
		/// <summary>
		/// Same key name, GroupKey, as PropertyGroup.GroupVesselLinks passes to Coll.
		/// </summary>
		public int GroupKey { get { return KeyOf("GroupKey"); } set { Set("GroupKey", value); } }
	}

	/// <summary>
	/// From here on the group end is named Group rather than GroupKey, and the item end drops the
	/// Key suffix too. Code that looks these up by name must use each type's own spelling.
	/// </summary>
	public interface IGroupConveyanceLink : IComponent
	{
		IPropertyGroup Group { get; }
		IPropertyConveyance Conveyance { get; }
	}

	public class GroupConveyanceLink : Component, IGroupConveyanceLink
	{
		public IPropertyGroup Group { get { return Ref<IPropertyGroup>("Group"); } set { SetRef("Group", value); } }
		public IPropertyConveyance Conveyance { get { return Ref<IPropertyConveyance>("Conveyance"); } set { SetRef("Conveyance", value); } }
	}

	public interface IGroupConveyanceLinkCollection : IComponentCollection
	{
		int Group { get; set; }
	}

	public class GroupConveyanceLinkCollection : ComponentCollection, IGroupConveyanceLinkCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.GroupConveyanceLink"; } }
		/// <summary>
		/// The int key is named Group, so a Coll call that reaches this collection would have to
		/// pass Group as the key name, not GroupKey.
		/// </summary>
		public int Group { get { return KeyOf("Group"); } set { Set("Group", value); } }
	}

	public interface IGroupFacade : IComponent
	{
		IPropertyGroup Group { get; }
		IPropertyFacade Facade { get; }
	}

	public class GroupFacade : Component, IGroupFacade
	{
		public IPropertyGroup Group { get { return Ref<IPropertyGroup>("Group"); } set { SetRef("Group", value); } }
		public IPropertyFacade Facade { get { return Ref<IPropertyFacade>("Facade"); } set { SetRef("Facade", value); } }
	}

	public interface IGroupFacadeCollection : IComponentCollection
	{
		int Group { get; set; }
	}

	public class GroupFacadeCollection : ComponentCollection, IGroupFacadeCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.GroupFacade"; } }
		public int Group { get { return KeyOf("Group"); } set { Set("Group", value); } }
	}

	public interface IGroupEquipment : IComponent
	{
		IPropertyGroup Group { get; }
		IPropertyEquipment Equipment { get; }
	}

	public class GroupEquipment : Component, IGroupEquipment
	{
		public IPropertyGroup Group { get { return Ref<IPropertyGroup>("Group"); } set { SetRef("Group", value); } }
		public IPropertyEquipment Equipment { get { return Ref<IPropertyEquipment>("Equipment"); } set { SetRef("Equipment", value); } }
	}

	public interface IGroupEquipmentCollection : IComponentCollection
	{
		int Group { get; set; }
	}

	public class GroupEquipmentCollection : ComponentCollection, IGroupEquipmentCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.GroupEquipment"; } }
		public int Group { get { return KeyOf("Group"); } set { Set("Group", value); } }
	}

	public interface IGroupCraneDerrick : IComponent
	{
		IPropertyGroup Group { get; }
		IPropertyCraneDerrick CraneDerrick { get; }
	}

	public class GroupCraneDerrick : Component, IGroupCraneDerrick
	{
		public IPropertyGroup Group { get { return Ref<IPropertyGroup>("Group"); } set { SetRef("Group", value); } }
		/// <summary>
		/// CraneDerrick refers to IPropertyCraneDerrick, whose ID member is CraneDerrickID, not
		/// PropertyCraneDerrickID.
		/// </summary>
		public IPropertyCraneDerrick CraneDerrick { get { return Ref<IPropertyCraneDerrick>("CraneDerrick"); } set { SetRef("CraneDerrick", value); } }
	}

	public interface IGroupCraneDerrickCollection : IComponentCollection
	{
		int Group { get; set; }
	}

	public class GroupCraneDerrickCollection : ComponentCollection, IGroupCraneDerrickCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.GroupCraneDerrick"; } }
		public int Group { get { return KeyOf("Group"); } set { Set("Group", value); } }
	}

	public interface IGroupMaterialLink : IComponent
	{
		IPropertyGroup Group { get; }
		IPropertyMaterial Material { get; }
	}

	public class GroupMaterialLink : Component, IGroupMaterialLink
	{
		public IPropertyGroup Group { get { return Ref<IPropertyGroup>("Group"); } set { SetRef("Group", value); } }
		public IPropertyMaterial Material { get { return Ref<IPropertyMaterial>("Material"); } set { SetRef("Material", value); } }
	}

	public interface IGroupMaterialLinkCollection : IComponentCollection
	{
		int Group { get; set; }
	}

	public class GroupMaterialLinkCollection : ComponentCollection, IGroupMaterialLinkCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.GroupMaterialLink"; } }
		/// <summary>
		/// Last of the seven pairs. A new pair would follow the same shape: a link class with two
		/// named references, and a collection with an ItemMoniker and one int key.
		/// </summary>
		public int Group { get { return KeyOf("Group"); } set { Set("Group", value); } }
	}
}
