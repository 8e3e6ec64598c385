// Stand-in for the Welririx platform: the Roadway module's feature types (attribute, asset, element, lane and marking
// types: key and Code) with their popups, and the roadway info viewer. Features along a roadway are rows of RoadwayFeature.
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	#region Feature types
	public interface IAttributeType : IComponent { int AttributeTypeKey { get; set; } string Code { get; } }
	[DBTable("RwAttributeType")]
	public class AttributeType : BusinessComponent, IAttributeType { [DBKey] public int AttributeTypeKey { get; set; } [DBField] public string Code { get; set; } }

	/// <summary>An asset type placed on roadways; its code is the asset type's description.</summary>
	public interface IAssetType : IComponent { int AssetTypeKey { get; set; } Welririx.AssetManagement.IAssetType AssetTypeKey_Reference { get; } }
	[DBTable("RwAssetType")]
	public class AssetType : BusinessComponent, IAssetType { [DBKey] public int AssetTypeKey { get; set; } [DBField("AssetType")] public Welririx.AssetManagement.IAssetType AssetTypeKey_Reference { get; set; } }

	public interface IElementType : IComponent { int ElementKey { get; set; } string Code { get; } }
	[DBTable("RwElementType")]
	public class ElementType : BusinessComponent, IElementType { [DBKey] public int ElementKey { get; set; } [DBField] public string Code { get; set; } }

	public interface ILaneType : IComponent { int LaneKey { get; set; } string Code { get; } }
	[DBTable("RwLaneType")]
	public class LaneType : BusinessComponent, ILaneType { [DBKey] public int LaneKey { get; set; } [DBField] public string Code { get; set; } }

	public interface IMarkingType : IComponent { int MarkingKey { get; set; } string Code { get; } }
	[DBTable("RwMarkingType")]
	public class MarkingType : BusinessComponent, IMarkingType { [DBKey] public int MarkingKey { get; set; } [DBField] public string Code { get; set; } }
	#endregion

	#region Popups: the caller gets the chosen keys
	public class AttributeTypePopupApplet : PickListApplet
	{
		public Result InitView(bool popup, bool multiSelect) { return Open(PickList, "Attribute Types", multiSelect, "SELECT AttributeTypeKey AS Key, Code, Description FROM RwAttributeType ORDER BY Code"); }
	}
	public class AssetTypePopupApplet : PickListApplet
	{
		public Result InitView(bool popup, bool multiSelect)
		{
			return Open(PickList, "Asset Types", multiSelect, "SELECT r.AssetTypeKey AS Key, t.Description AS Code, 'Asset type ' || t.AssetTypeKey AS Description FROM RwAssetType r JOIN AssetType t ON t.AssetTypeKey = r.AssetType ORDER BY Code");
		}
	}
	public class ElementTypePopupApplet : PickListApplet
	{
		public Result InitView(bool popup, bool multiSelect) { return Open(PickList, "Element Types", multiSelect, "SELECT ElementKey AS Key, Code, Description FROM RwElementType ORDER BY Code"); }
	}
	public class LaneTypePopupApplet : PickListApplet
	{
		public Result InitView(bool popup, bool multiSelect) { return Open(PickList, "Lane Types", multiSelect, "SELECT LaneKey AS Key, Code, Description FROM RwLaneType ORDER BY Code"); }
	}
	public class MarkingTypePopupApplet : PickListApplet
	{
		public Result InitView(bool popup, bool multiSelect) { return Open(PickList, "Marking Types", multiSelect, "SELECT MarkingKey AS Key, Code, Description FROM RwMarkingType ORDER BY Code"); }
	}
	#endregion

	/// <summary>Shows a stretch of a roadway and the features along it.</summary>
	public class RoadwayInfoViewerApplet : AssetInfoViewerApplet
	{
		public Result InitView(int assetKey, double fromFeet, double toFeet, bool b1, bool b2) { return Show(assetKey, fromFeet, toFeet); }
	}
}
