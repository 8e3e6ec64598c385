/*
 * Drives a two-page report flow: a selection page where the user picks a needs analysis, a scale
 * and, for Length or Area, a unit of measure, then a page that draws a bar chart. The pages share
 * their choices through the state values NEED_ANALYSIS_ID, SCALE_VALUE, UOM, HT_AREA and
 * HT_LENGTH. OnSelectScaleValue fills the unit drop-down and stores the unit-name tables from the
 * config file. OnNextClick checks the inputs, saves them and switches to the chart page.
 * InitialLoad on that page then calls LoadChart, which reads everything back from state.
 */
namespace Welririx.AssetManagement.AssetAnalysis
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.MenuBars;
	using Welririx.UI.Web.Controls.Charts;
	using Welririx.AssetManagement;
	using System.Collections;
	using System.Xml;

	public class TargetYearDistributionApplet : VisualApplet
	{
		/// <summary>
		/// Both paths are appended to PagePath; InitialLoad tells the pages apart by comparing
		/// ViewPage with the bare file names.
		/// </summary>
		private const string m_Page = "Reports/TargetYearDistribution.aspx";
		private const string m_ViewChart = "Reports/NextFromTargetYearDistribution.aspx";

		protected override Result SetDefaultValues() 
		{
			return base.SetDefaultValues();
		}

		/// <summary>
		/// Chooses its work by the current page: the selection page only pre-fills the ID box, and
		/// the chart page builds the chart. If an exception escapes, it is shown in an error box
		/// and the result keeps its earlier value, which is Success unless LoadChart had already
		/// returned.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				if(Page.ViewPage == "TargetYearDistribution.aspx")
				{
					// The ID comes from InitView(int) or from an earlier OnNextClick, so going
					// back to this page shows the last analysis used.
					if (this.GetStateValue("NEED_ANALYSIS_ID") != null) 
					{
						this.SetControlValue("ebNeedsAnalysisID", this.GetStateValue("NEED_ANALYSIS_ID"));
					}
				}
				if(Page.ViewPage == "NextFromTargetYearDistribution.aspx")
				{
					result = LoadChart();
				}			
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		public override Result InitView()
		{
			Result result = Result.Success;
			SetViewPage(PagePath + "/" + m_Page);
			return result;
		}

		/// <summary>
		/// Only keys above 1 are stored. For example, InitView(5) saves 5, while InitView(1) or
		/// InitView(0) leaves any earlier stored ID in place before the view is opened.
		/// </summary>
		public Result InitView(int intNAKey)
		{
			Result result = Result.Success;	
			if (intNAKey > 1) {
				SaveStateValue("NEED_ANALYSIS_ID", intNAKey);
			}
			result = InitView();
			return result;
		}

		/// <summary>
		/// Removes every state key this applet writes, so a later run does not pick up an old
		/// analysis, scale, unit or unit table.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			ClearStateValue("NEED_ANALYSIS_ID");
			ClearStateValue("SCALE_VALUE");
			ClearStateValue("UOM");
			ClearStateValue("HT_AREA");
			ClearStateValue("HT_LENGTH");
			base.CleanUpStateSettings();
		}

		// **********************************************
		// Handle user's click events
		// **********************************************

		public Result OnPreviousClick()
		{
			return SetViewPage(PagePath + "/" + m_Page);
		}
		
		/// <summary>
		/// Runs its checks in order, each guarded by valid, so the first failure skips the rest.
		/// The lookup result is carried to the end: if LoadByKey fails outright, the page stays put
		/// and that failing result is returned.
		/// </summary>
		public Result OnNextClick()
		{
			Result result = Result.Success;
			bool valid = ValidatePageControls();
			string sScaleValue = "";
			int intNAKey = 0;

			//Validate all the controls in the page.
			if(valid)
			{		
				intNAKey = Converter.CastToInt(GetControlValue("ebNeedsAnalysisID"));
				INeedsAnalysis objNeedsAnalysis = (INeedsAnalysis) NewComponent( "Welririx.AssetManagement.AssetAnalysis.NeedsAnalysis" );
				objNeedsAnalysis.NeedsAnalysisKey = intNAKey;
				result = objNeedsAnalysis.LoadByKey();
				// The key is stored even when the lookup then reports no data.
				this.SaveStateValue("NEED_ANALYSIS_ID", intNAKey);

				// A lookup that succeeds but finds nothing is the only case reported on the ID
				// field itself.
				if(result.IsSuccess && result.IsNoDataFound)
				{
					valid = false;
					string sMessageId = "InvalidNeedsAnalysisKey";
					SetValidationMessage("ebNeedsAnalysisID", LoadLocalString(sMessageId, sMessageId));
				}
			}
			if(valid)
			{
				// An empty string means no scale was picked.
				sScaleValue = (string)GetControlValue("ddbScaleValues");
				if(sScaleValue == "")
				{
					valid = false;
					string sMessageId = "ScaleValueRequired";
					SetValidationMessage("ddbScaleValues", LoadLocalString(sMessageId, sMessageId));
				}
				else
				{
					this.SaveStateValue("SCALE_VALUE", sScaleValue);
				}
			}
			if(valid)
			{
				if(sScaleValue == "Length" || sScaleValue == "Area")
				{
					string sUnit = (string)GetControlValue("ddbUnitOfMeasure");
					// "0" is the value of the blank first entry that LoadUnitOfMeasure adds, so
					// leaving it selected counts as no unit.
					if(sUnit == "0")
					{
						valid = false;
						string sMessageId = "UOMRequired";
						SetValidationMessage("GroupBox1", LoadLocalString(sMessageId, sMessageId));
					}
					else
					{
						this.SaveStateValue("UOM", sUnit);
					}
				}
			}
			if(valid)
			{
				if(sScaleValue == "Length" || sScaleValue == "Area")
				{
					// A mixed set of asset types is reported in a message box rather than as a
					// field message, and only for Length and Area.
					if( !HasSameAssetType(intNAKey) )
					{
						valid = false;
						string sMessageId = "NotSameAssetType";
						OpenMessageBox( LoadLocalString(sMessageId, sMessageId) );
					}
				}
			}
			if (valid && result.IsSuccess)
			{
				result = SetViewPage(PagePath + "/" + m_ViewChart);
			}
			return result;
		}

		/// <summary>
		/// Reads the state saved by OnNextClick and LoadXML; the int cast needs NEED_ANALYSIS_ID to
		/// be present. The two arrays are placeholders that the report call replaces through ref.
		/// </summary>
		private Result LoadChart()
		{
			Result result = Result.Success;
			ChartControl cht = (ChartControl)FindControl("TargetYearDistributionChart");
			if( cht != null )
			{
				double[,] dValues = new double[1,1];
				string[] sLabels = new string[1];
				int intNAKey = (int)this.GetStateValue("NEED_ANALYSIS_ID");
				string sScaleValue = (string)this.GetStateValue("SCALE_VALUE");
				string sUOM = (string)this.GetStateValue("UOM");
				Hashtable htArea = (Hashtable)this.GetStateValue("HT_AREA");
				Hashtable htLength = (Hashtable)this.GetStateValue("HT_LENGTH");

				BarChart TargetYearBarChart = new BarChart();
				cht.Chart = TargetYearBarChart;
				// Only one series is added, so the report data is expected to have a second
				// dimension of 1.
				TargetYearBarChart.Items.Add(new BarChart.BarChartItem());
				
				string sUnit = (string)this.GetStateValue("UOM");
				this.SetupChartFormat(sScaleValue, sUnit, TargetYearBarChart);				

				INeedsAnalysis objNeedsAnalysis = (INeedsAnalysis) NewComponent( "Welririx.AssetManagement.AssetAnalysis.NeedsAnalysis" );
				objNeedsAnalysis.NeedsAnalysisKey = intNAKey;
				objNeedsAnalysis.LoadByKey();

				result = objNeedsAnalysis.GetTargetYearDistributionReportData(htArea, htLength, sUOM, sScaleValue, ref dValues, ref sLabels);
				
				if(result.IsSuccess)
				{
					foreach (string s in sLabels) 
					{
						TargetYearBarChart.XLabels.Add(s);
					}

					// Row i of dValues gives one bar per label. For example, a 3x1 array adds
					// three values to Items[0], matching three labels.
					for(int i=0;i<dValues.GetLength(0); i++) 
					{			
						for(int j=0; j<dValues.GetLength(1); j++) 
						{
							TargetYearBarChart.Items[j].Values.Add( dValues[i,j] );
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The title and x-axis label are localized, and the y-axis shows the raw scale name. The
		/// series label is localized by scale, and for Length and Area it gets " In " plus a unit
		/// name. An unmatched scale leaves an empty label key.
		/// </summary>
		private void SetupChartFormat(string sScaleValue, string sUnit, BarChart ch)
		{	
			string sTitle = "GraphTitle";
			string sXLabel = "Year";
			string sItemLabel = "";
			object uom = this.GetStateValue("UOM");
			Hashtable htArea = (Hashtable)this.GetStateValue("HT_AREA");
			Hashtable htLength = (Hashtable)this.GetStateValue("HT_LENGTH");
			
			switch(sScaleValue) 
			{
				case "Count":
					sItemLabel = "CountLabel";
					break;
				case "Length":
					sItemLabel = "LengthLabel";
					break;
				case "Area":
					sItemLabel = "AreaLabel";
					break;
				case "Cost":
					sItemLabel = "CostLabel";
					break;
			}
			ch.Title = LoadLocalString(sTitle, sTitle);
			ch.XLabel = LoadLocalString(sXLabel, sXLabel);
			ch.YLabel = sScaleValue;
			sItemLabel = LoadLocalString(sItemLabel, sItemLabel);

			if(sScaleValue == "Length")
			{
				string uomName = "Feet";
				// An empty unit or "Feet" keeps the default; any other value is looked up in
				// HT_LENGTH. A value missing from the table gives null, which leaves the label
				// ending in " In ".
				if((string)uom != "" && (string)uom != "Feet" )
				{
					uomName = (string)uom;
					uomName = (string)htLength[uomName];
				}
				sItemLabel = sItemLabel + " In " + uomName;
			}
			else if(sScaleValue =="Area")
			{
				string uomName = "Square Feet";
				if((string)uom != "" && (string)uom != "Square Feet" )
				{
					uomName = (string)uom;
					uomName = (string)htArea[uomName];
				}
				sItemLabel = sItemLabel + " In " + uomName;
			}
			else if(sScaleValue == "Cost")
			{
				// Cost has no unit suffix; the values are formatted as money instead.
				ch.VisualSettings.IsCurrency = true;
			}

			ch.Items[0].Label = sItemLabel;
		}

		/// <summary>
		/// Queues page commands that add the unit choices: first a blank entry with value "0", then
		/// one entry per config node. Nothing is added if the config fails to load.
		/// </summary>
		private Result LoadUnitOfMeasure(string sScaleValue)
		{
			Result result = Result.Success;
			XmlNodeList uomNodeList = null;
			result = LoadXML(sScaleValue, out uomNodeList);
			if(result.IsSuccess && !result.IsNoDataFound)
			{
				// add a default value
				Page.AddCommand( new CmdAddDropDownSelection( "ddbUnitOfMeasure", "", "0" ) );
				foreach (XmlNode node in uomNodeList)
				{
					string nodeName = node.Attributes["name"].Value;
					string nodeValue = node.Attributes["value"].Value;
					Page.AddCommand( new CmdAddDropDownSelection( "ddbUnitOfMeasure", nodeName, nodeValue ) );					
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the AREA and LENGTH unit lists from AssetManagement.config under the application
		/// path. Both lists are turned into value-to-localized-name tables, and both are saved,
		/// since the chart page needs either one. Entries whose localized name is empty are
		/// skipped. Hashtable.Add throws on a repeated value. nodeList stays null for any scale
		/// other than Length or Area.
		/// </summary>
		private Result LoadXML(string sScaleValue, out XmlNodeList nodeList)
		{
			Result result = Result.Success;	
			Hashtable htArea = null;
			Hashtable htLength = null;
			nodeList = null;
		
			// New tables are made only when neither is in state; otherwise the stored ones are
			// emptied and refilled before being saved again.
			if( this.GetStateValue("HT_AREA") == null && this.GetStateValue("HT_LENGTH") == null ) {
				htArea = new Hashtable();
				htLength = new Hashtable();
			}
			else {
				htArea = (Hashtable)this.GetStateValue("HT_AREA");
				htLength = (Hashtable)this.GetStateValue("HT_LENGTH");
				htArea.Clear();
				htLength.Clear();
			}
			string configFile = "AssetManagement.config";
			string assetMgmtConfigPath = ServerApplication.SysConfig.ApplicationPath;
			if( ! assetMgmtConfigPath.EndsWith("\\") )
			{
				assetMgmtConfigPath += "\\";
			}
			XmlDocument xmldoc = null ;

			result = XmlUtils.LoadXMLDomFromFile( assetMgmtConfigPath + configFile, ref xmldoc ) ;
			if( result.IsSuccess )		
			{
				XmlNodeList areaNodeList = xmldoc.SelectNodes("//MEASUREMENTS/AREA/UNITSOFMEASURE/UOM");
				foreach (XmlNode node in areaNodeList)
				{
					string nodeValue = node.Attributes["value"].Value;
					string nodeName = AssetUnitsOfMeasure.GetLocalizedUOMName( "AREA", node.Attributes["name"].Value );
					if( nodeName != "" ) 
					{
						htArea.Add(nodeValue, nodeName);
					}
				}
				XmlNodeList lenNodeList = xmldoc.SelectNodes("//MEASUREMENTS/LENGTH/UNITSOFMEASURE/UOM");
				foreach (XmlNode node in lenNodeList)
				{
					string nodeValue = node.Attributes["value"].Value;
					string nodeName = AssetUnitsOfMeasure.GetLocalizedUOMName( "LENGTH", node.Attributes["name"].Value );
					if( nodeName != "" ) 
					{
						htLength.Add(nodeValue, nodeName);
					}
				}
				this.SaveStateValue("HT_AREA", htArea);
				this.SaveStateValue("HT_LENGTH", htLength);

				if( sScaleValue == "Length" ) 
				{
					nodeList = lenNodeList;
				}
				else if( sScaleValue == "Area" ) 
				{
					nodeList = areaNodeList;
				}
			}
			return result;
		}

		/// <summary>
		/// Shows the unit drop-down only for Length and Area, then clears it, refills it and
		/// selects the blank "0" entry. Other scales hide it. Results are combined with +=.
		/// </summary>
		public Result OnSelectScaleValue()
		{
			Result result = Result.Success;
			string sScaleValue = (string)GetControlValue("ddbScaleValues");
			if(sScaleValue == "Length" || sScaleValue == "Area")
			{
				result = SetControlAttribute("ddbUnitOfMeasure", "Visible", true);
				if( result.IsSuccess ) 
				{
					Page.AddCommand(new CmdClearDropDownBox("ddbUnitOfMeasure"));
					result += this.LoadUnitOfMeasure(sScaleValue);
					SetControlValue("ddbUnitOfMeasure", "0");
				}
			}
			else
			{
				result = SetControlAttribute("ddbUnitOfMeasure", "Visible", false);
			}
			return result;
		}

		/// <summary>
		/// Compares every segment's asset type with the first segment's. It returns true when the
		/// collection can't be created, the load fails or there are no segments. For example, types
		/// 3, 3, 5 give false at the third segment.
		/// </summary>
		private bool HasSameAssetType(int intNAKey)
		{
			Result result = Result.Success;
			bool bSameAssetType = true;

			INeedsAnalysisSegmentCollection objNeedsAnalysisSegmentCollection = (INeedsAnalysisSegmentCollection) NewComponent( "Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisSegmentCollection" );
			if(objNeedsAnalysisSegmentCollection != null) 
			{
				objNeedsAnalysisSegmentCollection.NeedsAnalysis = intNAKey;
				result = objNeedsAnalysisSegmentCollection.Load();
				if(result.IsSuccess && !result.IsNoDataFound) 
				{
					int iAssetType = objNeedsAnalysisSegmentCollection[0].Asset.AssetType.AssetType;
					foreach(INeedsAnalysisSegment objNeedsAnalysisSegment in objNeedsAnalysisSegmentCollection) 
					{
						if( iAssetType != objNeedsAnalysisSegment.Asset.AssetType.AssetType ) 
						{
							bSameAssetType = false;
							break;
						}
					}
				}
			}
			return bSameAssetType;
		}


		public Result OnSelectNeedsAnalysis()
		{
			Result result = Result.Success;

			// Opens the needs-analysis popup; when it closes, ReturnFromNeedsAnalysis receives
			// what the popup returns.
			result += this.CallChildApplet(	"Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisPopupApplet", 
											new EventDelegate( ReturnFromNeedsAnalysis ),
											false );

			return result;
		}

		public Result ReturnFromNeedsAnalysis(params object[] objs)
		{
			Result result = Result.Success;
			// Only a GridState as the first argument is used; anything else is ignored and Success
			// is returned.
			if(objs != null && objs.Length >0 && objs[0] is GridState)
			{
				GridState gs = (GridState)objs[0];
				foreach(GridState.GridRow gr in gs.SelectedRows)
				{	
					foreach(GridState.GridCell gc in gr.Cells)
					{
						// Copies the NeedsAnalysisKey cell into the ID box. If several rows are
						// selected, the last one wins.
						if (gc.Column.Bind != null && gc.Column.Bind.ToString() == "NeedsAnalysisKey") 
						{
							SetControlValue("ebNeedsAnalysisID", Converter.CastToInt(gc.Value));
						}
					}
				}	
			}
			return result;
		}
	}
}
