/*
 * Runs a two-page report: a criteria page where the user picks an asset type, an asset group, a
 * scale value, a unit of measure, an inspection index and a deteriorated flag, and a chart page
 * that draws a present-condition bar chart. The two pages share the criteria only through named
 * state values. OnNextClick validates the inputs in a fixed order, saves each accepted one to
 * state and then switches to the chart view. On that view InitialLoad calls LoadChart, which reads
 * the state back and asks the asset group component for the data. Unit-of-measure lists come from
 * AssetManagement.config, and LoadXML also saves value-to-name tables that SetupChart uses for the
 * axis label.
 */
namespace Welririx.AssetManagement.AssetAnalysis
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Analytic;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Charts;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.SearchLookups;
using Welririx.AssetManagement;

public class PresentConditionApplet : VisualApplet
{
	#region Control constants
	/// <summary>
	/// Keys of localized messages, resolved through LoadLocalString before they are shown.
	/// </summary>
	const string ERROR_ASSETTYPE                    = "Error_SelectAssetType";
	const string ERROR_RECORD                       = "Error_SelectRecord";
	const string ERROR_ASSETTYPEREQD                = "AssetTypeRequired";
	const string ERROR_INVALIDASSETGROUP            = "InvalidAssetGroup";
	const string ERROR_SCALEVALUESREQD              = "ScaleValueRequired";
	const string ERROR_UOMREQD                      = "UOMRequired";
	const string ERROR_INVALIDINDEX					= "InvalidIndex";
    const string ERROR_DETERIORATEDREQD				= "Deteriorated_Required";

	/// <summary>
	/// Codes that the report data call can put in its Result; LoadChart checks each one with
	/// HasCode and shows its own message for each code present.
	/// </summary>
	const long RESULT_INDEX_LOWHIGH_RANGE_ERROR     = 9126999L;
	const long RESULT_INDEX_SOMEDATA_OUTRANGE_ERROR = 9126998L;
	const long RESULT_INDEX_ALLDATA_OUTRANGE_ERROR  = 9126997L;

	const string APPLET_ASSETCONDITIONINDEXINFO		= "Welririx.AssetManagement.AssetConditionIndexInfoApplet";
	const string COMP_ASSETGROUP					= "Welririx.AssetManagement.AssetGroup";
    const string COMP_ASSETINSPINDEX                = "Welririx.AssetManagement.AssetInspectionIndex";

	/// <summary>
	/// Value of the blank first entry that LoadUnitOfMeasure adds to the unit list; OnNextClick
	/// treats a selected "0" as no unit chosen.
	/// </summary>
	const int DEFAULT_UOM                           = 0;

	const string Control_Chart_PresentCondition     = "PresentConditionChart";
	const string Control_EditBox_AssetGroup			= "ebAssetGroupID";
	const string Control_EditBox_Index              = "ebIndex";
    const string Control_DropDownBox_Deteriorated   = "ddbDeteriorated";
	const string Control_DropDownBox_AssetType      = "ddbAssetType";
	const string Control_DropDownBox_UnitOfMeasure  = "ddbUnitOfMeasure";
    const string Control_DropDownBox_ScaleValues = "ddbScaleValues";
    /// <summary>
    /// Only these two scale values use a unit of measure. Most checks compare them ignoring case,
    /// but SetupChart's switch and its == tests need an exact match.
    /// </summary>
    const string Control_DropDownBox_ScaleValues_Area = "Area";
    const string Control_DropDownBox_ScaleValues_Length = "Length";


	/// <summary>
	/// Keys under which the criteria travel from the criteria page to the chart page; every key
	/// must also be listed in StateValues so that cleanup removes it.
	/// </summary>
	const string StateValue_Asset_Type              = "ASSET_TYPE";
	const string StateValue_Asset_Group				= "ASSET_GROUP";
    const string StateValue_Scale_Value = "SCALE_VALUE";
	const string StateValue_Index					= "INDEX";
    const string StateValue_Deteriorated            = "DETERIORATED";
	const string StateValue_UnitOfMeasure			= "UOM";
	const string StateValue_HT_Area					= "HT_AREA";
	const string StateValue_HT_Length				= "HT_LENGTH";

