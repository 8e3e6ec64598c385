/*
 * Holds one activity's cost for a funding year, read from the FUNDINGYEAR, ACTCODE and COST
 * columns of a data row, and writes it out as a new grid row.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.UI.Web.Controls;

using Welririx.AssetManagement;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public class SummarizedActivityRecord
	{
		public Int32 fundingYear;
		public String activity;
		public Double cost;
        public Double subTotal;

        public SummarizedActivityRecord(DataRow row)
		{
			fundingYear = Converter.CastToInt(row["FUNDINGYEAR"]);
			activity = Converter.CastToString(row["ACTCODE"]);
			cost = Converter.CastToDouble(row["COST"]);
            subTotal = 0.0;
		}

		public void AddToGrid(Grid grid)
		{
			// add the new row
			string newKey = "";
			newKey = grid.AddRow();
			grid.SetCellData(newKey, "gcBudgetYear", fundingYear);
			grid.SetCellData(newKey, "gcActivity", activity);
			grid.SetCellData(newKey, "gcCost", cost);
            // subTotal starts at 0.0, so the subtotal cell stays empty unless a caller sets a
            // positive value.
            if (subTotal > 0.0)
            {
                grid.SetCellData(newKey, "gcSubTotal", subTotal);
            }
		}
	}
}
