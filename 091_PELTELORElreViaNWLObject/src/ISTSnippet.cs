using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// An ISTSnipet is wired to every <see cref="BoxOperatorImpl"/> so that the associated
	/// snippet is actively used for ST generation and compilation whenever the flag
	/// <see cref="BoxOperatorImpl.IsInlined"/> is <c>true</c>.
	/// </summary>
	[ReleasedInterface]
	public interface ISTSnippet : INWLItem
	{
		/// <summary>ST implementation object that contains the replacement expression</summary>
		ISTImplementationObject Snippet { get; set;}

		/// <summary>Initializes NWLItem.Id with Environment.TickCount and calls Initialize() of <see cref="Snippet"/> (if not null).</summary>
		void Initialize();
	}
}
