/*
 * Defines property groups, the links that nest one group under another, and the links that file a
 * property under a group. PropertyGroup reaches its occupancy, vessel and property links through
 * Coll, each with the key name GroupKey. The link classes hold their ends as references read and
 * written by name. Adding a group object to a property-group link collection checks its key and
 * then wraps it in a new link.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Property
{
	public interface IPropertyGroup : IComponent
	{
		int GroupKey { get; set; }
		string GroupID { get; set; }
		IGroupOccupancyLinkCollection GroupOccupancyLinks { get; }
		IGroupVesselLinkCollection GroupVesselLinks { get; }
		IPropertyInformationGroupLinkCollection PropertyInformationGroupLinks { get; }
	}

	/// <summary>A category that properties and other categories are filed under.</summary>
	public class PropertyGroup : Component, IPropertyGroup
	{
		/// <summary>
		/// KeyName and IdName must match the names that the GroupKey and GroupID accessors pass to
		/// Get and Set.
		/// </summary>
		protected override string KeyName { get { return "GroupKey"; } }
		protected override string IdName { get { return "GroupID"; } }
		public int GroupKey { get { return Get<int>("GroupKey"); } set { Set("GroupKey", value); } }
		public string GroupID { get { return Get<string>("GroupID"); } set { Set("GroupID", value); } }
		/// <summary>
		/// The second argument to Coll, GroupKey, is the name of the int key property on each of
		/// these three collection types.
		/// </summary>
		public IGroupOccupancyLinkCollection GroupOccupancyLinks { get { return Coll<GroupOccupancyLinkCollection>("GroupOccupancyLinks", "GroupKey"); } }
		public IGroupVesselLinkCollection GroupVesselLinks { get { return Coll<GroupVesselLinkCollection>("GroupVesselLinks", "GroupKey"); } }
		public IPropertyInformationGroupLinkCollection PropertyInformationGroupLinks { get { return Coll<PropertyInformationGroupLinkCollection>("PropertyInformationGroupLinks", "GroupKey"); } }
	}

	public interface IGroupHierarchy : IComponent
	{
		IPropertyGroup ChildKey { get; }
		IPropertyGroup ParentKey { get; }
	}

	/// <summary>Files a child category under a parent category.</summary>
	public class GroupHierarchy : Component, IGroupHierarchy
	{
		public IPropertyGroup ChildKey { get { return Ref<IPropertyGroup>("ChildKey"); } set { SetRef("ChildKey", value); } }
		public IPropertyGroup ParentKey { get { return Ref<IPropertyGroup>("ParentKey"); } set { SetRef("ParentKey", value); } }
	}

	/// <summary>
	/// ParentKey is write-only through this interface; reading it back needs
	/// GroupHierarchyCollection.
	/// </summary>
	public interface IGroupHierarchyCollectionBase
	{
		int ParentKey { set; }
	}

	public interface IGroupHierarchyCollection : IGroupHierarchyCollectionBase, IComponentCollection { }

	/// <summary>The child categories of the category whose key is ParentKey.</summary>
	public class GroupHierarchyCollection : ComponentCollection, IGroupHierarchyCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.GroupHierarchy"; } }
		public int ParentKey { get { return KeyOf("ParentKey"); } set { Set("ParentKey", value); } }
	}

	public interface IPropertyInformationGroupLink : IComponent
	{
		IPropertyGroup GroupKey { get; }
		IPropertyInformation PropertyKey { get; }
	}

	/// <summary>Files a property under a category.</summary>
	public class PropertyInformationGroupLink : Component, IPropertyInformationGroupLink
	{
		public IPropertyGroup GroupKey { get { return Ref<IPropertyGroup>("GroupKey"); } set { SetRef("GroupKey", value); } }
		public IPropertyInformation PropertyKey { get { return Ref<IPropertyInformation>("PropertyKey"); } set { SetRef("PropertyKey", value); } }
	}

	/// <summary>
	/// Both keys are read-only through the interface, although the class gives them setters.
	/// </summary>
	public interface IPropertyInformationGroupLinkCollection : IComponentCollection
	{
		int PropertyKey { get; }
		int GroupKey { get; }
	}

	/// <summary>
	/// The category links of a property (or of a category). Adding a stored category links it;
	/// a category that is not stored is refused.
	/// </summary>
	public class PropertyInformationGroupLinkCollection : ComponentCollection, IPropertyInformationGroupLinkCollection
	{
		protected override string ItemMoniker { get { return "Welririx.Property.PropertyInformationGroupLink"; } }
		public int PropertyKey { get { return KeyOf("PropertyKey"); } set { Set("PropertyKey", value); } }
		public int GroupKey { get { return KeyOf("GroupKey"); } set { Set("GroupKey", value); } }

		/// <summary>
		/// Add accepts any component. Only an IPropertyGroup gets the key check and the wrapping;
		/// anything else, a link included, goes to the base Add unchanged.
		/// </summary>
		public override Result Add(IComponent item)
		{
			var group = item as IPropertyGroup;
			if (group == null) return base.Add(item);
			// Keys of 1 or below are refused: a group with key 0 or 1 fails, and key 2 goes on. A
			// null GroupID gives the message with an empty name, since string concatenation treats
			// null as empty.
			if (group.GroupKey <= 1) return Result.Fail("There is no group " + group.GroupID + ".");
			// The group itself is never added. Instead a new link holding it as GroupKey is added,
			// with only GroupKey set on this line.
			return base.Add(new PropertyInformationGroupLink { GroupKey = group });
		}
	}
}