	/// <summary>
	/// InitialLoad compares this bare file name with Page.ViewPage, while SetViewPage is given
	/// PagePath plus the Reports-relative paths below.
	/// </summary>
	const string Page_FromCreateCondition			= "NextFromCreatePresentCondition.aspx";
	const string Page_CreatePresentCondition		= "Reports/CreatePresentCondition.aspx";
	const string Page_ViewChart						= "Reports/NextFromCreatePresentCondition.aspx";
	#endregion

	/// <summary>
	/// Builds a new list on each read; a state key left out here is not removed by
	/// ClearStateValues.
	/// </summary>
	private List<string> StateValues
	{
		get
		{
			List<string> values = new List<string>();
			values.Add( StateValue_Asset_Group );
			values.Add( StateValue_Asset_Type );
            values.Add( StateValue_Deteriorated );
			values.Add( StateValue_HT_Area );
			values.Add( StateValue_HT_Length );
			values.Add( StateValue_Index );
			values.Add( StateValue_Scale_Value );
			values.Add( StateValue_UnitOfMeasure );
			return values;
		}
	}

	protected override Result SetDefaultValues()
	{
        return base.SetDefaultValues();
	}

	protected override Result InitialLoad()
	{
		Result res = Result.Success;
		try
		{
			res = base.InitialLoad();
			if ( res.IsSuccess )
			{
				// Chart page: all criteria are already in state, so only the chart is built.
				if ( base.Page.ViewPage == Page_FromCreateCondition ) //go to chart
				{
                    res = LoadChart();
				}
				else
				{					
                    // Criteria page: put saved selections back into the controls, so that
                    // returning through OnPreviousClick keeps the earlier choices.
                    if (GetStateValue(StateValue_Asset_Group) != null)
						SetControlValue(Control_EditBox_AssetGroup, (string)GetStateValue(StateValue_Asset_Group));
					if (GetStateValue(StateValue_Scale_Value) != null)
					{
                        string scaleValue = (string)GetStateValue(StateValue_Scale_Value);
						DropDownBox ddbScaleValues = (DropDownBox)FindControl(Control_DropDownBox_ScaleValues);
						if (ddbScaleValues != null)
							ddbScaleValues.SelectedValue = scaleValue;

                        // The unit list is rebuilt first, then the saved unit is selected by a
                        // command queued after the add-item commands that LoadUnitOfMeasure
                        // queues, so the item exists when it is selected.
                        if (scaleValue.Equals(Control_DropDownBox_ScaleValues_Area, StringComparison.InvariantCultureIgnoreCase) || scaleValue.Equals(Control_DropDownBox_ScaleValues_Length, StringComparison.InvariantCultureIgnoreCase))
						{
							DropDownBox ddbUnitOfMeasure = (DropDownBox)FindControl(Control_DropDownBox_UnitOfMeasure);
							if (ddbUnitOfMeasure != null)
							{
								ddbUnitOfMeasure.Visible = true;
								LoadUnitOfMeasure(scaleValue);
								if (GetStateValue(StateValue_UnitOfMeasure) != null)
								{
									string uom = (string)GetStateValue(StateValue_UnitOfMeasure);
									Page.AddCommand(new CmdSetDropDownBoxSelectedValue(Control_DropDownBox_UnitOfMeasure, uom));
								}
							}
						}
					}
					// The index box is filled through a queued page command instead of
					// SetControlValue.
					if (GetStateValue(StateValue_Index) != null)
                        Page.AddCommand(new CmdSetControlValue(Control_EditBox_Index, (string)GetStateValue(StateValue_Index)));
                    if (GetStateValue(StateValue_Deteriorated) != null)
					{
                        DropDownBox ddbDeteriorated = (DropDownBox)FindControl(Control_DropDownBox_Deteriorated);
                        if (ddbDeteriorated != null)
                        {
                            // The state holds a bool saved by OnNextClick; either branch sets
                            // "true" or "false", which must match the values of the dropdown
                            // items.
                            bool blnDeteriorated = (bool)GetStateValue(StateValue_Deteriorated);
                            if (blnDeteriorated == true)
                                ddbDeteriorated.SelectedValue = blnDeteriorated.ToString().ToLower();
                            else
                                ddbDeteriorated.SelectedValue = blnDeteriorated.ToString().ToLower();
                        }
					}

					//starting point
					res = LoadAssetTypes();
				}
			}
		}
		catch(Exception ex)
		{
			// An exception is shown in an error box; res keeps whatever value it had when the
			// exception was thrown.
			OpenErrorBox(ex);
		}
		return res;
	}

