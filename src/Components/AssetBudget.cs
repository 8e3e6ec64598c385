/*
 * Stores budget definitions and their per-year categories as database components. A definition
 * gives a budget period. Each category belongs to one definition and one budget year and carries
 * an amount, an order and an optional funding formula. Adding a category numbers it after the
 * others of its definition and year. The category collection, filtered by definition and year,
 * returns categories in that order.
 */
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.AssetManagement.AssetAnalysis
{
	public interface IAssetBudgetDefinition : IComponent
	{
		int AssetBudgetDefinitionKey { get; set; }
		string Name { get; set; }
		string Description { get; set; }
		int BudgetPeriod { get; set; }
	}

	/// <summary>A budget definition: a named budget over a number of years; its categories hold the amounts per year.</summary>
	[DBTable("AssetBudgetDefinition")]
	public class AssetBudgetDefinition : BusinessComponent, IAssetBudgetDefinition
	{
		#region Fields
		[DBKey] public int AssetBudgetDefinitionKey { get; set; }
		[DBNaturalKey] public string Name { get; set; }
		[DBField] public string Description { get; set; }
		[DBField] public int BudgetPeriod { get; set; }
		#endregion
	}

	public class AssetBudgetDefinitionCollection : BusinessCollection<IAssetBudgetDefinition> { }

	public interface IAssetBudgetCategory : IComponent
	{
		int AssetBudgetCategoryKey { get; set; }
		IAssetBudgetDefinition AssetBudgetDefinition { get; set; }
		string Name { get; set; }
		int BudgetYear { get; set; }
		string Description { get; set; }
		decimal BudgetAmount { get; set; }
		int CategoryOrder { get; set; }
		IEventHandler FundingFormula { get; set; }
	}

	/// <summary>A category of a budget definition in one budget year: an amount and its funding formula.</summary>
	[DBTable("AssetBudgetCategory")]
	public class AssetBudgetCategory : BusinessComponent, IAssetBudgetCategory
	{
		#region Fields
		[DBKey] public int AssetBudgetCategoryKey { get; set; }
		[DBNaturalKey] public IAssetBudgetDefinition AssetBudgetDefinition { get; set; }
		[DBNaturalKey] public string Name { get; set; }
		[DBNaturalKey] public int BudgetYear { get; set; }
		[DBField] public string Description { get; set; }
		[DBField] public decimal BudgetAmount { get; set; }
		[DBField] public int CategoryOrder { get; set; }
		[DBField] public IEventHandler FundingFormula { get; set; }
		#endregion

		/// <summary>A new category comes last in its year.</summary>
		public override Result Add()
		{
			// The next order is one past the highest order already used by this definition and
			// year, and COALESCE makes an empty year start at 1. Example: orders 1, 2 and 3 exist,
			// so the new category gets 4. AssetBudgetDefinition must be set before Add.
			CategoryOrder = Converter.CastToInt(SqlDatabase.Scalar("SELECT COALESCE(MAX(CategoryOrder),0)+1 FROM AssetBudgetCategory WHERE AssetBudgetDefinition = @p0 AND BudgetYear = @p1",
				AssetBudgetDefinition.AssetBudgetDefinitionKey, BudgetYear));
			return base.Add();
		}
	}

	public interface IAssetBudgetCategoryCollection : IComponentCollection, IEnumerable<IAssetBudgetCategory>
	{
		int AssetBudgetDefinition { get; set; }
		int BudgetYear { get; set; }
		Result UpdateAll(object context);
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
	}

	/// <summary>The categories of a definition and year, in CategoryOrder.</summary>
	public class AssetBudgetCategoryCollection : BusinessCollection<IAssetBudgetCategory>, IAssetBudgetCategoryCollection
	{
		/// <summary>
		/// Every load of this collection comes back sorted by CategoryOrder, lowest first, and
		/// RunBatchTask spends the categories in that order.
		/// </summary>
		public AssetBudgetCategoryCollection() { SetOrderBy("CategoryOrder", OrderByDirection.Ascending); }

		#region Filters
		[DBFilter] public int AssetBudgetDefinition { get; set; }
		[DBFilter] public int BudgetYear { get; set; }
		#endregion

		#region Transactions
		/// <summary>
		/// The transaction name is accepted for the interface, and the base class's commit and
		/// rollback, which take no name, are called instead.
		/// </summary>
		public Result CommitTransaction(string name) { return CommitTransaction(); }
		public Result RollBackTransaction(string name) { return RollBackTransaction(); }
		#endregion
	}
}
