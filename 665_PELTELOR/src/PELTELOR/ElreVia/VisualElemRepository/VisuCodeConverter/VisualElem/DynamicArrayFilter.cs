/*
 * Variable filter that accepts every IVariable, only static IVar declarations, and only structure
 * types that are pointers to arrays in a signature carrying the DynamicArray attribute.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem
{
	internal sealed class DynamicArrayFilter : IVariableFilter
	{
		public bool Filter(IVariable variable)
		{
			return true;
		}

		public bool Filter(IVar variable)
		{
			return (VariableType.Static == variable.VarType);
		}

		public bool Filter(IType structureType, ISignature signature)
		{
			bool res = false;
			if (signature.HasAttribute("DynamicArray") && structureType is IPointerType)
			{
				IPointerType pt = (IPointerType)structureType;
				res = (TypeClass.Array == pt.Base.Class);
			}
			return res;
		}
	}
}