	/// <summary>
	/// Only switches to the criteria page; controls are filled later by InitialLoad.
	/// </summary>
	public override Result InitView()
	{
		Result res = Result.Success;
        SetViewPage(PagePath + "/" + Page_CreatePresentCondition);

		return res;
	}

	/// <summary>
	/// Seeds the asset group state so that InitialLoad puts it in the group box; only an empty
	/// string is skipped.
	/// </summary>
	public Result InitView(string sAssetGroupId)
	{
		Result res = Result.Success;
		if (sAssetGroupId != "")
		{
			SaveStateValue(StateValue_Asset_Group, sAssetGroupId);
		}

		res = InitView();
		return res;
	}
	
	/// <summary>
	/// Removes this applet's keys before the base cleanup runs.
	/// </summary>
	protected override void CleanUpStateSettings()
	{
        ClearStateValues();
        base.CleanUpStateSettings();
	}

    private void ClearStateValues()
    {
        foreach (string item in StateValues)
        {
            ClearStateValue(item);
        }
    }

	/// <summary>
	/// Blanks the group and index boxes, drops all saved criteria and then applies the base clear
	/// rule; every step's Result is added into one.
	/// </summary>
	public Result ClearForm()
	{
		Result res = Result.Success;
		res += SetControlValueContaining(Control_EditBox_AssetGroup, string.Empty);
		res += SetControlValueContaining(Control_EditBox_Index, string.Empty);
		ClearStateValues();
		res += base.DefaultClearRule();
		return res;
	}

	/// <summary>
	/// A new group ID discards every saved criterion, not just the group.
	/// </summary>
	public Result ChangeGroupIDRule()
	{
		ClearStateValues();
		return Result.Success;
	}

	/// <summary>
	/// Fills the asset type list with a blank entry, then one entry for each purchased type that
	/// has a display name, using the type number as the value. The saved type is stored as an int,
	/// so it is converted to a string before it is selected.
	/// </summary>
	private Result LoadAssetTypes()
	{
		Result res = Result.Success;
		DropDownBox ddbAssetType = (DropDownBox)FindControl( Control_DropDownBox_AssetType );
		if ( ddbAssetType != null )
		{
			IAssetTypeCollection assetTypes = ServerApplication.NewComponent<IAssetTypeCollection>();
			res += assetTypes.Load();

			if (res.IsSuccess)
			{
                IEnumerable<IAssetType> assetTypesArr = assetTypes.PurchasedAssetTypes;

				// The empty value of this entry is what OnNextClick and OnSelectIndex test for
				// "nothing selected".
				ddbAssetType.AddItem(new DropDownItem("", "", null));
				foreach (IAssetType assetType in assetTypesArr)
                {
					if ( !string.IsNullOrEmpty( assetType.FullDisplayName ) )
					{
						DropDownItem item = new DropDownItem( assetType.FullDisplayName, assetType.AssetType.ToString(), null );
						ddbAssetType.AddItem( item );
					}
				}

				if ( GetStateValue( StateValue_Asset_Type ) != null )
				{
					ddbAssetType.SelectedValue = Welririx.Core.Converter.CastToString(GetStateValue(StateValue_Asset_Type));
				}
			}
		}
		return res;
	}

