/*
 * Drives the create-predictive-curve screen. SetDefaultValues registers one new curve in CompList
 * under m_CURVE, InitView shows the create page, and the page events then read that same curve
 * back by ID. The grid events add or update its points. OnSavePredictiveCurve checks the curve
 * name, the curve and each point before adding the curve, then records the created page in state
 * and switches to it. CleanUpStateSettings removes that state value, and OpenInfoviewer passes the
 * curve's key to a viewer applet.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Mapping;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.AssetAnalysis
{
    /// <summary>
    /// Summary description for CreatePredictiveCurveApplet.
    /// </summary>
    public class CreatePredictiveCurveApplet : Welririx.UI.Web.VisualApplet
    {

        #region Constants

        #region Component & Collection Constants

        /// <summary>
        /// CompList ID of the working curve; SetDefaultValues adds the curve under it and every
        /// event method looks it up by it, so both sides must use this same constant.
        /// </summary>
        protected const string m_CURVE = "PredictiveCurve";

        /// <summary>
        /// Type names passed to NewComponent to create a curve and a curve point.
        /// </summary>
        protected const string m_COMPONENT_CURVE = "Welririx.AssetManagement.AssetAnalysis.PredictiveCurve";
        protected const string m_COMPONENT_CURVE_POINT = "Welririx.AssetManagement.AssetAnalysis.PredictiveCurvePoint";
        #endregion 

        #region Applet Definition
        /// <summary>
        /// Child applet that OpenInfoviewer calls with the curve's key.
        /// </summary>
        protected const string m_APPLET_INFOVIEWER = "Welririx.AssetManagement.AssetAnalysis.PredictiveCurveViewerApplet";

        //- The path to the page we'll eventually display on the HH
        protected const string m_PAGE_CREATE = "/PredictiveCurve/CreatePredictiveCurve.aspx";
        /// <summary>
        /// Page shown after a successful save; its file name is also stored in the CurrentPage
        /// state value at that moment.
        /// </summary>
        protected const string m_PAGE_CREATED = "/PredictiveCurve/PredictiveCurveCreated.aspx";
        #endregion

        #endregion

        #region SetDefaultValues(), InitView(), CleanUpStateSettings()

        protected override Result SetDefaultValues()
        {
            // If CompList is null or NewComponent returns null, no curve is registered and the
            // event methods that look it up do nothing; either way the base result is returned
            // unchanged.
            Result l_result = base.SetDefaultValues();
            if (this.CompList != null)
            {
                IPredictiveCurve l_comp = (IPredictiveCurve)NewComponent(m_COMPONENT_CURVE);
                if (l_comp != null)
                {
                    this.CompList.Add(l_comp, m_CURVE);
                }
            }
            return l_result;
        }

        public override Result InitView()
        {
            Result l_result = Result.Success;

            l_result += base.InitView();
            if (l_result.IsSuccess)
            {
                // The create page is set only when the base initialization succeeded, and its
                // result is added to the combined one.
                l_result += SetViewPage(PagePath + m_PAGE_CREATE);
            }

            return l_result;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Removes CurrentPage, which OnSavePredictiveCurve sets after a save, once the base
            // cleanup has run.
            ClearStateValue("CurrentPage");
        }

        public Result Close()
        {
            Result l_result = Result.Success;
            // IsClean is set before CloseView, and only CloseView's result is returned.
            IsClean = true;
            l_result = CloseView();
            return l_result;
        }
        #endregion

        #region Page Events

        /// <summary>
        /// Fires when the "save" button on the create lifecurve screen is clicked
        /// </summary>
        /// <returns></returns>
        public Result OnSavePredictiveCurve()
        {
            Result l_result = Result.Success;

            // The duplicate-name check, the curve validation and the point validation all run even
            // after an earlier one failed, so each can set its message in one pass; only l_saveOK
            // decides whether Add runs.
            bool l_saveOK = true;
            IPredictiveCurve l_curve = (IPredictiveCurve)CompList.GetByID(m_CURVE);

            if (l_curve != null)
            {
                if ( !ValidatePageControls()  )
                {
                    l_saveOK = false;
                }

               // A second curve is loaded by the same Name: any outcome other than no data found
               // marks EBName with the DuplicateID message and blocks the save. LoadByID's result
               // replaces l_result here rather than adding to it.
               IPredictiveCurve l_newComp = (IPredictiveCurve)NewComponent(m_COMPONENT_CURVE);
               if ( l_newComp != null )
                {
                    l_newComp.Name = l_curve.Name;
                    l_result = l_newComp.LoadByID();
                    if ( !l_result.IsNoDataFound)
                    {
                        l_result += this.SetValidationMessage("EBName", 
                            ServerApplication.Strings.LoadLocalString("DuplicateID", this));
                        l_saveOK = false;
                    }
                }
               
                l_result += l_curve.ValidateCurve();
                if(!l_result.IsSuccess)
                    l_saveOK = false;
                
                // Stops at the first point after whose validation l_result is no longer
                // successful.
                foreach (IPredictiveCurvePoint l_tpnt in l_curve.PredictiveCurvePoints)
                {                    
                    l_result += l_tpnt.ValidatePoint();
                    if (!l_result.IsSuccess)
                    {
                        l_saveOK = false;
                        break;
                    }
                }

                if (l_saveOK)
                {
                    l_curve.ProcessCollectionsRecursively = true;
                    l_result = l_curve.Add();
                    if (l_result.IsSuccess)
                    {
                        // State and view page change only when Add succeeds; otherwise the create
                        // page stays and Add's result is returned.
                        SaveStateValue("CurrentPage", "PredictiveCurveCreated.aspx");
                        l_result += SetViewPage(PagePath + m_PAGE_CREATED);
                    }
                }
            }
            return l_result;
        }

        /// <summary>
        /// Fires when the "Add" button is clicked on the Grid on the Create
        /// Lifecurve screen
        /// </summary>
        public Result OnRowAdd()
        {
            Result l_result = Result.Success;

            IPredictiveCurvePoint l_tpnt;
            IPredictiveCurve l_curve;
            IComponent l_comp = null;
            bool l_saveOK = true;

            int l_pointKey = 0;
            int l_XVal = 0;
            int l_YVal = 0;

            if  (CompList  != null ) 
            {
                GridState l_gridState;
                // The grid state is found by a control whose name contains gPredictiveCurvePoints;
                // with none, the method returns Success without changes.
                l_gridState = (GridState)GetControlValueContaining("gPredictiveCurvePoints");

                if ( l_gridState != null )
                {
                    //- parse out the selected row's key 
                    if ( l_gridState.SelectedKey is string  )
                    {
                        string l_selectedKey = (string)l_gridState.SelectedKey;
                        // A null or empty string key leaves l_pointKey at 0; non-numeric text
                        // makes int.Parse throw.
                        if (l_selectedKey != null &&  l_selectedKey.Length > 0 )
                            l_pointKey = int.Parse(l_selectedKey);
                    }
                    else if ( l_gridState.SelectedKey is int )
                    {
                        l_pointKey = (int)l_gridState.SelectedKey;
                    }

                    //- If adding a new row, pull out the parameters the user's entered
                    if (l_pointKey == 0)
                    {
                        // With no selected key, the added rows' cells supply key, X and Y. Each
                        // row overwrites the previous values, so with two added rows whose X is 5
                        // and then 8, X ends as 8. A cell value that is not an integer makes
                        // int.Parse throw.
                        foreach (GridState.GridRow l_addedRow in l_gridState.AddedRows ) //gets a collection of dataRows
                        {
                            foreach (GridState.GridCell l_cell in l_addedRow.Cells)	
                            {
                                if (l_cell.Column.ID == "gcPointsKey")
                                {
                                    l_pointKey =  int.Parse(l_cell.Value.ToString());
                                }
                                if (l_cell.Column.ID == "gcXValue")
                                {
                                    l_XVal =  int.Parse(l_cell.Value.ToString());
                                }

                                if (l_cell.Column.ID == "gcYValue")
                                {
                                    l_YVal =  int.Parse(l_cell.Value.ToString());
                                }
                            }
                        }
                    }

                    l_curve = (IPredictiveCurve) CompList.GetByID(m_CURVE);
                    if ( l_curve != null ) 
                    {
                        // If FindByKey leaves l_comp null, the else branch below creates a new
                        // point.
                        l_result += l_curve.PredictiveCurvePoints.FindByKey(l_pointKey, ref l_comp); 
                        l_tpnt = (IPredictiveCurvePoint)l_comp;

                        //User is updating an existing 
                        if ( l_tpnt != null )
                        {
                            // An existing point is updated only while the accumulated result is
                            // still successful after its validation.
                            l_result += l_tpnt.ValidatePoint();
                            if (l_result.IsSuccess)
                            {
                                l_result += l_tpnt.Update();
                                if (l_result.IsSuccess)
                                {
                                    
                                }
                            }
                        }
                            // User is adding a new 
                        else 
                        {
                            // The new point gets the parsed X and Y, is added to the collection,
                            // and is then fetched back from the collection by its PrimaryKey
                            // before validation and Add.
                            l_tpnt = (IPredictiveCurvePoint)NewComponent(m_COMPONENT_CURVE_POINT);
                            l_tpnt.XValue = l_XVal;
                            l_tpnt.YValue = l_YVal;
                            l_result += l_curve.PredictiveCurvePoints.Add(l_tpnt);
                            l_result += l_curve.PredictiveCurvePoints.FindByKey(l_tpnt.PrimaryKey, ref l_comp);

                            l_tpnt = (IPredictiveCurvePoint)l_comp;
                            if (l_tpnt != null)
                            {
                                l_result += l_tpnt.ValidatePoint();
                                if (l_saveOK)
                                {
                                    l_result += l_tpnt.Add();                                    
                                }
                                //- accept edits to the new rows, otherwise the grid will
                                //  have some left over code making things confusing
                                l_gridState.AcceptEdits();
                            }
                        }
                    }
                }
            }
            return l_result;
        }


        /// <summary>
        /// Fires when a row is changed in the grid of tyhe create lifecurve screen
        /// </summary>
        public Result OnRowChange()
        {
            // Runs ValidatePoint and Update on every point of the curve. The curve must be in
            // CompList, because the lookup is cast and used without a null check. Because l_result
            // accumulates, once one point fails, later points are still validated but not updated.
            Result l_result = Result.Success;
            bool l_saveOK = true;

            //- There should really only be one

            foreach (IPredictiveCurvePoint l_tpnt in 
                ((IPredictiveCurve) CompList.GetByID(m_CURVE)).PredictiveCurvePoints)

            if (l_tpnt != null)
            {
                l_result += l_tpnt.ValidatePoint();
                if (l_result.IsSuccess)
                {
                    l_result += l_tpnt.Update();
                    if ( l_result.IsSuccess )
                    {
                    }
                }
            }
            return l_result;
        }

        public Result OpenInfoviewer()
        {
            Result l_result = Result.Success;
            IPredictiveCurve l_curv = (IPredictiveCurve) CompList.GetByID(m_CURVE);
            // Returns Success without opening anything when no curve is registered.
            if ( l_curv == null )
               return l_result;

            IPredictiveCurve l_curveKey  = (IPredictiveCurve)NewComponent(m_COMPONENT_CURVE);
            // The viewer receives only the curve's PredictiveCurveKey, and its result becomes this
            // method's result.
            l_result = CallChildApplet(m_APPLET_INFOVIEWER, null, l_curv.PredictiveCurveKey);
            return l_result;
        }
        #endregion

    }
}
