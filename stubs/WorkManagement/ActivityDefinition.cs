// Stand-in for the Welririx platform: work management's activity definitions (a code and a description).
using Welririx.Core.Business;

namespace Welririx.WorkManagement
{
	public interface IActivityDefinition : IComponent
	{
		int ActivityDefinitionKey { get; set; }
		string ActivityCode { get; set; }
		string Description { get; set; }
	}

	/// <summary>An activity definition; LoadByID finds it by its code.</summary>
	[DBTable("ActivityDefinition")]
	public class ActivityDefinition : BusinessComponent, IActivityDefinition
	{
		[DBKey] public int ActivityDefinitionKey { get; set; }
		[DBNaturalKey] public string ActivityCode { get; set; }
		[DBField] public string Description { get; set; }
	}

	public class ActivityDefinitionCollection : BusinessCollection<IActivityDefinition> { }
}