	/// <summary>
	/// Opens the index info child applet with the chosen type number and false, and gets the picked
	/// row back in OnIndexPopupClosed; with no type chosen it shows a message instead.
	/// </summary>
	public Result OnSelectIndex()
	{
		Result res = Result.Success;
		string assetTypeId = (string)GetControlValue(Control_DropDownBox_AssetType);
		if (assetTypeId != "")
		{
			// Values come from LoadAssetTypes as integer strings, so the conversion parses them.
			int assetType = System.Convert.ToInt32(assetTypeId);
			res = res + CallChildApplet(APPLET_ASSETCONDITIONINDEXINFO, new EventDelegate(OnIndexPopupClosed), new object[] { assetType, false });
		}
		else
		{
			res += this.OpenMessageBox(LoadLocalString(ERROR_ASSETTYPE));
		}

		return res;
	}

	/// <summary>
	/// Expects a GridState as the first argument. With several rows selected, each one overwrites
	/// the index box, so the last row wins. An empty selection shows a message. Null arguments, no
	/// arguments or another type change nothing.
	/// </summary>
	public Result OnIndexPopupClosed(params object[] vals)
	{
		Result res = Result.Success;
		if (vals != null && vals.Length > 0)
		{
			if (vals[0] is Welririx.UI.Web.Controls.GridState)
			{
				Welririx.UI.Web.Controls.GridState gs = (Welririx.UI.Web.Controls.GridState)vals[0];
				if (gs.SelectedRows.Count > 0)
				{
					foreach (Welririx.UI.Web.Controls.GridState.GridRow gridRow in gs.SelectedRows)
					{
						// The index text is read by the internal column ID, not by position.
						string sInspectionIndex = (string)gridRow.Cells.GetByInternalColumnID("InspectionIndex").Value;
						SetControlValue(Control_EditBox_Index, sInspectionIndex);
					}
				}
				else
				{
					res += this.OpenMessageBox(LoadLocalString(ERROR_RECORD), CmdShowMessageBox.MessageBoxType.OK);
					return res;
				} 
			}
		}

		return res;
	}

    /// <summary>
    /// Sets the chart title, the X label from the deteriorated flag and the index, the Y label from
    /// the raw scale value, and the label of the first series. It needs ch.Items[0] to exist, which
    /// LoadChart adds first, and it expects the deteriorated state to be set.
    /// </summary>
    private void SetupChart(string sScaleValue, BarChart ch)
    {
        string scaleLabelProperty = "";
        ch.Title = LoadLocalString("GraphTitle");

        object unitOfMeasure = GetStateValue(StateValue_UnitOfMeasure);
        Hashtable htArea = (Hashtable)GetStateValue(StateValue_HT_Area);
        Hashtable htLength = (Hashtable)GetStateValue(StateValue_HT_Length);

        // The case names map to localization keys for the series label.
        switch (sScaleValue)
        {
            case "Percent":
                scaleLabelProperty = "PercentLabel";
                break;
            case "Count":
                scaleLabelProperty = "CountLabel";
                break;
            case Control_DropDownBox_ScaleValues_Length:
                scaleLabelProperty = "LengthLabel";
                break;
            case Control_DropDownBox_ScaleValues_Area:
                scaleLabelProperty = "AreaLabel";
                break;
            case "Age":
                scaleLabelProperty = "AgeLabel";
                break;
            case "Usage":
                scaleLabelProperty = "UsageLabel";
                break;
        }
    	
		bool blnDeteriorating_Type = (bool)GetStateValue(StateValue_Deteriorated);
        string sIndex = (string)GetStateValue(StateValue_Index);
        string sXLabel;
        // Example: deteriorated true and index "PCI" give the localized "Current" followed by " (
        // PCI )".
        if(blnDeteriorating_Type == true)
        {
            sXLabel = "Current";
            ch.XLabel = LoadLocalString(sXLabel) + " ( " +  sIndex + " )";
        }
        else
        {
            sXLabel = "Measured";
            ch.XLabel = LoadLocalString(sXLabel) + " ( " +  sIndex + " )";
        }

		ch.YLabel = sScaleValue;
        scaleLabelProperty = LoadLocalString(scaleLabelProperty);
        ((BarChart.BarChartItem)ch.Items[0]).Label = scaleLabelProperty;

		// With unit "" or "Feet" the label ends in " In Feet"; otherwise the stored unit is a
		// config value code, and htLength turns it into the localized name.
		if (sScaleValue == Control_DropDownBox_ScaleValues_Length)
		{
			string UOM = "Feet";
			if ((string)unitOfMeasure != "" && (string)unitOfMeasure != "Feet")
			{
				UOM = (string)unitOfMeasure;
				UOM = (string)htLength[UOM];
			}

            ((BarChart.BarChartItem)ch.Items[0]).Label = scaleLabelProperty + " In " + UOM;
        }
        else if (sScaleValue == Control_DropDownBox_ScaleValues_Area)
        {
			// Same rule for area: the default is "Square Feet", and any other code is looked up in
			// htArea.
			string UOM = "Square Feet";
			if ((string)unitOfMeasure != "" && (string)unitOfMeasure != "Square Feet")
			{
				UOM = (string)unitOfMeasure;
				UOM = (string)htArea[UOM];
			}

            ((BarChart.BarChartItem)ch.Items[0]).Label = scaleLabelProperty + " In " + UOM;
        }
    }

