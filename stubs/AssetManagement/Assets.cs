// Stand-in for the Welririx platform: the Asset Management module's inventory (asset types, assets, asset groups
// with the present condition data, inspection indexes) and the units of measure of AssetManagement.config.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Data;

namespace Welririx.AssetManagement
{
	#region Asset types
	public interface IAssetType : IComponent
	{
		int AssetType { get; set; }
		string Description { get; set; }
		string FullDisplayName { get; }
	}

	[DBTable("AssetType")]
	public class AssetType : BusinessComponent, IAssetType
	{
		/// <summary>The type number (100 = roadway); a member can't bear the class's name, hence the explicit AssetType.</summary>
		[DBKey] public int AssetTypeKey { get; set; }
		int IAssetType.AssetType { get { return AssetTypeKey; } set { AssetTypeKey = value; } }
		[DBField] public string Description { get; set; }
		/// <summary>Licensed to the customer: only purchased types are offered.</summary>
		[DBField] public bool Purchased { get; set; }
		public string FullDisplayName { get { return AssetTypeKey + " - " + Description; } }
	}

	public interface IAssetTypeCollection : IComponentCollection
	{
		IEnumerable<IAssetType> PurchasedAssetTypes { get; }
	}

	public class AssetTypeCollection : BusinessCollection<IAssetType>, IAssetTypeCollection
	{
		public IEnumerable<IAssetType> PurchasedAssetTypes { get { return this.Where(t => ((AssetType)t).Purchased); } }
	}
	#endregion

	#region Assets
	/// <summary>An asset; lengths are in feet, areas in square feet. A linear asset (roadway) runs from LinearFromFeet to LinearToFeet.</summary>
	public interface IAsset : IComponent
	{
		int AssetKey { get; set; }
		string AssetID { get; set; }
		IAssetType AssetType { get; }
		string Description { get; set; }
		double Length { get; set; }
		double Area { get; set; }
		DateTime InstallDate { get; set; }
		/// <summary>Years since the install date.</summary>
		double Age { get; }
		double Usage { get; set; }
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
		string FormattedAssetId { get; }
		string GetFormattedAssetID();
		string GetFormattedAssetID(double fromFeet, double toFeet);
	}

