/*
 * Holds the names of a type's and a method's generic parameters as immutable arrays, set once in
 * the constructor.
 */
namespace ELREVIA.AssemblyAnalyzer
{
	using System.Collections.Immutable;

	internal class DisassemblingGenericContext
	{
		public DisassemblingGenericContext(ImmutableArray<string> typeParameters, ImmutableArray<string> methodParameters)
		{
			MethodParameters = methodParameters;
			TypeParameters = typeParameters;
		}

		public ImmutableArray<string> MethodParameters { get; }

		public ImmutableArray<string> TypeParameters { get; }
	}
}