    /// <summary>
    /// Reads each criterion from state, falling back to 0, "", false or null when it is missing,
    /// and builds a one-series bar chart. It loads the group by ID and fetches the data and X
    /// labels through out parameters, then reports range codes found in the result.
    /// </summary>
    private Result LoadChart()
    {
        Result res = Result.Success;

        // Placeholders only; the report call replaces both through its out parameters.
        double[,] chartData = new double[1, 1];
        string[] xLabels = new string[1];
		int assetType = 0;
		string assetGroup = "";
		string sScaleValue = "";
		string sIndex = "";
        bool blnDeteriorating_Type = false;
        Hashtable htArea = null;
        Hashtable htLength = null;
		string UOM = "";

		if (GetStateValue(StateValue_Asset_Type) != null)
			assetType = (int)GetStateValue(StateValue_Asset_Type);

		if (GetStateValue(StateValue_Asset_Group) != null)
			assetGroup = (string)GetStateValue(StateValue_Asset_Group);

		if (GetStateValue(StateValue_Scale_Value) != null)
			sScaleValue = (string)GetStateValue(StateValue_Scale_Value);

		if (GetStateValue(StateValue_Index) != null)
			sIndex = (string)GetStateValue(StateValue_Index);

        if (GetStateValue(StateValue_Deteriorated) != null)
			blnDeteriorating_Type = (bool)GetStateValue(StateValue_Deteriorated);

		if (GetStateValue(StateValue_HT_Area) != null)
			htArea = (Hashtable)GetStateValue(StateValue_HT_Area);

		if (GetStateValue(StateValue_HT_Length) != null)
			htLength = (Hashtable)GetStateValue(StateValue_HT_Length);

		if (GetStateValue(StateValue_UnitOfMeasure) != null)
			UOM = (string)GetStateValue(StateValue_UnitOfMeasure);

        ChartControl chart = ( ChartControl )FindControl( Control_Chart_PresentCondition );
        if ( chart != null )
        {
            BarChart ch = new BarChart();
            chart.Chart = ch;
            ch.Items.Add( new BarChart.BarChartItem() );
            
            SetupChart( sScaleValue, ch );
            
			// The group must be loaded by ID before it is asked for report data.
			IAssetGroup ag = (IAssetGroup)NewComponent(COMP_ASSETGROUP);
            ag.AssetGroupID = assetGroup;
            ag.LoadByID();
			
			res = ag.GetPresentConditionReportData(htArea, htLength, UOM, assetType, sScaleValue, sIndex, blnDeteriorating_Type, out chartData, out xLabels);

			if(res.IsSuccess)
			{
				foreach (string xlabel in xLabels)
				{
					ch.XLabels.Add(xlabel);
				}

				// Rows become successive values and the column index selects the series, so each
				// column of chartData needs its own entry in ch.Items; only one is added above.
				// Example: 3×1 data adds three values to item 0.
				for (int j = 0; j < chartData.GetLength(0); j++)
				{
					for (int i = 0; i < chartData.GetLength(1); i++)
					{
						ch.Items[i].Values.Add(chartData[j,i]);
					}
				} 
			}
        }
		
		// These checks run even when the chart control was not found, and several messages can
		// appear; sIndex is passed into each message text.
		if (res.HasCode(RESULT_INDEX_LOWHIGH_RANGE_ERROR))
        {
            string msg = "NotSpecifiedLowAndHighRange";
            OpenMessageBox( LoadLocalString(msg, sIndex), CmdShowMessageBox.MessageBoxType.OK );
        }
		
		if (res.HasCode(RESULT_INDEX_SOMEDATA_OUTRANGE_ERROR))
        {
			string msg = "IndexSomeDataAreOutRange";
            OpenMessageBox( LoadLocalString(msg, sIndex), CmdShowMessageBox.MessageBoxType.OK );
        }

		if (res.HasCode(RESULT_INDEX_ALLDATA_OUTRANGE_ERROR))
        {
			string msg = "IndexAllDataAreOutRange";
            OpenMessageBox( LoadLocalString(msg, sIndex), CmdShowMessageBox.MessageBoxType.OK );
        }

		return res;
    }

