/*
 * Guides a user through setting up a needs analysis over a series of web views: a create page, a
 * feature page shown only when linear assets exist, and a logging page. It then saves the analysis
 * and queues it as a one-time batch task. A single INeedsAnalysis component is registered in
 * CompList under m_NEEDSANALYSIS in SetDefaultValues, and the handlers fetch it from there by that
 * id. The maximum length and its unit are kept between views as the state values "Length" and
 * "UnitOfMeasure", where the unit is stored as a foot multiplier; they are turned into feet and
 * meters only in OnBeginAnalysis. Grid handlers add and remove features and asset groups on the
 * component, popup applets report picked feature codes back through UpdateFeatureCode, and
 * CleanUpStateSettings clears the state values when the page closes.
 */
using System;
using System.Collections;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Prefs;
using Welririx.Core.Logging;
using Welririx.Core.BatchProcessing;
using Welririx.Core.Serialization;
using Welririx.Core.ConfigurationNew;
using Welririx.Core.ConfigurationNew.Derived.BatchManager;
using Welririx.Core.Configuration;
using Welririx.Core.Security.Authorization;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Reporting;
using Welririx.Core.ObjectProperties;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Testing;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.AssetManagement.AssetAnalysis;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;
using Welririx.Core.BatchProcessing.Derived.Tasks;

namespace Welririx.AssetManagement.AssetAnalysis
{
	/// <summary>
	/// Summary description for CreateNeedsAnalysisApplet
	/// </summary>
	public class CreateNeedsAnalysisApplet : VisualApplet
	{
		#region Constants
		/// <summary>
		/// Id under which the needs analysis component is stored in CompList; every handler looks
		/// the component up with this same id.
		/// </summary>
		protected const string m_NEEDSANALYSIS			= "NeedsAnalysis";
		public const string m_ISGRPADD					= "_IsGrpAdd";
		/// <summary>
		/// Appended to ServerApplication.Path to locate the XML file from which InitialLoad reads
		/// the list of length units.
		/// </summary>
		protected const string CONFIGFILENAME			= "/AssetManagement.config";
		#endregion
		
		# region Button Handlers

		/// <summary>
		/// Event that is fired when the applet is first launced. This is where you would set
		/// default values for controls, and initialize such feilds.
		/// </summary>
		/// <returns> Result.Success </returns>
		protected override Core.Result SetDefaultValues()
		{
			// Base defaults run first; the component is then registered so that later handlers can
			// find it by m_NEEDSANALYSIS.
			Result iResult	= base.SetDefaultValues();
			
			if (CompList != null)
			{
				INeedsAnalysis oNeedsAnalysis	= (INeedsAnalysis)NewComponent("Welririx.AssetManagement.AssetAnalysis.NeedsAnalysis", CurrentUser);
								
				if (oNeedsAnalysis != null)
				{
					CompList.Add(oNeedsAnalysis, m_NEEDSANALYSIS);
				}
			}

			// UnitOfMeasure holds a foot multiplier, not a unit name, so 1 means feet; the units
			// dropdown uses multiplier strings as item values, so this state can select the
			// matching item.
			SaveStateValue("UnitOfMeasure", 1);
			SaveStateValue("Length", 0);

			return iResult;
		}

