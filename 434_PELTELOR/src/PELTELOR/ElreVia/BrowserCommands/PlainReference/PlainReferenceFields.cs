using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.BrowserCommands.PlainReference
{
	// The fields of the two partial classes whose other halves no part holds.
	internal sealed partial class PlainReferenceVarRef
	{
		private PointerWatchExpression _pointerWatchExpression;
	}

	internal sealed partial class PointerWatchExpression
	{
		private IExpression _orgExpression;
		private ICompiledType _type;
	}
}