	/// <summary>
	/// Validates in order: asset type, group, scale value, unit (for Area or Length only), index,
	/// deteriorated flag. Each check runs only if the ones before it passed. Accepted values are
	/// saved right away, so they stay in state even if a later check fails.
	/// </summary>
	public Result OnNextClick()
	{
		Result res = Result.Success;
		bool blnValidated = true;
		int iAssetType = 0;
        string scaleValue = "";

		if (base.ValidatePageControls())
		{
			if ((string)GetControlValue(Control_DropDownBox_AssetType) == "")
			{
				blnValidated = false;
				SetValidationMessage( Control_DropDownBox_AssetType, LoadLocalString(ERROR_ASSETTYPEREQD) );
			}
			else
			{
				// Saved as an int; LoadChart casts this state value back to int.
				iAssetType = Welririx.Core.Converter.CastToInt(GetControlValue(Control_DropDownBox_AssetType));
                SaveStateValue(StateValue_Asset_Type, iAssetType);
			}

			if (blnValidated == true)
			{
				string strAssetGroupID = (string)GetControlValue(Control_EditBox_AssetGroup);
				// An empty group is allowed; then nothing is saved, and any group already in state
				// is kept.
				if (!string.IsNullOrEmpty( strAssetGroupID ) )
				{
					SaveStateValue(StateValue_Asset_Group, strAssetGroupID);

					IAssetGroup assetGroup = (IAssetGroup)NewComponent(COMP_ASSETGROUP);
					if (assetGroup != null)
					{
						assetGroup.AssetGroupID = strAssetGroupID;
						res = assetGroup.LoadByID();
						// A successful load with no data means the ID does not exist.
						if (res.IsSuccess && res.IsNoDataFound)
						{
							blnValidated = false;

							SetValidationMessage( Control_EditBox_AssetGroup, LoadLocalString( ERROR_INVALIDASSETGROUP ) );
						}
					}
				}
			}
            if (blnValidated == true)
			{
                scaleValue = (string)GetControlValue(Control_DropDownBox_ScaleValues);
				if (string.IsNullOrEmpty(scaleValue))
				{
					blnValidated = false;
                    SetValidationMessage(Control_DropDownBox_ScaleValues, LoadLocalString(ERROR_SCALEVALUESREQD));
				}
				else
				{
					SaveStateValue(StateValue_Scale_Value, scaleValue);
				}
			}

            if (blnValidated == true)
			{
                if (scaleValue.Equals(Control_DropDownBox_ScaleValues_Length, StringComparison.InvariantCultureIgnoreCase) || scaleValue.Equals(Control_DropDownBox_ScaleValues_Area, StringComparison.InvariantCultureIgnoreCase))
				{
					string strUOM = (string)GetControlValue(Control_DropDownBox_UnitOfMeasure);
					// "0" is the blank first entry, so picking it counts as no unit.
					if (strUOM == DEFAULT_UOM.ToString())
					{
						blnValidated = false;
						SetValidationMessage( Control_DropDownBox_UnitOfMeasure, LoadLocalString( ERROR_UOMREQD ) );
					}
					else
					{
						SaveStateValue(StateValue_UnitOfMeasure, strUOM);
					}
				}
			}

			if (blnValidated == true)
			{
				// The index is saved before it is checked, so a rejected index still ends up in
				// state.
				string strIndex = Converter.CastToString(GetControlValue(Control_EditBox_Index));
					SaveStateValue(StateValue_Index, strIndex);

                IAssetInspectionIndex oAssetInspIndex = (IAssetInspectionIndex)NewComponent(COMP_ASSETINSPINDEX);
				if (oAssetInspIndex != null)
				{
					oAssetInspIndex.InspectionIndex = strIndex;
					// An index is looked up together with the asset type, so the same text can be
					// valid for one type and not for another.
					oAssetInspIndex.AssetType.AssetType = iAssetType;
					res = oAssetInspIndex.LoadByID();
					if (res.IsSuccess && res.IsNoDataFound)
					{
						blnValidated = false;

						SetValidationMessage( Control_EditBox_Index, LoadLocalString( ERROR_INVALIDINDEX ) );
					}
				}
			}

			if (blnValidated == true)
			{
                if ((string)GetControlValue(Control_DropDownBox_Deteriorated) != "")
				{
                    // The dropdown values "true" and "false" parse with Convert.ToBoolean.
                    bool blnDeteriorated = Convert.ToBoolean(GetControlValue(Control_DropDownBox_Deteriorated));
                    SaveStateValue(StateValue_Deteriorated, blnDeteriorated);
				}
				else
				{
					blnValidated = false;						
                    SetValidationMessage(Control_DropDownBox_Deteriorated, LoadLocalString(ERROR_DETERIORATEDREQD));
				}
			}

			// res here is the last component load result, so a failed load stops the navigation
			// even though every check passed.
			if( blnValidated == true && res.IsSuccess)
			{
				res = SetViewPage(PagePath + "/" + Page_ViewChart); //go to chart page 
			}
		}

		return res;
	}

