using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Interface specifies if an input action is using a code literal.
	/// </summary>
	/// <remarks>
	/// If the input action uses one or more code literal they are provided by this method.
	/// </remarks>
	[ReleasedInterface]
	public interface IInputActionUsesCodeLiteral
	{
		/// <summary>
		/// Gets the STCode objects.
		/// </summary>
		/// <value>The STCode objects.</value>
		IEnumerable<IInputCodeSnippet> STCodeObjects { get; }
	}
}
