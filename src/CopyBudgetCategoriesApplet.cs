/*
 * Runs a modal dialog that copies the budget categories of one year into other years of the same
 * budget definition, raising each copied amount by an annual change. InitView stores the starting
 * year in state and opens the dialog. InitialLoad then reads the definition's budget period to
 * fill the year dropdown, the categories grid and the target-years grid. OnCopyCategory validates
 * input, stores the annual change and source year in state, and probes for categories that already
 * exist in the target years. With none found it copies at once; otherwise a prompt answered
 * through ReturnFromCopyPrompt decides whether existing ones are overwritten or skipped.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.AssetManagement.AssetAnalysis
{
    public class CopyBudgetCategoriesApplet : ChildVisualApplet
    {
        /// <summary>
        /// Key of the budget definition whose categories are copied; InitView sets it, and it is
        /// carried across requests through the _BudgetKey state value.
        /// </summary>
        protected int m_BudgetKey = 1;

        protected override void SaveStateSettings(bool final)
        {
            // m_BudgetKey is a plain field, so it is written to state here and read back in
            // RetrieveStateSettings; the other values this class uses are kept in state directly.
            SaveStateValue("_BudgetKey", this.m_BudgetKey);

            base.SaveStateSettings(final);
        }

        protected override Core.Result RetrieveStateSettings()
        {
            // Direct cast, so the _BudgetKey state value must hold an int, as written by
            // SaveStateSettings.
            this.m_BudgetKey = (int)GetStateValue("_BudgetKey");
 
            return base.RetrieveStateSettings();
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            // Clears every state key the class writes, including the three that are set only
            // through SaveStateValue calls in other methods.
            this.ClearStateValue("_BudgetKey");
            this.ClearStateValue("_CurrentViewYear");
            this.ClearStateValue("_AnnualChange");
            this.ClearStateValue("_CopyFromYear");
        }
              
        public Core.Result InitView(int BudgetKey, int ViewYear)
        {
            Core.Result res = Core.Result.Success;
            
            // Stored before the dialog opens because InitialLoad, LoadViewYear and LoadYearsGrid
            // read the year from state rather than take it as a parameter, and their casts expect
            // an int.
            SaveStateValue("_CurrentViewYear", ViewYear);

            this.m_BudgetKey = BudgetKey;
            res = this.OpenModalWindow(this.PagePath + @"/BudgetAnalysis/CopyBudgetCategories.aspx", 450, 586, this.LoadLocalString("WindowTitle"));

            return res;
        }
               
        protected override Core.Result InitialLoad()
        {
            Core.Result res = Core.Result.Success;

            res += base.InitialLoad();

            IAssetBudgetDefinition abd = (IAssetBudgetDefinition)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.AssetBudgetDefinition");
            if (abd != null)
            {
                abd.AssetBudgetDefinitionKey = this.m_BudgetKey;
                res += abd.LoadByKey();

                // BudgetPeriod is the number of years in the definition, and years are numbered
                // from 1 up to it; a period of 3 gives dropdown entries and target rows for years
                // 1, 2 and 3.
                int numyrs = abd.BudgetPeriod;

                // LoadViewYear also fills the categories grid for the stored view year, and
                // LoadYearsGrid preselects the later years, so both need the _CurrentViewYear
                // value saved by InitView.
                res += this.LoadViewYear(numyrs);
                res += this.LoadYearsGrid(numyrs);
            }
            return res;
        }

        private Core.Result LoadViewYear(int NumOfYears)
        {
            Core.Result res = Core.Result.Success;
            DropDownBox ddb = (DropDownBox)this.FindControl("ddbViewYear");

            if (ddb != null)
            {
                //Load Dropdown with years based on Budget period specified.
                string ViewYearMessage = "ViewYear";
                for (int i = 1; i <= NumOfYears; i++)
                {
                    // The localized ViewYear text gets the year number as its argument, while the
                    // item's value is the bare number, which OnChangeViewYear and OnCopyCategory
                    // convert back to an int.
                    string YearName = this.LoadLocalString(ViewYearMessage, i.ToString());
                    DropDownItem ddi = new DropDownItem(YearName, i.ToString(), null);
                    ddb.Items.Add(ddi);
                }

                // With a period of zero the dropdown stays empty and the categories grid is not
                // loaded.
                if (NumOfYears > 0)
                {
                    //Now get current view year
                    int ViewYear = (int)this.GetStateValue("_CurrentViewYear");

                    res += LoadGridBasedOnViewYear(ViewYear);

                    //Set the dropdown to the year to previously being viewed by the user.
                    ddb.DefaultValue = ViewYear.ToString();
                }
            }

            return res;
        }

        /// <summary>
        /// Adds one target-year row per budget year, keyed by the year number, and preselects each
        /// year after the view year; with view year 2 of 5, rows 3, 4 and 5 start selected.
        /// </summary>
        private Core.Result LoadYearsGrid(int NumOfYears)
        {
            Core.Result res = Core.Result.Success;
            int ViewYear = (int)GetStateValue("_CurrentViewYear");
            Grid gYears = (Grid)FindControl("gYears");
            if (gYears != null)
            {
                string ViewYearMessage = "ViewYear";
                for (int i = 1; i <= NumOfYears; i++)
                {
                    string RowID = "";
                    //Add a row into the grid with the year # as the key
                    RowID = gYears.AddRow(i);
                    // A null or empty row ID means the row was not added, so its cells and
                    // selection are skipped.
                    if (RowID != null && RowID.Length > 0)
                    {
                        string YearName;

                        YearName = this.LoadLocalString(ViewYearMessage, i.ToString());

                        res += gYears.SetCellData(RowID, "gcYearKey", i);
                        res += gYears.SetCellData(RowID, "gcYearName", YearName);

                        //Now, preselect the years following the view year
                        if (i > ViewYear)
                        {
                            gYears.State.SelectRowByKey(i, true);

                        }
                    }
                }
            }
            
            return res;
        }

        public Core.Result OnChangeViewYear()
        {
            Core.Result res = Core.Result.Success;
            int ViewYear = Converter.CastToInt(this.GetControlValue("ddbViewYear"));

            // Only a positive year reloads the grid; otherwise it keeps its rows. The stored
            // _CurrentViewYear and the preselection in gYears are left unchanged.
            if (ViewYear > 0)
            {
                res += LoadGridBasedOnViewYear(ViewYear);
            }

            return res;
        }

        /// <summary>
        /// Replaces the categories grid with the definition's categories for the given year, one
        /// row per category keyed by its category key, and selects every row so that all are copied
        /// unless the user deselects some.
        /// </summary>
        private Core.Result LoadGridBasedOnViewYear(int ViewYear)
        {
            Core.Result res = Core.Result.Success;

            IAssetBudgetCategoryCollection colBudgetCat = (IAssetBudgetCategoryCollection)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.AssetBudgetCategoryCollection");
            if (colBudgetCat != null)
            {
                colBudgetCat.AssetBudgetDefinition = m_BudgetKey;
                colBudgetCat.BudgetYear = ViewYear;

                res += colBudgetCat.Load();

                Grid gCategories = (Grid)this.FindControl("gCategories");
                // Both the grid control and the posted grid state are fetched. When the control
                // exists, its own State is filled; otherwise the posted state is, so the reload
                // works either way.
                GridState gsCategories = (GridState)this.GetControlValue("gCategories");
                if ((gCategories != null) || (gsCategories != null))
                {
                    if (gCategories != null)
                    {
                        gsCategories = gCategories.State;
                    }

                    // Cleared first so that switching years replaces the previous year's rows
                    // instead of appending to them.
                    gsCategories.ClearData();

                    foreach (IAssetBudgetCategory oAssetBudgetCategory in colBudgetCat)
                    {

                        int iCategoryKey = oAssetBudgetCategory.AssetBudgetCategoryKey;
                        string RowID = "";
                        RowID = gsCategories.AddRow(iCategoryKey);
                        if (RowID != null && RowID.Length > 0)
                        {
                            //Now insert data into the grid
                            res += gsCategories.SetCellData(RowID, "gcKey", iCategoryKey);
                            res += gsCategories.SetCellData(RowID, "gcName", oAssetBudgetCategory.Name);
                            res += gsCategories.SetCellData(RowID, "gcAmount", oAssetBudgetCategory.BudgetAmount);
                            res += gsCategories.SetCellData(RowID, "gcCatOrder", oAssetBudgetCategory.CategoryOrder);

                            //Also, highlight all categories
                            gsCategories.SelectRowByKey(iCategoryKey, true);
                        }
                    }

                }

            }

            return res;
        }

        public Core.Result OnCopyCategory()
        {
            Core.Result res = Core.Result.Success;

            if (this.ValidatePageControls())
            {
                //Get ViewYear Info
                int ViewYear = Converter.CastToInt(this.GetControlValue("ddbViewYear"));
                
                //Get Annual change value
                decimal AnnualChange = 0;
                // A blank annual change box means 0, and any other text goes through
                // decimal.Parse. The value is added to each copied amount, not applied as a
                // percentage.
                string sAnnualChange = this.GetControlValue("ebAnnualChange").ToString();
                if (sAnnualChange.Trim().Length > 0)
                {
                    AnnualChange = decimal.Parse(sAnnualChange);
                }

                if(this.ValidateGridSelections())
                {
                    //Save off for now - this way we can just pull it out if the prompt/callback is necesary 
                    this.SaveStateValue("_AnnualChange", AnnualChange);
                    this.SaveStateValue("_CopyFromYear", ViewYear);

                    bool HasDups = false;

                    //Check for duplicates first, before going past this point
                    res += this.CheckForDuplicateCategories(out HasDups);

                    // Passing true overwrites nothing here, since the probe found no existing
                    // category in any target year.
                    if (HasDups == false)
                    {
                        //if the prompt is open, this will be done in the callback specified in the prompt request
                        res += this.CopyCategories(true);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Copies each selected category into each selected year except the source year. BudgetAmt
        /// starts at the source amount for every category, and each add or overwrite raises it by
        /// AnnualChange through the ref parameter. With amount 1000, change 50 and years 2, 3 and 4
        /// in that order, the copies get 1050, 1100 and 1150. A skipped duplicate leaves BudgetAmt
        /// unchanged, so the next year gets only one step. Years follow the order in which
        /// SelectedRows returns them.
        /// </summary>
        private Core.Result CopyCategories(bool bCopyDups)
        {
            Core.Result res = Core.Result.Success;

            //Retrieve drop down values for where we're copying to, and what we're copying
            decimal AnnualChange = (decimal)GetStateValue("_AnnualChange");
            int CopyFromYear = (int)GetStateValue("_CopyFromYear");
            GridState gsCategories = (GridState)this.GetControlValue("gCategories");
            GridState gsCopyToYears = (GridState)this.GetControlValue("gYears");


            if (gsCategories != null && gsCopyToYears != null)
            {
                //Loop through grid selections to get stuff to save, then save one at a time
                foreach (GridState.GridRow gsCategoryRow in gsCategories.SelectedRows)
                {
                    // Category and year keys are read from grid cells by internal column ID and
                    // match the keys stored when the rows were added.
                    int CopyFrom_CategoryKey = Converter.CastToInt(gsCategoryRow.Cells.GetByInternalColumnID("CategoryKey").Value);
                    IAssetBudgetCategory CopyFrom_oldcat = (IAssetBudgetCategory)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.AssetBudgetCategory");
                    if (CopyFrom_oldcat != null)
                    {
                        CopyFrom_oldcat.AssetBudgetCategoryKey = CopyFrom_CategoryKey;
                        res += CopyFrom_oldcat.LoadByKey();

                        decimal BudgetAmt = CopyFrom_oldcat.BudgetAmount;

                        foreach (GridState.GridRow gsYearsRow in gsCopyToYears.SelectedRows)
                        {
                            int CopyToYear = Converter.CastToInt(gsYearsRow.Cells.GetByInternalColumnID("YearKey").Value);

                            if (CopyToYear != CopyFromYear)
                            {
                                res += this.AddCopiedCategories(AnnualChange, CopyFrom_oldcat, ref BudgetAmt, CopyToYear, bCopyDups);
                            }
                        }

                    }

                }
                // The dialog closes only if the accumulated result is still successful; otherwise
                // it stays open and that result is returned.
                if (res.IsSuccess)
                {
                    res += this.CloseModalView();
                }
            }

            return res;
        }

        /// <summary>
        /// Creates or overwrites the copy of one category for one target year. The definition key,
        /// name and year identify the category, and LoadByID looks it up by them.
        /// </summary>
        private Core.Result AddCopiedCategories(decimal AnnualChange, IAssetBudgetCategory oOldCat, ref decimal BudgetAmt, int iBudgetYear, bool bCopyDups)
        {
            Core.Result res = Core.Result.Success;

            IAssetBudgetCategory newcat = (IAssetBudgetCategory)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.AssetBudgetCategory");

            if (newcat != null)
            {
                //Copy all the major stuff from the existing category                               
                newcat.AssetBudgetDefinition.AssetBudgetDefinitionKey = m_BudgetKey;
                newcat.Name = oOldCat.Name;
                newcat.BudgetYear = iBudgetYear;

                //Check to see if the category for this year already exists
                res += newcat.LoadByID();

                // No match: Clear resets the values set for the lookup, so the identifying fields
                // are set again. The new amount is the running BudgetAmt plus AnnualChange, which
                // is also written back to the caller's BudgetAmt.
                if (res.IsSuccess && res.IsNoDataFound)
                {
                    //Reset before setting some properties                                   
                    newcat.Clear();

                    newcat.AssetBudgetDefinition.AssetBudgetDefinitionKey = m_BudgetKey;
                    newcat.Name = oOldCat.Name;
                    newcat.BudgetYear = iBudgetYear;

                    //set "others"
                    newcat.Description = oOldCat.Description;
                    newcat.BudgetAmount = BudgetAmt = BudgetAmt + AnnualChange;
                    newcat.FundingFormula.HandlerKey = oOldCat.FundingFormula.HandlerKey;

                    res += newcat.Add();

                }
                else if (res.IsSuccess && !res.IsNoDataFound)
                {
                    //Only overwrites if deemed the user wants, otherwise ignores completely
                    if (bCopyDups)
                    {
                        // Overwrite path: the loaded category keeps its identity and takes the
                        // source's description, the stepped amount and the funding formula
                        // handler, then is saved with Update. With bCopyDups false, nothing is
                        // written and BudgetAmt stays as it was.
                        newcat.Description = oOldCat.Description;
                        newcat.BudgetAmount = BudgetAmt = BudgetAmt + AnnualChange;
                        newcat.FundingFormula.HandlerKey = oOldCat.FundingFormula.HandlerKey;

                        res += newcat.Update();
                    }
                }

            }

            return res;
        }

        /// <summary>
        /// Returns false and sets a message on the grid at fault when no category is selected, when
        /// no year is selected, or when the only selected year is the view year. A selection of
        /// several years that includes the view year passes, because CopyCategories skips the
        /// source year.
        /// </summary>
        private bool ValidateGridSelections()
        {
            bool bIsValid = true;
            int ViewYear = Converter.CastToInt(this.GetControlValue("ddbViewYear"));
            GridState gsCategories = (GridState)this.GetControlValue("gCategories");
            GridState gsCopyToYears = (GridState)this.GetControlValue("gYears");

            if (gsCategories != null && gsCopyToYears != null)
            {
                if (gsCategories.SelectedRows.Count <= 0)
                {
                    bIsValid = false;
                    // throw validation at categories + taskbar at top
                    string msg = "SelectCategory";
                    this.SetValidationMessage("gCategories", this.LoadLocalString(msg, msg));

                }

                if (gsCopyToYears.SelectedRows.Count <= 0)
                {
                    bIsValid = false;
                    // throw validation at Years + taskbar at top
                    string msg = "SelectYear";
                    this.SetValidationMessage("gYears", this.LoadLocalString(msg, msg));

                }
                else if (gsCopyToYears.SelectedRows.Count == 1 && Converter.CastToInt(gsCopyToYears.SelectedKey) == ViewYear)
                {
                    bIsValid = false;

                    // throw validation at Years + taskbar at top
                    string msg = "SelectYearOtherThanView";
                    this.SetValidationMessage("gYears", this.LoadLocalString(msg, msg));

                }
            }

            return bIsValid;
        }

        /// <summary>
        /// Checks each selected category against each selected target year other than the source
        /// year and stops at the first category that already exists there. On a hit, it opens an
        /// OK/Cancel prompt whose answer goes to ReturnFromCopyPrompt, with Cancel passed as the
        /// button argument.
        /// </summary>
        private Core.Result CheckForDuplicateCategories(out bool bHasDups)
        {
            Core.Result res = Core.Result.Success;

            bHasDups = false;
            //Retrieve drop down values for where we're copying to, and what we're copying
            int CopyFromYear = (int)GetStateValue("_CopyFromYear");

            GridState gsCategories = (GridState)this.GetControlValue("gCategories");
            GridState gsCopyToYears = (GridState)this.GetControlValue("gYears");


            if (gsCategories != null && gsCopyToYears != null)
            {
                //For each category...
                foreach (GridState.GridRow gsCategoryRow in gsCategories.SelectedRows)
                {
                    int CopyFrom_CategoryKey = Converter.CastToInt(gsCategoryRow.Cells.GetByInternalColumnID("CategoryKey").Value);
                    IAssetBudgetCategory CopyFrom_oldcat = (IAssetBudgetCategory)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.AssetBudgetCategory");
                    if (CopyFrom_oldcat != null)
                    {
                        CopyFrom_oldcat.AssetBudgetCategoryKey = CopyFrom_CategoryKey;
                        res += CopyFrom_oldcat.LoadByKey();

                        //and for each year...
                        foreach (GridState.GridRow gsYearsRow in gsCopyToYears.SelectedRows)
                        {
                            int CopyToYear = Converter.CastToInt(gsYearsRow.Cells.GetByInternalColumnID("YearKey").Value);

                            //make sure the year we're copying to is different from the one we're copying from, though it should never be not different.
                            if (CopyToYear != CopyFromYear)
                            {
                                IAssetBudgetCategory newcat = (IAssetBudgetCategory)this.NewComponent("Welririx.AssetManagement.AssetAnalysis.AssetBudgetCategory");

                                if (newcat != null)
                                {
                                    //Copy all the major stuff from the existing category                               
                                    newcat.AssetBudgetDefinition.AssetBudgetDefinitionKey = m_BudgetKey;
                                    newcat.Name = CopyFrom_oldcat.Name;
                                    newcat.BudgetYear = CopyToYear;

                                    //Check to see if the category for this year already exists
                                    res += newcat.LoadByID();
                                    // A successful lookup that found data means the target year
                                    // already has this category. The inner break ends the year
                                    // loop, and the check after that loop ends the category loop.
                                    if (res.IsSuccess && !res.IsNoDataFound)
                                    {
                                        bHasDups = true;
                                        break;
                                    }

                                }
                            }
                        }

                    }
                    if (bHasDups)
                    {
                        break;
                    }
                }

                if (bHasDups)
                {
                    //Stop this whole shebang by showing the warning and doing a callback
                    string msg = Core.ServerApplication.Strings.LoadLocalString("CopyDuplicateCategory", this);
                    // Copying does not start here; it continues in ReturnFromCopyPrompt once the
                    // user answers.
                    this.OpenMessageBox(msg, CmdShowMessageBox.MessageBoxType.OKCancel, new EventDelegate(this.ReturnFromCopyPrompt), CmdShowMessageBox.MessageBoxButton.Cancel);
                }
            }

            return res;
        }

        /// <summary>
        /// Maps the prompt answer to the overwrite flag by comparing the first value's text with
        /// the button names. OK overwrites existing categories, Cancel copies only the missing
        /// ones, and an empty or other answer copies nothing.
        /// </summary>
        public Core.Result ReturnFromCopyPrompt(params object[] vals)
        {
            Core.Result res = Core.Result.Success;

            if (vals.Length > 0 && vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.OK.ToString())
            {
                //If OK is clicked
                res += this.CopyCategories(true);
            }
            else if (vals.Length > 0 && vals[0].ToString() == CmdShowMessageBox.MessageBoxButton.Cancel.ToString())
            {
                //If "cancel" (== simply ignore dups)
                res += this.CopyCategories(false);
            }



            return res;
        }
    }
}