    /// <summary>
    /// Returns to the criteria page, whose InitialLoad puts back the saved selections.
    /// </summary>
    public Result OnPreviousClick()
    {
        Result res = Result.Success;
        res = res + SetViewPage(PagePath + "/" + Page_CreatePresentCondition);
        return res;
    }
    
    public Result OnSelectScaleValue()
    {
        return ShowHideScaleValue();
    }

    /// <summary>
    /// For Area or Length the unit dropdown is shown, cleared, refilled and reset to the blank "0"
    /// entry. Any other non-empty scale hides it, and an empty scale leaves it as it is.
    /// </summary>
    private Result ShowHideScaleValue()
    {
        Result res = Result.Success;
        string sScaleValue = Convert.ToString(GetControlValue(Control_DropDownBox_ScaleValues));

        if (!string.IsNullOrEmpty(sScaleValue))
        {
            if (sScaleValue.Equals(Control_DropDownBox_ScaleValues_Area, StringComparison.InvariantCultureIgnoreCase) || sScaleValue.Equals(Control_DropDownBox_ScaleValues_Length, StringComparison.InvariantCultureIgnoreCase))
            {
                res = res + SetControlAttribute( Control_DropDownBox_UnitOfMeasure, "Visible", true );
                if (res.IsSuccess)
                {
                    res += Page.AddCommand( new CmdClearDropDownBox( Control_DropDownBox_UnitOfMeasure ) );
                    res = res + LoadUnitOfMeasure( sScaleValue );
                    res += SetControlValue( Control_DropDownBox_UnitOfMeasure, Convert.ToString( DEFAULT_UOM ) );
                }
            }
            else
            {
                res = res + SetControlAttribute( Control_DropDownBox_UnitOfMeasure, "Visible", false );
            }
        }

        return res;
        
    }

