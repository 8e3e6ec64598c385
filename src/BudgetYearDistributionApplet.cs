/*
 * Runs a two-view wizard that charts a budget analysis's budget year distribution report data. The
 * input view collects a budget analysis key, either typed in or picked in a popup child applet. It
 * also collects a scale value and, for Length or Area, a unit of measure. OnNextClick validates
 * these, saves them in state and switches to the chart view. When that view loads, InitialLoad
 * calls LoadChart, which reads the same state values, including the unit-name tables that LoadXML
 * built from AssetManagement.config. From them it fills a two-series bar chart.
 * CleanUpStateSettings clears every state key this applet writes.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Welririx.AssetManagement;
using Welririx.AssetManagement.AssetAnalysis;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Charts;
using Welririx.UI.Web.Events;
using System.Xml;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class BudgetYearDistributionApplet : VisualApplet
	{
		/// <summary>
		/// Relative path of the input view, appended to PagePath by InitView and OnPreviousClick.
		/// </summary>
		private const string m_Page = "Reports/BudgetYearDistribution.aspx";

		/// <summary>
		/// Relative path of the chart view; InitialLoad recognizes it by page name and builds the
		/// chart.
		/// </summary>
		private const string m_ViewChart = "Reports/NextFromBudgetYearDistribution.aspx";

		protected override Result SetDefaultValues()
		{
			return base.SetDefaultValues();
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				result = base.InitialLoad();
				if (result.IsSuccess)
				{
					// A key saved by InitView(int) or an earlier OnNextClick prefills the key box;
					// the cast expects an int in state.
					if (base.Page.ViewPage == "BudgetYearDistribution.aspx" && GetStateValue("BUDGET_ANALYSIS_KEY") != null)
					{
						base.SetControlValue("ebBudgetAnalysisID", (int)GetStateValue("BUDGET_ANALYSIS_KEY"));
					}
					if (base.Page.ViewPage == "NextFromBudgetYearDistribution.aspx")
					{
						// Any exception from the base load or LoadChart is shown in an error box,
						// and the result held at that point is returned.
						result = LoadChart();
					}
				}
			}
			catch (Exception e)
			{
				base.OpenErrorBox(e);
			}
			return result;
		}

		public override Result InitView()
		{
			Result result = Result.Success;
			base.SetViewPage(base.PagePath + "/" + m_Page);
			return result;
		}

		public Result InitView(int intKey)
		{
			Result result = Result.Success;
			// Only keys above 1 are saved, so 0 or 1 leaves any earlier stored key in place; the
			// view is set either way.
			if (intKey > 1)
			{
				SaveStateValue("BUDGET_ANALYSIS_KEY", intKey);
			}
			result = InitView();
			return result;
		}

		protected override void CleanUpStateSettings()
		{
			ClearStateValue("BUDGET_ANALYSIS_KEY");
			ClearStateValue("SCALE_VALUE");
			ClearStateValue("UOM");
			ClearStateValue("HT_AREA");
			ClearStateValue("HT_LENGTH");
			base.CleanUpStateSettings();
		}

		public Result OnSelectScaleValue()
		{
			Result result = Result.Success;
			string scaleValue = (string)GetControlValue("ddbScaleValues");
			// Only Length and Area carry units: the list is cleared, refilled from configuration
			// and reset to the blank "0" entry. For other scales it is hidden.
			if (scaleValue == "Length" || scaleValue == "Area")
			{
				result = SetControlAttribute("ddbUnitOfMeasure", "Visible", true);
				if (result.IsSuccess)
				{
					// Clearing first stops options piling up when the scale is changed more than
					// once.
					base.Page.AddCommand(new CmdClearDropDownBox("ddbUnitOfMeasure"));
					LoadUnitOfMeasure(scaleValue);
					SetControlValue("ddbUnitOfMeasure", "0");
				}
			}
			else
			{
				result = SetControlAttribute("ddbUnitOfMeasure", "Visible", false);
			}
			return result;
		}

		private Result LoadUnitOfMeasure(string sScaleValue)
		{
			Result result = Result.Success;
			XmlNodeList nodeList = null;
			result = LoadXML(sScaleValue, out nodeList);
			// When the scale is neither Length nor Area, nodeList stays null; the only caller
			// passes just those two.
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				// The blank option's value "0" is what OnNextClick treats as no unit chosen.
				base.Page.AddCommand(new CmdAddDropDownSelection("ddbUnitOfMeasure", "", "0"));
				string name;
				string value;
				foreach (XmlNode node in nodeList)
				{
					// Option text is the raw config name attribute, not the localized name stored
					// in the state tables.
					name = node.Attributes["name"].Value;
					value = node.Attributes["value"].Value;
					base.Page.AddCommand(new CmdAddDropDownSelection(base.GetDecoratedName("ddbUnitOfMeasure"), name, value));
				}
			}
			return result;
		}

		private Result LoadXML(string sScaleValue, out XmlNodeList nodeList)
		{
			Result result = Result.Success;
			Hashtable htArea = null;
			Hashtable htLength = null;
			nodeList = null;
			// New tables are made only when neither is in state; otherwise the stored ones are
			// emptied, so both are rebuilt from the file on every call.
			if (GetStateValue("HT_AREA") == null && GetStateValue("HT_LENGTH") == null)
			{
				htArea = new Hashtable();
				htLength = new Hashtable();
			}
			else
			{
				htArea = (Hashtable)GetStateValue("HT_AREA");
				htLength = (Hashtable)GetStateValue("HT_LENGTH");
				htArea.Clear();
				htLength.Clear();
			}
			string name = "AssetManagement.config";
			string appPath = ServerApplication.SysConfig.ApplicationPath;
			// Adds a trailing backslash so the file name joins cleanly, e.g. "C:\App" becomes
			// "C:\App\AssetManagement.config".
			if (!appPath.EndsWith("\\"))
			{
				appPath += "\\";
			}
			XmlDocument doc = null;
			result = XmlUtils.LoadXMLDomFromFile(appPath + name, ref doc);
			if (result.IsSuccess)
			{
				XmlNodeList areaNodeList = doc.SelectNodes("//MEASUREMENTS/AREA/UNITSOFMEASURE/UOM");
				string areaName;
				string areaValue;
				foreach (XmlNode areaNode in areaNodeList)
				{
					areaValue = areaNode.Attributes["value"].Value;
					areaName = global::Welririx.AssetManagement.AssetUnitsOfMeasure.GetLocalizedUOMName("AREA", areaNode.Attributes["name"].Value);
					// Units with an empty localized name are left out; Hashtable.Add throws if two
					// nodes share a value attribute.
					if (areaName != "")
					{
						htArea.Add(areaValue, areaName);
					}
				}
				XmlNodeList lengthNodeList = doc.SelectNodes("//MEASUREMENTS/LENGTH/UNITSOFMEASURE/UOM");
				string lengthName;
				string lengthValue;
				foreach (XmlNode lengthNode in lengthNodeList)
				{
					lengthValue = lengthNode.Attributes["value"].Value;
					lengthName = global::Welririx.AssetManagement.AssetUnitsOfMeasure.GetLocalizedUOMName("LENGTH", lengthNode.Attributes["name"].Value);
					if (lengthName != "")
					{
						htLength.Add(lengthValue, lengthName);
					}
				}
				// Both tables are saved whatever scale was asked for, because LoadChart and
				// SetupChart read both.
				SaveStateValue("HT_AREA", htArea);
				SaveStateValue("HT_LENGTH", htLength);
				if (sScaleValue == "Length")
				{
					nodeList = lengthNodeList;
				}
				else if (sScaleValue == "Area")
				{
					nodeList = areaNodeList;
				}
			}
			return result;
		}

		public Result OnNextClick()
		{
			Result result = Result.Success;
			bool bValid = true;
			string scaleValue = "";
			int intBudgetAnalysisKey = 0;
			// If the page's own control validation fails, nothing is saved and Success is
			// returned.
			if (base.ValidatePageControls())
			{
				intBudgetAnalysisKey = Converter.CastToInt(GetControlValue("ebBudgetAnalysisID"));
				IBudgetAnalysis budgetAnalysis = (IBudgetAnalysis)NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysis");
				budgetAnalysis.BudgetAnalysisKey = intBudgetAnalysisKey;
				result = budgetAnalysis.LoadByKey();
				// The key is saved even when no analysis has it, so the entered value is kept in
				// state.
				SaveStateValue("BUDGET_ANALYSIS_KEY", intBudgetAnalysisKey);
				string sId;
				// Each later check runs only while bValid holds, so a click shows at most one
				// message.
				if (result.IsSuccess && result.IsNoDataFound)
				{
					bValid = false;
					sId = "InvalidBudgetAnalysisKey";
					base.SetValidationMessage("ebBudgetAnalysisID", base.LoadLocalString(sId, new string[]
					{
						sId
					}));
				}
				if (bValid)
				{
					scaleValue = (string)GetControlValue("ddbScaleValues");
					if (scaleValue == "")
					{
						bValid = false;
						sId = "ScaleValueRequired";
						base.SetValidationMessage("ddbScaleValues", base.LoadLocalString(sId, new string[]
						{
							sId
						}));
					}
					else
					{
						SaveStateValue("SCALE_VALUE", scaleValue);
					}
				}
				if (bValid && (scaleValue == "Length" || scaleValue == "Area"))
				{
					string sUnitOfMeasure = (string)GetControlValue("ddbUnitOfMeasure");
					// "0" is the blank option added by LoadUnitOfMeasure.
					if (sUnitOfMeasure == "0")
					{
						bValid = false;
						sId = "UOMRequired";
						base.SetValidationMessage("ddbUnitOfMeasure", base.LoadLocalString(sId, new string[]
						{
							sId
						}));
					}
					else
					{
						SaveStateValue("UOM", sUnitOfMeasure);
					}
				}
				// Length and Area scales also require HasSameAssetType to find a single asset type
				// across the analysis's results.
				if (bValid && (scaleValue == "Length" || scaleValue == "Area") && !this.HasSameAssetType(intBudgetAnalysisKey))
				{
					bValid = false;
					sId = "NotSameAssetType";
					base.OpenMessageBox(base.LoadLocalString(sId, new string[]
					{
						sId
					}));
				}
				// result still holds LoadByKey's outcome, so a failed load keeps the input view
				// and returns that failure.
				if (bValid && result.IsSuccess)
				{
					result = base.SetViewPage(base.PagePath + "/" + m_ViewChart);
				}
			}
			return result;
		}

		public Result OnPreviousClick()
		{
			Result result = Result.Success;
			result = base.SetViewPage(base.PagePath + "/" + m_Page);
			return result;
		}

		private Result LoadChart()
		{
			Result result = Result.Success;
			// One-element arrays passed by ref; the loops below use whatever lengths they hold
			// after the report call.
			double[,] dataValues = new double[1, 1];
			string[] XLabelValues = new string[1];
			// OnNextClick saves these values before switching to this view, and LoadXML saved the
			// two tables.
			int intBudgetAnalysisKey = (int)GetStateValue("BUDGET_ANALYSIS_KEY");
			string scaleValue = (string)GetStateValue("SCALE_VALUE");
			Hashtable htArea = (Hashtable)GetStateValue("HT_AREA");
			Hashtable htLength = (Hashtable)GetStateValue("HT_LENGTH");
			string uom = (string)GetStateValue("UOM");
			// Without this control, no chart is built and Success is returned.
			ChartControl cacOverall = (ChartControl)base.FindControl("BudgetYearDistributionChart");
			if (cacOverall != null)
			{
				BarChart bcOverall = new BarChart();
				cacOverall.Chart = bcOverall;
				// Two series are added before SetupChart labels Items[0] and Items[1]. Data
				// columns index these items, so more than two columns would run past them.
				bcOverall.Items.Add(new BarChart.BarChartItem());
				bcOverall.Items.Add(new BarChart.BarChartItem());
				this.SetupChart(scaleValue, bcOverall);
				IBudgetAnalysis budgetAnalysis = (IBudgetAnalysis)NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysis");
				budgetAnalysis.BudgetAnalysisKey = intBudgetAnalysisKey;
				budgetAnalysis.LoadByKey();
				result = budgetAnalysis.GetBudgetYearDistributionReportData(htArea, htLength, uom, scaleValue, ref dataValues, ref XLabelValues);
				if (result.IsSuccess)
				{
					for (int i = 0; i < XLabelValues.Length; i++)
					{
						string XAxisValue = XLabelValues[i];
						bcOverall.XLabels.Add(XAxisValue);
					}
					// Rows are X positions and columns are series: a 3x2 array adds three values
					// to each of the two series, one per X label.
					for (int j = 0; j < dataValues.GetLength(0); j++)
					{
						for (int k = 0; k < dataValues.GetLength(1); k++)
						{
							bcOverall.Items[k].Values.Add(dataValues[j, k]);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sets localized chart, axis and series titles. The Y title gets a unit name for Length
		/// and Area, and Cost switches on currency formatting.
		/// </summary>
		private void SetupChart(string sScaleValue, BarChart ch)
		{
			string yAxisTitle = "";
			string sXAxisTitle = "XAxisTitle";
			string sGraphTitle = "GraphTitle";
			object oUOM = GetStateValue("UOM");
			Hashtable htArea = (Hashtable)GetStateValue("HT_AREA");
			Hashtable htLength = (Hashtable)GetStateValue("HT_LENGTH");
			string sActFundedOnTime;
			string sActFundedLate;
			// An unmatched scale leaves the title key empty, which is still passed to
			// LoadLocalString.
			switch (sScaleValue)
			{
			case "Count":
				yAxisTitle = "CountLabel";
				break;
			case "Length":
				yAxisTitle = "LengthLabel";
				break;
			case "Area":
				yAxisTitle = "AreaLabel";
				break;
			case "Cost":
				yAxisTitle = "CostLabel";
				break;
			}
			ch.Title = base.LoadLocalString(sGraphTitle, new string[]
			{
				sGraphTitle
			});
			ch.XLabel = base.LoadLocalString(sXAxisTitle, new string[]
			{
				sXAxisTitle
			});
			yAxisTitle = base.LoadLocalString(yAxisTitle, new string[]
			{
				yAxisTitle
			});
			if (sScaleValue == "Length")
			{
				string sUOM = "Feet";
				// "Feet" is used when the stored unit is empty or "Feet"; otherwise the unit value
				// is looked up in the length table, giving null if absent.
				if ((string)oUOM != "" && (string)oUOM != "Feet")
				{
					sUOM = (string)oUOM;
					sUOM = (string)htLength[sUOM];
				}
				yAxisTitle = yAxisTitle + " In " + sUOM;
			}
			else if (sScaleValue == "Area")
			{
				string sUOM = "Square Feet";
				// Same rule as Length, with "Square Feet" and the area table.
				if ((string)oUOM != "" && (string)oUOM != "Square Feet")
				{
					sUOM = (string)oUOM;
					sUOM = (string)htArea[sUOM];
				}
				yAxisTitle = yAxisTitle + " In " + sUOM;
			}
			else if (sScaleValue == "Cost")
			{
				// Cost values are shown as currency and the Y title carries no unit.
				ch.VisualSettings.IsCurrency = true;
			}
			ch.YLabel = yAxisTitle;
			sActFundedOnTime = "ActFundedOnTime";
			sActFundedLate = "ActFundedLate";
			ch.Items[0].Label = base.LoadLocalString(sActFundedOnTime, new string[]
			{
				sActFundedOnTime
			});
			ch.Items[1].Label = base.LoadLocalString(sActFundedLate, new string[]
			{
				sActFundedLate
			});
		}

		public Result OnSelectBudgetAnalysis()
		{
			Result result = Result.Success;
			// Opens the picker popup; ReturnFromBudgetAnalysis receives what it returns.
			result += base.CallChildApplet("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisPopupApplet", new EventDelegate(this.ReturnFromBudgetAnalysis), new object[0]);
			return result;
		}

		public Result ReturnFromBudgetAnalysis(params object[] objs)
		{
			Result result = Result.Success;
			// Only a GridState first argument is handled; anything else leaves the key box
			// unchanged.
			if (objs != null && objs.Length > 0 && objs[0] is GridState)
			{
				GridState gsInstance = (GridState)objs[0];
				foreach (GridState.GridRow row in gsInstance.SelectedRows)
				{
					foreach (GridState.GridCell cell in row.Cells)
					{
						// Stops at each selected row's BudgetAnalysisKey cell, so with several
						// rows the last row's key stays in the box.
						if (cell.Column.Bind != null && cell.Column.Bind.ToString().Length > 0 && cell.Column.Bind.ToString() == "BudgetAnalysisKey")
						{
							int intKey = Converter.CastToInt(cell.Value);
							base.SetControlValue("ebBudgetAnalysisID", intKey);
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Loads all results of the analysis and compares each one's asset type with the first
		/// result's.
		/// </summary>
		private bool HasSameAssetType(int intBudgetAnalysisKey)
		{
			Result result = Result.Success;
			bool bSameAssetType = true;
			int intAssetType = 0;
			IBudgetAnalysisResultCollection budgetAnalysisResults = (IBudgetAnalysisResultCollection)NewComponent("Welririx.AssetManagement.AssetAnalysis.BudgetAnalysisResultCollection");
			budgetAnalysisResults.BudgetAnalysis = intBudgetAnalysisKey;
			result = budgetAnalysisResults.Load();
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				// The reference type is read from the first result's navigation properties. Each
				// result is then reloaded by key through its needs analysis result and segment.
				intAssetType = budgetAnalysisResults[0].NeedsAnalysisResult.NeedsAnalysisSegment.Asset.AssetType.AssetType;
				foreach (IBudgetAnalysisResult budgetAnalysisResult in budgetAnalysisResults)
				{
					int intNARKey = budgetAnalysisResult.NeedsAnalysisResult.NeedsAnalysisResultKey;
					INeedsAnalysisResult nar = (INeedsAnalysisResult)NewComponent("Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisResult");
					if (nar != null)
					{
						nar.NeedsAnalysisResultKey = intNARKey;
						result = nar.LoadByKey();
						// A result or segment that fails to load or is not found is skipped and
						// does not count as a mismatch.
						if (result.IsSuccess && !result.IsNoDataFound)
						{
							int intNASKey = nar.NeedsAnalysisSegment.NeedsAnalysisSegmentKey;
							INeedsAnalysisSegment nas = (INeedsAnalysisSegment)NewComponent("Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisSegment");
							nas.NeedsAnalysisSegmentKey = intNASKey;
							result = nas.LoadByKey();
							if (result.IsSuccess && !result.IsNoDataFound)
							{
								int intTempAssetType = nas.Asset.AssetType.AssetType;
								// The first differing type ends the scan with false; an analysis
								// with no results counts as one type.
								if (intTempAssetType != intAssetType)
								{
									bSameAssetType = false;
									break;
								}
							}
						}
					}
				}
			}
			return bSameAssetType;
		}
	}
}