	[DBTable("Asset")]
	public class Asset : BusinessComponent, IAsset
	{
		[DBKey] public int AssetKey { get; set; }
		[DBField] public string AssetID { get; set; }
		[DBField] public IAssetType AssetType { get; set; }
		[DBField] public string Description { get; set; }
		[DBField] public double Length { get; set; }
		[DBField] public double Area { get; set; }
		[DBField] public DateTime InstallDate { get; set; }
		[DBField] public double Usage { get; set; }
		[DBField] public double LinearFromFeet { get; set; }
		[DBField] public double LinearToFeet { get; set; }
		public double Age { get { return YearsSince(InstallDate); } }
		public string FormattedAssetId { get { return GetFormattedAssetID(); } }
		public string GetFormattedAssetID() { return AssetID; }
		public string GetFormattedAssetID(double fromFeet, double toFeet)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##} - {2:0.##} ft)", AssetID, fromFeet, toFeet);
		}
		internal static double YearsSince(DateTime date) { return (ServerApplication.GetDateToday() - date).TotalDays / 365.25; }
	}
	#endregion

	#region Inspection indexes
	/// <summary>A condition index of an asset type, with its low-high range; AssetIndexValue holds each asset's measured and current value.</summary>
	public interface IAssetInspectionIndex : IComponent
	{
		string InspectionIndex { get; set; }
		IAssetType AssetType { get; }
	}

	[DBTable("AssetInspectionIndex")]
	public class AssetInspectionIndex : BusinessComponent, IAssetInspectionIndex
	{
		[DBKey] public int AssetInspectionIndexKey { get; set; }
		[DBNaturalKey] public string InspectionIndex { get; set; }
		[DBNaturalKey] public IAssetType AssetType { get; set; }
		[DBField] public string Description { get; set; }
		[DBField] public double? LowRange { get; set; }
		[DBField] public double? HighRange { get; set; }
	}
	#endregion

	#region Asset groups
	public interface IAssetGroup : IComponent
	{
		int GroupKey { get; set; }
		string AssetGroupID { get; set; }
		Result GetPresentConditionReportData(Hashtable htArea, Hashtable htLength, string uom, int assetType, string scale, string index, bool deteriorated, out double[,] result, out string[] xLabels);
	}

	/// <summary>A named set of assets (members in AssetGroupMember).</summary>
	[DBTable("AssetGroup")]
	public class AssetGroup : BusinessComponent, IAssetGroup
	{
		public const int Bins = 5;
		public const int ERR_NO_RANGE = 9126999, ERR_SOME_OUT_OF_RANGE = 9126998, ERR_ALL_OUT_OF_RANGE = 9126997;

		[DBKey] public int GroupKey { get; set; }
		[DBNaturalKey] public string AssetGroupID { get; set; }
		[DBField] public string Description { get; set; }

		/// <summary>Bins the measured (or current) values of an index of the group's assets (all assets of the type when
		/// no group is loaded) over the index's low-high range. Per bin: percent or count of assets, their length or area
		/// summed in the unit of measure (a config value), or their average age or usage.</summary>
		public Result GetPresentConditionReportData(Hashtable htArea, Hashtable htLength, string uom, int assetType, string scale, string index, bool deteriorated, out double[,] result, out string[] xLabels)
		{
			result = new double[Bins, 1];
			xLabels = new string[Bins];
			var idx = new AssetInspectionIndex { InspectionIndex = index };
			idx.AssetType.AssetType = assetType;
			Result r = idx.LoadByID();
			if (!r.IsSuccess || r.IsNoDataFound) return r;
			if (idx.LowRange == null || idx.HighRange == null || idx.HighRange <= idx.LowRange)
				return new Result(this, ERR_NO_RANGE, ResultSeverity.Error, "The index has no low and high range");
			double low = idx.LowRange.Value, high = idx.HighRange.Value, width = (high - low) / Bins;
			double unit = scale == "Length" || scale == "Area" ? AssetUnitsOfMeasure.FeetPer(scale.ToUpperInvariant(), uom) : 1;
			string value = deteriorated ? "v.CurrentValue" : "v.MeasuredValue";
			var rows = SqlDatabase.Query("SELECT a.Length, a.Area, a.InstallDate, a.Usage, " + value + " AS Value FROM Asset a JOIN AssetIndexValue v ON v.AssetKey = a.AssetKey"
				+ " WHERE v.AssetInspectionIndexKey = @p0 AND " + value + " IS NOT NULL" + (GroupKey > 1 ? " AND a.AssetKey IN (SELECT AssetKey FROM AssetGroupMember WHERE GroupKey = @p1)" : ""),
				idx.AssetInspectionIndexKey, GroupKey);
			var counts = new int[Bins];
			var sums = new double[Bins];
			int inside = 0, outside = 0;
			foreach (DataRow row in rows.Rows)
			{
				double v = Converter.CastToDouble(row["Value"]);
				if (v < low || v > high) { outside++; continue; }
				int b = Math.Min(Bins - 1, (int)((v - low) / width));
				counts[b]++; inside++;
				switch (scale)
				{
					case "Length": sums[b] += Converter.CastToDouble(row["Length"]) / unit; break;
					case "Area": sums[b] += Converter.CastToDouble(row["Area"]) / unit; break;
					case "Age": sums[b] += Asset.YearsSince((DateTime)Convert(row["InstallDate"], typeof(DateTime))); break;
					case "Usage": sums[b] += Converter.CastToDouble(row["Usage"]); break;
				}
			}
			for (int b = 0; b < Bins; b++)
			{
				xLabels[b] = string.Format(CultureInfo.InvariantCulture, "{0:0.##} - {1:0.##}", low + b * width, low + (b + 1) * width);
				switch (scale)
				{
					case "Percent": result[b, 0] = inside == 0 ? 0 : 100.0 * counts[b] / inside; break;
					case "Count": result[b, 0] = counts[b]; break;
					case "Age": case "Usage": result[b, 0] = counts[b] == 0 ? 0 : sums[b] / counts[b]; break;
					default: result[b, 0] = sums[b]; break;
				}
			}
			if (outside == 0) return Result.Success;
			return inside == 0 ? new Result(this, ERR_ALL_OUT_OF_RANGE, ResultSeverity.Error, "All values are out of the index's range")
				: new Result(this, ERR_SOME_OUT_OF_RANGE, ResultSeverity.Information, "Some values are out of the index's range");
		}
	}
	#endregion

	/// <summary>The units of AssetManagement.config: MEASUREMENTS/{LENGTH|AREA}/UNITSOFMEASURE/UOM with name, value and feet
	/// (feet, or square feet, per unit).</summary>
	public static class AssetUnitsOfMeasure
	{
		public static UnitOfMeasure GetConfigUOM(string kind, string name)
		{
			XmlElement e = Find(kind, "name", name);
			return e == null ? null : new LinearUnit { UnitName = name, FootMultiplier = Converter.CastToDouble(e.GetAttribute("feet")) };
		}

		/// <summary>The unit's name in the string table; "" for a unit the config does not list.</summary>
		public static string GetLocalizedUOMName(string kind, string name)
		{
			return Find(kind, "name", name) == null ? "" : ServerApplication.Strings.LoadLocalString(name);
		}

		public static double FeetPer(string kind, string value)
		{
			XmlElement e = Find(kind, "value", value);
			double feet = e == null ? 0 : Converter.CastToDouble(e.GetAttribute("feet"));
			return feet > 0 ? feet : 1;
		}

		private static XmlElement Find(string kind, string attribute, string value)
		{
			XmlDocument doc;
			if (!XmlUtils.LoadXMLDomFromFile(Path.Combine(ServerApplication.Path, "AssetManagement.config"), out doc).IsSuccess) return null;
			return doc.SelectNodes("//MEASUREMENTS/" + kind + "/UNITSOFMEASURE/UOM").OfType<XmlElement>().FirstOrDefault(e => e.GetAttribute(attribute) == value);
		}
	}
}