    /// <summary>
    /// Queues a blank "0" entry, then one entry per unit node from LoadXML. Callers pass only Area
    /// or Length, because for other scales nodeList stays null.
    /// </summary>
    private Result LoadUnitOfMeasure(string sScaleValue)
    {
        Result res = Result.Success;
        XmlNodeList nodeList = null;

        res = LoadXML(sScaleValue, out nodeList);
        
        if (res.IsSuccess && !res.IsNoDataFound)
        {
            Page.AddCommand(new CmdAddDropDownSelection(Control_DropDownBox_UnitOfMeasure, string.Empty, Convert.ToString(DEFAULT_UOM)));
            
            foreach (XmlNode node in nodeList)
            {
                string name = node.Attributes["name"].Value;
                string value = node.Attributes["value"].Value;
                Page.AddCommand(new CmdAddDropDownSelection(Control_DropDownBox_UnitOfMeasure, name, value));
            }
        }

        return res;
    }

    /// <summary>
    /// Reuses the stored tables, clearing them first, or creates new ones when neither table is
    /// stored. It reads both unit lists from the config file into value-to-localized-name maps,
    /// saves the maps, and returns the node list for the chosen scale.
    /// </summary>
    private Result LoadXML(string sScaleValue, out XmlNodeList nodeList)
    {
        Result res = Result.Success;
        Hashtable htArea = null;
        Hashtable htLength = null;

        nodeList = null;

        if (GetStateValue(StateValue_HT_Area) == null && GetStateValue(StateValue_HT_Length) == null )
		{
            htArea = new Hashtable();
			htLength = new Hashtable();
		}
		else
		{
            htArea = (Hashtable)GetStateValue(StateValue_HT_Area);
			htLength = (Hashtable)GetStateValue(StateValue_HT_Length);
            htArea.Clear();
			htLength.Clear();
		}
		
        //load xml strings
        string xmlConfigFile = "AssetManagement.config";
        // Makes sure the path ends in a backslash before the file name is appended.
        string xmlPath = ServerApplication.SysConfig.ApplicationPath;
        if (!xmlPath.EndsWith("\\"))
            xmlPath = xmlPath + "\\";

        XmlDocument xDoc = null;
        res = XmlUtils.LoadXMLDomFromFile(xmlPath + xmlConfigFile, out xDoc);
        if (res.IsSuccess)
        {
            // Each UOM node carries a value code and a name; the area and length lists sit under
            // separate branches.
            XmlNodeList AreaUOMList = xDoc.SelectNodes("//MEASUREMENTS/AREA/UNITSOFMEASURE/UOM");
            foreach (XmlNode node in AreaUOMList)
            {
                string value = node.Attributes["value"].Value;
                // A unit whose localized name is empty gets no map entry, but it stays in the
                // returned node list and so still appears in the dropdown. A repeated value makes
                // Hashtable.Add throw.
                string name = AssetUnitsOfMeasure.GetLocalizedUOMName("AREA", node.Attributes["name"].Value);

                if (name != "")
                    htArea.Add(value, name);
            }

            XmlNodeList LengthUOMList = xDoc.SelectNodes("//MEASUREMENTS/LENGTH/UNITSOFMEASURE/UOM");
            foreach (XmlNode node in LengthUOMList)
            {
                string value = node.Attributes["value"].Value;
                string name = AssetUnitsOfMeasure.GetLocalizedUOMName("LENGTH", node.Attributes["name"].Value);

                if (name != "")
                    htLength.Add(value, name);
            }

            // Saved so that SetupChart on the chart page can turn the stored unit code into a
            // display name.
            SaveStateValue(StateValue_HT_Area, htArea);
            SaveStateValue(StateValue_HT_Length, htLength);
            if (sScaleValue.Equals(Control_DropDownBox_ScaleValues_Length, StringComparison.InvariantCultureIgnoreCase))
            {
                nodeList = LengthUOMList;
            }
            else if (sScaleValue.Equals(Control_DropDownBox_ScaleValues_Area, StringComparison.InvariantCultureIgnoreCase))
            {
                nodeList = AreaUOMList;
            }
        }
        return res;
    }
}
}