		/// <summary>
		/// Event that is fired when the applet is first loaded.  It is used to populate the
		/// controls in the view.
		/// 
		/// </summary>
		/// <returns> Result.Success </returns>
		protected override Core.Result InitialLoad()
		{
			Result oResult			= Result.Success;

			try
			{
				oResult = base.InitialLoad();
				INeedsAnalysis oNeedsAnalysis	= (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);
								
				// Only the feature page has the units dropdown and length box, so the other views
				// skip this setup.
				if (Page.ViewPage.Equals("CreateNeedsAnalysisFeature.aspx"))
				{
					CreateNeedsAnalysisFeature oPage		= Page as CreateNeedsAnalysisFeature;
					DropDownBox ddbUOM						= oPage.UOMbox;
					
					ddbUOM.Items.Clear();

					// setup UOM combo
					// load UOM from config
					XmlDocument doc = null;
					// The load result is added to oResult; if the file cannot be loaded the
					// dropdown stays empty, but the preference and state setup below still runs.
					oResult += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME , ref doc);
				
					if(oResult.IsSuccess)
					{
						// Get the valid UOMs from the config settings
						XmlNodeList list	= doc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
						// Each UOM node's name attribute is looked up as a LENGTH unit. The item
						// text is the unit name and the item value is its foot multiplier as text,
						// so a unit with multiplier 3 gets the value "3". Names that are not found
						// are skipped.
						foreach(XmlNode node in list)
						{
							Welririx.Core.Configuration.UnitOfMeasure objUOM= AssetUnitsOfMeasure.GetConfigUOM("LENGTH", node.Attributes["name"].Value);
							if(objUOM != null)
							{
								// The cast assumes that every LENGTH unit returned by GetConfigUOM
								// is a LinearUnit.
								double			iFootMultiplier	=((Welririx.Core.Configuration.LinearUnit)objUOM).FootMultiplier;
								string			sMultiplier	= iFootMultiplier.ToString();
								ddbUOM.Items.Add(new DropDownItem(objUOM.UnitName , sMultiplier, ""));
							}
						}
					}
									
					// get user's preference
					object oBottomRulerUOM	= CurrentUser.Preferences.Get("Welririx8", "Roadway", "UnitOfMeasure");

					// Resolves the preferred unit name: it is "Feet" when the preference is unset,
					// a value starting with "DM:" defers to the BottomRulerUOM preference, and a
					// name that is not a known linear unit falls back to "Feet".
					string sBottomRulerUOM;
					if(oBottomRulerUOM == null)
					{
						sBottomRulerUOM		= "Feet";
					}
					else
					{
						sBottomRulerUOM		= (string)oBottomRulerUOM;
					}                

					if(sBottomRulerUOM.StartsWith("DM:"))
					{
						sBottomRulerUOM		= (string)CurrentUser.Preferences.Get("Welririx8", "Roadway", "BottomRulerUOM");
					}

					LinearUnit oBRUOM		= ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(sBottomRulerUOM);

					if(oBRUOM != null)
					{
						double unused = oBRUOM.FootMultiplier;
					}
					else
					{
						sBottomRulerUOM 	= "Feet";
					}

					// Sets the baseline that ConvertUnit relies on: the current multiplier, and
					// the length shown when the page opened, which ConvertUnit compares with the
					// box to tell whether the user typed a new number.
					SaveStateValue("CurrentFromUnitOfMeasure",
						Converter.CastToDouble(GetStateValue("UnitOfMeasure")));
					SaveStateValue("MostRecentFromValue",
						Converter.CastToDouble(GetStateValue("Length")));

					// Selects the dropdown item by multiplier text, so the default state value 1
					// selects the item whose value is "1".
					SetControlValue("ddbUOM", GetStateValue("UnitOfMeasure").ToString());
					SetControlValue("EBLength", Converter.CastToDouble(GetStateValue("Length")));
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oResult;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Event that is fired to initialize the view.  This is called once, and only once.
		/// The view must be in a state to initialize the view.
		/// </summary>
		/// <returns> Result.Success </returns>
		public override Result InitView()
		{
			Result oResult			= Result.Success;

			//Views
			string sView		    = PagePath + "/NeedsAnalysis/CreateNeedsAnalysis.aspx";
	

			//Set View
			oResult					= SetViewPage(sView);

			return oResult;
		}

		/// <summary>
		/// Loads an existing analysis by key and copies its stored maximum length in feet into the
		/// Length state. UnitOfMeasure is not touched, so with the default multiplier of 1 the
		/// length is read as feet. If the component is missing or the load fails, the view is not
		/// changed and the failing result is returned.
		/// </summary>
		public Result InitView(int NeedsAnalysisKey)
		{
			Result oResult			= Result.Success;

			INeedsAnalysis oNeedsAnalysis	= (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);
			
			if (oNeedsAnalysis != null)
			{
				// The key must be set before LoadByKey, which reads it to find the record.
				oNeedsAnalysis.NeedsAnalysisKey = NeedsAnalysisKey;
				//Load the form.
				oResult					+= oNeedsAnalysis.LoadByKey();

				if (oResult.IsSuccess)
				{
					// Populate applet state values.
					INeedsAnalysisGroupCollection oAssetGroups	= oNeedsAnalysis.NeedsAnalysisGroup;
					if (oAssetGroups!=null)
					{
						foreach (INeedsAnalysisGroup oGroups in oAssetGroups)
						{
							int AssetGroupKey					= oGroups.NeedsAnalysisGroupKey;
						}
					}

					INeedsAnalysisFeatCollection oAssetFeatures	= oNeedsAnalysis.NeedsAnalysisFeature;
					if (oAssetFeatures!=null)
					{
						foreach (INeedsAnalysisFeat oFeat in oAssetFeatures)
						{
							int AssetFeatureKey					= oFeat.NeedsAnalysisFeatKey;
						}
					}

					// Storing the length in feet fits the default multiplier of 1, so
					// OnBeginAnalysis multiplies it by 1 and the value stays unchanged.
					SaveStateValue("Length", oNeedsAnalysis.MaximumLengthInFeet);

					// set the view for viewing
					string sView		= PagePath + "/NeedsAnalysis/CreateNeedsAnalysis.aspx";

					//Set View
					oResult				= SetViewPage(sView);
				}
			}
			return oResult;
		}

		#endregion

		#region Action Handlers

		/// <summary>
		/// If control validation fails, the user stays on the page and Success is returned.
		/// Otherwise the "CREATE" validation runs; it returns null when the data is valid, and a
		/// message causes NoDataFound to be returned without changing the view.
		/// </summary>
		public Result OnNextFromCreate()
		{
			Result oReturn			= Result.Success;
			try
			{
				string sMessage		= null;
				if (ValidatePageControls())
				{		
					INeedsAnalysis oNeedsAnalysis	= (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);

					// validate the data on the page.
					sMessage		= oNeedsAnalysis.ValidateData("CREATE");
					if(sMessage != null)
					{
						OpenMessageBox(sMessage);
						oReturn		= Result.NoDataFound;
						return oReturn;
					}

					string sView;
					// Linear assets decide the next step: the feature page if any exist, otherwise
					// straight to the logging page.
					if(oNeedsAnalysis.LinearAssetsExists())
					{
						sView		= PagePath + "/NeedsAnalysis/CreateNeedsAnalysisFeature.aspx";
						oReturn		= SetViewPage(sView);
					}
					else
					{
						sView		= PagePath + "/NeedsAnalysis/CreateNeedsAnalysisLogging.aspx";
						oReturn		= SetViewPage(sView);
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oReturn;
		}

		/// <summary>
		/// Saves the selected multiplier and the length text into state before going back, so that
		/// InitialLoad can restore both when the feature page is shown again. Length is stored as
		/// text here and later read through Converter.CastToDouble.
		/// </summary>
		public Result OnPrevFromFeature()
		{
			Result oReturn			= Result.Success;
			try
			{
				if (ValidatePageControls())
				{		
					INeedsAnalysis oNeedsAnalysis	= (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);
					// The dropdown value is the multiplier text written by InitialLoad, such as
					// "3".
					fUOM = Converter.CastToDouble(GetControlValue("ddbUOM").ToString());
					
					SaveStateValue("UnitOfMeasure", fUOM);
					SaveStateValue("Length", GetControlValue("EBLength").ToString());

					// set the view
					string sView		= PagePath + "/NeedsAnalysis/CreateNeedsAnalysis.aspx";

					//Set View
					oReturn				= SetViewPage(sView);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oReturn;
		}

		/// <summary>
		/// State is saved before the "FEATURE" validation, so the entered unit and length persist
		/// even when validation fails and the user stays on the page.
		/// </summary>
		public Result OnNextFromFeature()
		{
			Result oReturn			= Result.Success;
			try
			{
				string sMessage		= null;
				if (ValidatePageControls())
				{		
					INeedsAnalysis oNeedsAnalysis	= (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);
					fUOM = Converter.CastToDouble(GetControlValue("ddbUOM").ToString());
					SaveStateValue("UnitOfMeasure", fUOM);
					SaveStateValue("Length", GetControlValue("EBLength").ToString());

					// validate the data on the page.
					sMessage		= oNeedsAnalysis.ValidateData("FEATURE");
					if(sMessage != null)
					{
						OpenMessageBox(sMessage);
						oReturn		= Result.NoDataFound;
						return oReturn;
					}

					// set the view
					string sView		= PagePath + "/NeedsAnalysis/CreateNeedsAnalysisLogging.aspx";

					//Set View
					oReturn				+= SetViewPage(sView);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oReturn;
		}

		/// <summary>
		/// Does the same branching as OnNextFromCreate in reverse: back to the feature page when
		/// linear assets exist, otherwise to the create page. No validation runs.
		/// </summary>
		public Result OnPrevFromLogging()
		{
			Result oReturn			= Result.Success;

			try
			{
				INeedsAnalysis oNeedsAnalysis	= (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);

				string sView;
				if(oNeedsAnalysis.LinearAssetsExists())
				{
					sView		= PagePath + "/NeedsAnalysis/CreateNeedsAnalysisFeature.aspx";
					oReturn		= SetViewPage(sView);
				}
				else
				{
					sView		= PagePath + "/NeedsAnalysis/CreateNeedsAnalysis.aspx";
					oReturn		= SetViewPage(sView);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oReturn;
		}

		public Result OnBeginAnalysis()
		{
			Result oReturn	= Result.Success;
			try
			{
				string sMessage		= null;
				
				INeedsAnalysis oNeedsAnalysis	= (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);

				// Length times the foot multiplier gives feet: a Length of 2 with multiplier 3
				// gives 6 feet.
				oNeedsAnalysis.MaximumLengthInFeet = Converter.CastToDouble(GetStateValue("Length")) * (Converter.CastToDouble(GetStateValue("UnitOfMeasure").ToString()));

				//convert to meters from input data.
				oNeedsAnalysis.MaximumLengthInMeters = oNeedsAnalysis.MaximumLengthInFeet * 0.3048;

				// Both values are rounded to 4 decimals: 1.23456 feet becomes 1.2346, and its
				// meters, 0.376293888, become 0.3763.
				oNeedsAnalysis.MaximumLengthInFeet = Math.Round(oNeedsAnalysis.MaximumLengthInFeet , 4);
				oNeedsAnalysis.MaximumLengthInMeters = Math.Round(oNeedsAnalysis.MaximumLengthInMeters , 4);

				// validate the data on the page.
				sMessage		= oNeedsAnalysis.ValidateData();
				// The call without a phase argument validates the whole analysis; any message
				// stops the run before anything is saved.
				if(sMessage != null)
				{
					OpenMessageBox(sMessage);
					oReturn		= Result.NoDataFound;
					return oReturn;
				}

				// Save the Data.
				if (!oNeedsAnalysis.IsLoaded)
				{
					// initialize the run date time
					oNeedsAnalysis.RunDateTime		= DateTime.Now;
					
					// Need to create new record
					oReturn							= oNeedsAnalysis.Add();

					if (!oReturn.IsSuccess)
					{
						return oReturn;
					}

					// Add has to succeed first so that NeedsAnalysisKey is set before
					// CreateAndScheduleTask copies it into the task condition.
					oReturn								+= CreateAndScheduleTask(oNeedsAnalysis);

					if (!oReturn.IsSuccess)
					{
						return oReturn;
					}
				}
				else
				{
					// initialize the run date time
					oNeedsAnalysis.RunDateTime		= DateTime.Now;

					oReturn							+= oNeedsAnalysis.ReCreateProcess();
					
					if (!oReturn.IsSuccess)
					{
						return oReturn;
					}

					oReturn								+= CreateAndScheduleTask(oNeedsAnalysis);
				}

				// After a successful save and schedule, the viewer applet opens on the analysis
				// key.
				if (oReturn.IsSuccess)
				{
					oReturn		+=

						//Call child applet
						CallChildApplet
						(
						"Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisViewerApplet",
						null,
						oNeedsAnalysis.NeedsAnalysisKey);
				}											
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oReturn;
		}


		/// <summary>
		/// Saves the task, then its one-time time schedule, then resolves the default server, and
		/// finally saves the schedule itself. Each step runs only when everything before it
		/// succeeded. On success the schedule is enqueued and the status applet is opened; on
		/// failure an error box is shown, except in the missing-server case, which returns early.
		/// </summary>
		public Result CreateAndScheduleTask(INeedsAnalysis oNeedsAnalysis)
		{
			Result oResult				= Result.Success;
			
			ISchedule oSchedule			= (ISchedule)NewComponent("Welririx.Core.BatchProcessing.Schedule");
			oSchedule.ScheduleStatus	= BatchScheduleStatus.Queued;

			if (oResult.IsSuccess)
			{
				// Task names hold at most 30 characters of the description: a 45-character
				// description gives "NeedsAnalysis - " followed by its first 30 characters.
				if (oNeedsAnalysis.Description.Length>30)
				{
					oSchedule.Task.TaskName		= "NeedsAnalysis - " + oNeedsAnalysis.Description.Substring(0,30);
				}
				else
				{
					oSchedule.Task.TaskName		= "NeedsAnalysis - " + oNeedsAnalysis.Description;
					
				}
				oSchedule.Task.TaskType			= "1";
				oSchedule.Task.Moniker			= "Welririx.AssetManagement.AssetAnalysis.NeedsAnalysis";
				// The analysis key travels to the task as text, so the analysis must already be
				// saved when this runs.
				oSchedule.Task.Condition		= oNeedsAnalysis.NeedsAnalysisKey.ToString();
			
				//specific to Needs Analysis
				oSchedule.Task.UccappletName	= "TaskManagerNeedsAnalysisApplet";
				oResult							+= oSchedule.Task.Add();
			
				if (oResult.IsSuccess)
				{
					// One-time schedule starting now.
					oSchedule.TimeSchedule.StartingDate = DateTime.Now;
					oSchedule.TimeSchedule.ScheduleType	= TimeScheduleType.OneTime;
					oResult								+= oSchedule.TimeSchedule.Add();
				}

				if (oResult.IsSuccess)
				{
					IServer oServer					= BatchManagerConfig.GetDefaultServer(CurrentUser);

					// With no default server, a localized error with code 100 is added and the
					// method returns at once, so nothing is enqueued and no error box is opened
					// here.
					if (oServer == null)
					{
						string sErrorMsg			= ServerApplication.Strings.LoadLocalString("NoBatchManagerServer", this);
						oResult						+= new Result(this, 100, ResultSeverity.Error, sErrorMsg);
						return oResult;
					}

					oSchedule.Server				= oServer;
				}

				if (oResult.IsSuccess)
				{
					oResult							+= oSchedule.Add();
				}
			}

			if (oResult.IsSuccess)
			{
				// Enqueued only after the schedule has been saved; the status applet receives the
				// task key and the server key.
				BatchManagerProxy.EnqueueWelririxBatchTask(oSchedule);
				oResult			+=
					// Call child applet
					CallChildApplet
					(
					"Welririx.Core.BatchProcessing.BatchManagerStatusApplet",
					null,
					oSchedule.Task.TaskKey, 
					oSchedule.Server.ServerKey, 
					true);
			}
			else
			{
				OpenErrorBox(oResult);
			}

			return oResult;
		}

		#endregion

		#region Grid Handler
		/// <summary>
		/// Opens the asset group lookup; the keys the user picks come back through
		/// AddNeedsAnalysisGroups.
		/// </summary>
		public virtual Result NewItemOnGrid()
		{
			Result oReturn					= Result.Success;
			try
			{
				oReturn						+= CallChildApplet("Welririx.AssetManagement.AssetGroupLookupApplet",
					new EventDelegate(AddNeedsAnalysisGroups), true, true);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oReturn;

		}
		
		public Result OnFeatureCodePop()
		{
			Result oReturn					= Result.Success;
			try
			{
				// Grid cell control names carry a prefix, so the full name is found by its suffix
				// through GetControlName.
				string sFeatureTypeControlName	= GetControlName("gcFeatureType");
				string sFeatureType				= GetControlValue(sFeatureTypeControlName) as string;				

				if (sFeatureType != null)
				{
					// The feature type is matched without regard to case; each known type opens
					// its own type popup, and all of them report back to UpdateFeatureCode. An
					// unknown type opens nothing.
					switch (sFeatureType.ToUpper())
					{
						#region Pop up Selection
						case "RWATTRIBUTE":
							oReturn		+= CallChildApplet("Welririx.AssetManagement.Roadway.AttributeTypePopupApplet",
								new EventDelegate(UpdateFeatureCode), true, true);
							break;
						case "RWASSET":
							oReturn		+= CallChildApplet("Welririx.AssetManagement.Roadway.AssetTypePopupApplet",
								new EventDelegate(UpdateFeatureCode), true, true);
							break;
						case "RWELEMENT":
							oReturn		+= CallChildApplet("Welririx.AssetManagement.Roadway.ElementTypePopupApplet",
								new EventDelegate(UpdateFeatureCode), true, true);
							break;
						case "RWLANE":
							oReturn		+= CallChildApplet("Welririx.AssetManagement.Roadway.LaneTypePopupApplet",
								new EventDelegate(UpdateFeatureCode), true, true);
							break;
						case "RWMARKING":
							oReturn		+= CallChildApplet("Welririx.AssetManagement.Roadway.MarkingTypePopupApplet",
								new EventDelegate(UpdateFeatureCode), true, true);
							break;
						#endregion
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oReturn;
		}

		/// <summary>
		/// Emptied whenever the feature type dropdown changes.
		/// </summary>
		public string m_FEATCODE_TABLE;

		/// <summary>
		/// Single-key form of the feature type change handler.
		/// </summary>
		public Result OnFeatureTypeDropDown(object key)
		{
			Result oResult	= Result.Success;
			m_FEATCODE_TABLE = "";		//reset since type changed and list is no longer valid

			return oResult;
		}

		/// <summary>
		/// Array form of the same handler; it resets the field in the same way.
		/// </summary>
		public Result OnFeatureTypeDropDown(object[] key)
		{
			Result oResult	= Result.Success;
			m_FEATCODE_TABLE = "";		//reset since type changed and list is no longer valid

			return oResult;
		}

		/// <summary>
		/// Builds a feature from the grid's first added row and rejects it when an existing feature
		/// has the same type and code, showing a validation message on the code cell. Otherwise the
		/// new feature gets the largest existing key plus one: keys 1, 4 and 2 give 5, and an empty
		/// collection gives 1.
		/// </summary>
		public Result OnAddNewFeature()
		{
			Result oResult				= Result.Success;
			try
			{
				bool bAddFeature			= true;
				int iMaxKey					= 0;

				INeedsAnalysis oNeedsAnalysis	= (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);

				if (oNeedsAnalysis != null)
				{
					GridState oGrid			= (GridState)GetControlValue("gFeature");

					if (oGrid != null)
					{
						INeedsAnalysisFeat oFeature	= (INeedsAnalysisFeat) NewComponent("Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisFeat");
						
						if (oFeature != null)
						{
							// Only the first added row is read; only its FeatureType and
							// FeatureCode cells are used.
							foreach (GridState.GridCell oCell in oGrid.AddedRows[0].Cells)
							{
								if (oCell.Column.Bind == "FeatureType")
								{
									// The cell text is parsed as a FeatureType member name; a name
									// that does not match throws and is reported by the catch.
									oFeature.FeatureType	= (FeatureType) Enum.Parse(typeof(FeatureType), 
															oCell.Value.ToString());
								}
								else if (oCell.Column.Bind == "FeatureCode")
								{
									oFeature.FeatureCode	= (string)oCell.Value;
								}
							}
                    
							foreach (INeedsAnalysisFeat oFeat in oNeedsAnalysis.NeedsAnalysisFeature)
							{
								if (oFeat.FeatureType == oFeature.FeatureType && 
									oFeat.FeatureCode == oFeature.FeatureCode)
								{
									bAddFeature				= false;
									
									string sValCtrl			= "gFeature!gcFeatureCode";
									string sValMsg			= "DuplicateEntryFound";
									SetValidationMessage(sValCtrl, 
										LoadLocalString(sValMsg, sValMsg));

									break;
								}
								else if (oFeat.NeedsAnalysisFeatKey > iMaxKey)
								{
									iMaxKey					= oFeat.NeedsAnalysisFeatKey;
								}
							}

							if (bAddFeature)
							{
								iMaxKey						++;

								oFeature.NeedsAnalysisFeatKey = iMaxKey;
								
								oResult						= oNeedsAnalysis.NeedsAnalysisFeature.Add(oFeature);

							    // Refreshing the grid makes it show the new feature from the
							    // collection.
							    oGrid.Refresh(true);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oResult;
		}

		/// <summary>
		/// For each key the grid reports as deleted, finds the feature with that key. A saved
		/// feature (IsLoaded) is deleted from storage first and removed from the collection only if
		/// that delete succeeds; an unsaved feature is simply removed. Keys with no match are
		/// skipped.
		/// </summary>
		public Result OnDeleteFeature()
		{
			Result oResult				= Result.Success;
			try
			{
				bool bFeatureFound			= false;
				int iDelKey					= 0;				
				INeedsAnalysis oNeedsAnalysis	= (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);
				INeedsAnalysisFeat oFeature	= (INeedsAnalysisFeat) NewComponent("Welririx.AssetManagement.AssetAnalysis.NeedsAnalysisFeat");

				if (oNeedsAnalysis != null)
				{
					GridState oGrid			= (GridState)GetControlValue("gFeature");
				
					if (oGrid != null)
					{
						// The loop counts from 1, so each key is read at index i-1.
						for (int i=1;i<=oGrid.DeletedKeys.Count;i++)
						{
							bFeatureFound		= false;
							iDelKey				= Converter.CastToInt(oGrid.DeletedKeys[i-1]);

							foreach (INeedsAnalysisFeat oFeat in oNeedsAnalysis.NeedsAnalysisFeature)
							{
								if (oFeat.NeedsAnalysisFeatKey == iDelKey)
								{
									oFeature	= oFeat;
									bFeatureFound = true;
									break;
								}
							}

							if (bFeatureFound)
							{
								// IsLoaded marks a feature that exists in storage and so needs
								// Delete before it is removed.
								if (oFeature.IsLoaded)
								{
									oResult			+= oFeature.Delete();

									if (oResult.IsSuccess)
									{
										oResult		+= oNeedsAnalysis.NeedsAnalysisFeature.Remove(oFeature);
									}
								}
								else
								{
									oResult		+= oNeedsAnalysis.NeedsAnalysisFeature.Remove(oFeature);
								}
							}
						}
						oGrid.Refresh(true);
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oResult;
		}

		#endregion

		#region Other

		/// <summary>
		/// Last multiplier read from the units dropdown by the feature-page navigation handlers; it
		/// starts at 1, meaning feet.
		/// </summary>
		private double fUOM = 1;

		/// <summary>
		/// When the length box still holds the last recorded value, that value is converted from
		/// the previous unit into the newly selected one. The box value is turned into feet with
		/// the old multiplier and then divided by the new multiplier: 3 with old multiplier 1 and
		/// new multiplier 3 gives 3 feet and then 1. When the user has typed a different number, it
		/// is taken as already being in the new unit and is only recorded. In both cases the new
		/// multiplier becomes current.
		/// </summary>
		public Result ConvertUnit()
		{
			Result iReturn			= Result.Success;
			try
			{
				// The casts expect the box to hold a double and the dropdown a string; anything
				// else throws and is shown in an error box.
				double iCurrentDestinationUOM				= (double)GetControlValue("EBLength");
				double iMostRecentFromValue					= (double)GetStateValue("MostRecentFromValue");
				double iCurrentFromMultiplier				= double.Parse((string)GetControlValue("ddbUOM"));

				// This is an exact comparison of doubles, so any change to the typed number counts
				// as new input.
				if (iCurrentDestinationUOM == iMostRecentFromValue)
				{
					// GetFromFeet has to run before CurrentFromUnitOfMeasure is updated below, so
					// that it still uses the previous multiplier.
					double iFeetOfLength					= GetFromFeet();
					double iDestinationValue				= iFeetOfLength / iCurrentFromMultiplier;
					iDestinationValue						= Math.Round(iDestinationValue, 4);

					SetControlValue("EBLength", iDestinationValue);
					SaveStateValue("MostRecentFromValue", iDestinationValue);
				}
				else
				{
					SaveStateValue("MostRecentFromValue", iCurrentDestinationUOM);
				}

				SaveStateValue("CurrentFromUnitOfMeasure", iCurrentFromMultiplier);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return iReturn;
		}



		#region CloseTheApplet

		public Result OnClosePage()
		{
			Result iReturn			= Result.Success;
			try
			{
				// clean all auto save settings
				CleanUpStateSettings();
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return iReturn;
		}
		#endregion
		//ADD Asset Groups event handler
		public Result AddNeedsAnalysisGroups(params object[] items)
		{
			Result oResult						= Result.Success;
			try
			{
				// initialize variables
				INeedsAnalysis oNA				= (INeedsAnalysis)CompList.GetByID(m_NEEDSANALYSIS);

				// start adding
				if (oNA != null)
				{
					int iGroupCount				= oNA.NeedsAnalysisGroup.Count;

					foreach (object item in items)
					{
						// CheckForDuplicate returns true when the key is not present yet, so true
						// here means the group may be added.
						if (CheckForDuplicate(oNA, Converter.CastToInt(item)))
						{
							INeedsAnalysisGroup NAGroup		= (INeedsAnalysisGroup)oNA.NeedsAnalysisGroup.NewChild();
							if (item != null && NAGroup.AssetGroup != null)
							{
								NAGroup.AssetGroup.GroupKey	= Converter.CastToInt(item);
							}
						}
					}
					
					//Update the grid
					GridState oGrid					= (GridState)GetControlValue("gAssetGroups");
					if (oGrid != null)
					{
						oGrid.Refresh(true);
					}
				}
			}
			catch (Exception e)
			{
				OpenMessageBox(e.ToString());
			}

			return oResult;
		}

		/// <summary>
		/// Callback from the feature type popups, where each item is a picked type key. The key is
		/// used to load the matching type component, and its code is written into the gcFeatureCode
		/// cell while the key goes into gcFeatureKey. The loop stops at the first item that yields
		/// a code. With an unmatched feature type only the key is written, and later items
		/// overwrite it.
		/// </summary>
		public Result UpdateFeatureCode(params object[] items)
		{
			Result oResult								= Result.Success;
			try
			{
				string sName							= GetControlName("gcFeatureType");			

				string sFeatureType						= GetControlValue(sName) as string;

				string sReturnValue						= null;
				string sFeatureCode						= null;

				if(sFeatureType != null)
				{
					foreach (object item in items)
					{
						//Get Key
						sReturnValue					= Converter.CastToString(item);
						
						// fill in linear feature code
						if (sReturnValue != null)
						{
							switch (sFeatureType.ToUpper())
							{
								case "RWATTRIBUTE":
									Welririx.AssetManagement.Roadway.IAttributeType oAttTypes	= (Welririx.AssetManagement.Roadway.IAttributeType)NewComponent("Welririx.AssetManagement.Roadway.AttributeType");
									oAttTypes.AttributeTypeKey									= Converter.CastToInt(sReturnValue);
									oAttTypes.LoadByKey();
									sFeatureCode												= oAttTypes.Code;
									break;
								case "RWASSET":
									Welririx.AssetManagement.Roadway.IAssetType oAssetTypes		= (Welririx.AssetManagement.Roadway.IAssetType)NewComponent("Welririx.AssetManagement.Roadway.AssetType");
									oAssetTypes.AssetTypeKey									= Converter.CastToInt(sReturnValue);
									oAssetTypes.LoadByKey();
									// Asset types use the description of their
									// AssetTypeKey_Reference rather than a Code.
									sFeatureCode												= oAssetTypes.AssetTypeKey_Reference.Description;
									break;
								case "RWELEMENT":
									Welririx.AssetManagement.Roadway.IElementType oElementTypes	= (Welririx.AssetManagement.Roadway.IElementType)NewComponent("Welririx.AssetManagement.Roadway.ElementType");
									oElementTypes.ElementKey									= Converter.CastToInt(sReturnValue);
									oElementTypes.LoadByKey();
									sFeatureCode												= oElementTypes.Code;
									break;
								case "RWLANE":
									Welririx.AssetManagement.Roadway.ILaneType oLaneTypes			= (Welririx.AssetManagement.Roadway.ILaneType)NewComponent("Welririx.AssetManagement.Roadway.LaneType");
									oLaneTypes.LaneKey											= Converter.CastToInt(sReturnValue);
									oLaneTypes.LoadByKey();
									sFeatureCode												= oLaneTypes.Code;
									break;
								case "RWMARKING":
									Welririx.AssetManagement.Roadway.IMarkingType oMarkingTypes	= (Welririx.AssetManagement.Roadway.IMarkingType)NewComponent("Welririx.AssetManagement.Roadway.MarkingType");
									oMarkingTypes.MarkingKey									= Converter.CastToInt(sReturnValue);
									oMarkingTypes.LoadByKey();
									sFeatureCode												= oMarkingTypes.Code;
									break;
							}

							if (sReturnValue != null)
							{
								sName							= GetControlName("gcFeatureKey");
								SetControlValue(sName, sReturnValue.ToString());
							}
							if (sFeatureCode != null)
							{
								sName							= GetControlName("gcFeatureCode");
								SetControlValue(sName, sFeatureCode.ToString());
								// Stops after the first item that produced a code.
								break;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return oResult;
		}
		#endregion

		/// <summary>
		/// This function clean up any state variables that were saved
		/// with SaveStateValue.  This MUST be done if you are not clearing 
		/// child applets by looking at the child context parent list.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Clears the four state keys this applet writes, then runs the base cleanup. Any new
			// state key added to this applet needs a matching ClearStateValue here. A failure is
			// reported as a localized message followed by the exception text.
			try
			{
				// clean all state values for the parent applet
				ClearStateValue("UnitOfMeasure");
				ClearStateValue("Length");
				ClearStateValue("CurrentFromUnitOfMeasure");
				ClearStateValue("MostRecentFromValue");

				base.CleanUpStateSettings();
			}
			catch(Exception ex)
			{
				string sMsg	= ServerApplication.Strings.LoadLocalString( "PageCleanupFail", this );
				OpenMessageBox(sMsg + " " + ex.ToString());
			}
		}

		/// <summary>
		/// Returns true when no group in the analysis has the given key, meaning it may be added;
		/// an empty collection gives true.
		/// </summary>
		private bool CheckForDuplicate(INeedsAnalysis oNeedsAnalysis, int AddingAssetGroupKey)
		{
			bool bNotAdded			= true;
			//now check all existing assets in the group to see if they have already been added
			foreach (INeedsAnalysisGroup oNAGroup in oNeedsAnalysis.NeedsAnalysisGroup)
			{
				if (oNAGroup.AssetGroup.GroupKey == AddingAssetGroupKey)
				{
					bNotAdded		= false;
					break;
				}
			}
			return bNotAdded;
		}
		/// <summary>
		/// Returns true when no feature in the analysis has the given type, compared as text; the
		/// feature code is not considered.
		/// </summary>
		private bool CheckForDuplicate(INeedsAnalysis oNeedsAnalysis, string AddingFeatType)
		{
			bool bNotAdded			= true;
			//now check all existing Featuress in the needsanalysis to see if they have already been added
			foreach (INeedsAnalysisFeat oNAFeat in oNeedsAnalysis.NeedsAnalysisFeature)
			{
				if (oNAFeat.FeatureType.ToString() == AddingFeatType.ToString())
				{
					bNotAdded		= false;
					break;
				}
			}
			return bNotAdded;
		}

		/// <summary>
		/// Returns the first control key in VContext.ControlValues that ends with sName, or an
		/// empty string when none matches. If several keys share the suffix, whichever the
		/// enumerator yields first is chosen.
		/// </summary>
		private string GetControlName(string sName)
		{
			string sReturn								= "";
			IDictionaryEnumerator oEnum					= VContext.ControlValues.GetEnumerator();
			if (oEnum != null)
			{
				while (oEnum.MoveNext())
				{
					if (oEnum.Key.ToString().EndsWith(sName))
					{
						sReturn							= oEnum.Key.ToString();
						break;
					}
				}
			}
			return sReturn;
		}
		/// <summary>
		/// Length box times the current multiplier gives feet: 3 with multiplier 1 gives 3 feet.
		/// </summary>
		private double GetFromFeet()
		{
			double iCurrentFromMultiplier				= (double)GetStateValue("CurrentFromUnitOfMeasure");
			double iCurrentDestinationUOM				= (double)GetControlValue("EBLength");
			return iCurrentDestinationUOM * iCurrentFromMultiplier;
		}
	} //Close class
} //Close namespace
