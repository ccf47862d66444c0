/*
 * Answers three language-model questions for the ladder editor: whether a position of an object is
 * a breakpoint position in an online application, which builder to create, and which IEC type an
 * operand on a ladder element has. TypeDetermination turns an operand path into the element that
 * owns the operand and picks a handler by the element's kind. Coils and contacts are BOOL, and a
 * block yields its type name. Input and output variables walk along their sequence to the next
 * block, pin or boolean element and read the pin type from the block's symbol information. Empty
 * or ANY pin types fall back to BOOL, and an exception yields null.
 */
using System.Linq;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using _3S.ELREVIA.LadderObjectAP.Util;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
	/// <summary>
	/// Answers breakpoint queries for the breakpoint framework by asking the breakpoint manager for
	/// the object's breakpoint positions.
	/// </summary>
	[TypeGuid("{E21616F0-56BF-4A4D-A013-B282D18D910D}")]
	public sealed class BreakpointInformationService : IBreakpointInformationService
	{
		/// <summary>
		/// The application comes from the online locus, while project and object come from locus.
		/// The lengths of the positions are not used.
		/// </summary>
		public bool IsBreakpointPosition(ILocus onlineAppLocus, ILocus locus, long positionId)
		{
			// A false return from the manager or a null array both answer false; otherwise the id
			// must appear among the listed positions.
			long[] positions;
			int[] unusedLengths;
			// The breakpoint manager's contract (022) lists the breakpoint positions of the object.
			return APEnvironment.BPMgr.GetBreakpointPositions(onlineAppLocus.ObjectGuid(), locus.ProjectHandle(), locus.ObjectGuid(), out positions, out unusedLengths)
				&& positions != null && positions.Contains(positionId);
		}
	}
	
	[TypeGuid("{A5341EE1-C456-4BC9-A67F-9DB974173876}")]
	public sealed class LanguageModelBuilderFactory : ILanguageModelBuilderFactory
	{
		public ILanguageModelBuilder6 CreateLanguageModelBuilder()
		{
			// The as-cast gives null when the manager's builder does not implement
			// ILanguageModelBuilder6, so callers get null rather than an exception.
			return APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder6;
		}
	}
	
	internal static class TypeDetermination
	{
		private const string BOOL_TYPE = "BOOL";
		private const string ANY_TYPE = "ANY";

		/// <summary>
		/// Returns a type name such as "BOOL", or null when an argument is missing, the path does
		/// not point at an operand, the owning element is of an unhandled kind, or a lookup throws.
		/// </summary>
		public static string GetTypeOfItem(SymbolInformationService symInfo, string operandExpression, ILadderPath path, IIdentificationModel identModel, ILocus locus)
		{
			// Common checks
			if (path == null || identModel == null || locus == null || string.IsNullOrEmpty(operandExpression))
			{
				return null;
			}

			// Only continue if operandExpression is Operand Expression
			if (path.Part != LadderPathPart.Operand)
			{
				return null;
			}

			// Get Object specific Type
			try
			{
				// WithoutPart drops the operand part and GetParent then yields the element that
				// owns the operand, so an operand above a contact resolves to that contact.
				ILadderPath ladderPath = path.WithoutPart().GetParent();
				object ladderObject = identModel.GetObject(ladderPath);
				
				switch (ladderObject)
				{
					case Block block:
						return HandleBlockInstance(symInfo, block, locus);

					case InVariable _:
						return HandleInVariable(symInfo, ladderPath, identModel, locus);

					case OutVariable _:
						return HandleOutVariable(symInfo, ladderPath, identModel, locus);

					case Coil _:
					case Contact _:
						return BOOL_TYPE;

					default:
						return null;
				}
			}
			catch
			{
				// Exceptions from path navigation or symbol lookups are swallowed so the caller
				// only sees an unknown type.
				return null;
			}
		}

		private static string HandleBlockInstance(SymbolInformationService symInfo, Block parentBlock, ILocus locus)
		{
			string typeName = parentBlock.BlockType;

			// Block types that have operator information get no type name.
			if (symInfo.GetOperatorInformation(parentBlock.BlockType) != null)
			{
				return null;
			}

			Operator callType = symInfo.GetBlockCallType(parentBlock.BlockType, locus);
			switch (callType)
			{
				case Operator.FBCall:
				case Operator.FBCallWithEmpty:
					// For function block calls the type is the original name of the signature's
					// parent object; if that lookup yields nothing, the raw BlockType is kept.
					ISignature2 signature = SymbolInformationService.GetBlockSignature(parentBlock.BlockType, locus);
					if (signature != null)
					{
						var symbolName = APEnvironment.LanguageModelMgr.FindSignature(signature.ParentObjectGuid, out var pcc)?.OrgName;
						if (!string.IsNullOrEmpty(symbolName))
							typeName = symbolName;
					}
					return typeName;
			}

			// Type name is unchanged for other call types
			return typeName;
		}

		/// <summary>
		/// Walks forward from the input variable: the first contact, coil or closed parallel branch
		/// means BOOL, and the first block means its main input. If the sequence ends first, the
		/// path where the walk stopped is used to look for an enclosing block input pin.
		/// </summary>
		private static string HandleInVariable(SymbolInformationService symInfo, ILadderPath parentPath, IIdentificationModel identModel, ILocus locus)
		{
			ILadderPath currentPath = parentPath.GetNext();
			var nextObject = identModel.GetObject(currentPath);
			Block nextBlock = null;

			while (nextObject != null)
			{
				if (nextObject is Contact || nextObject is Coil || nextObject is ParallelClosed)
				{
					return BOOL_TYPE;
				}
				if (nextObject is Block block)
				{
					nextBlock = block;
					break;
				}
				currentPath = currentPath.GetNext();
				nextObject = identModel.GetObject(currentPath);
			}

			if (nextBlock != null)
			{
				return HandleInVariableInSequence(symInfo, locus, nextBlock);
			}

			return HandleInVariableAtBlock(symInfo, currentPath, identModel, locus);
		}

		private static string HandleInVariableInSequence(SymbolInformationService symInfo, ILocus locus, Block nextBlock)
		{
			// The main input index counts EN as 0 when En is set. With En, index 0 is the EN pin
			// (BOOL) and index 2 maps to signature input 1.
			int? mainInputIndex = nextBlock.GetMainInputIndex();
			if (!mainInputIndex.HasValue) return null;
			int index = mainInputIndex.Value;
			
			if (nextBlock.En && index == 0)
				return BOOL_TYPE;

			string typeFromPin = "";
			IBlockSymbolInformation signature = symInfo.GetBlockSymbolInformation(nextBlock.BlockType, locus);

			// Transition operators take their source type from the operator information instead of
			// the input list.
			if (signature.CallType == Operator.Transition)
			{
				typeFromPin = symInfo.GetOperatorInformation(nextBlock.BlockType).From;
			}
			else
			{
				if (nextBlock.En) index--;
				if (signature.Inputs.Length > index)
					typeFromPin = signature.Inputs[index].Type;
			}

			return GetReturnTypeFromPinType(typeFromPin);
		}

		private static string HandleInVariableAtBlock(SymbolInformationService symInfo, ILadderPath nextPath, IIdentificationModel identModel, ILocus locus)
		{
			// The grandparent of the sequence end is the element holding the sequence. If that is
			// a block Input, its last path element minus one is the pin index. With En set, last
			// element 1 gives -1, the EN pin (BOOL), and 3 gives Inputs[1].
			ILadderPath elementPath = nextPath.GetParent()?.GetParent();
			if (elementPath == null) return BOOL_TYPE;

			var element = identModel.GetObject(elementPath);
			
			if (element is Input)
			{
				ILadderPath blockPath = elementPath.GetParent();
				var block = identModel.GetObject(blockPath) as Block;
				
				int index = elementPath.ElementPath.Last() - 1;
				if (block.En) index--;

				IBlockSymbolInformation blockInfo = symInfo.GetBlockSymbolInformation(block.BlockType, locus);
				string typeFromPin = "";

				if (index == -1) return BOOL_TYPE;

				if (blockInfo.CallType == Operator.Transition)
				{
					typeFromPin = symInfo.GetOperatorInformation(block.BlockType).From;
				}
				else if(blockInfo.Inputs.Length > index)
				{
					typeFromPin = blockInfo.Inputs[index].Type;
				}
				
				return GetReturnTypeFromPinType(typeFromPin);
			}

			return BOOL_TYPE;
		}

		/// <summary>
		/// Walks backward from the output variable. A contact, coil or closed branch gives BOOL, a
		/// block gives its main output, an Output pin gives that pin's type, and reaching the start
		/// of the sequence gives BOOL.
		/// </summary>
		private static string HandleOutVariable(SymbolInformationService symInfo, ILadderPath parentPath, IIdentificationModel identModel, ILocus locus)
		{
			ILadderPath currentPath = parentPath.GetPrevious();
			var prevObject = identModel.GetObject(currentPath);

			while (prevObject != null)
			{
				if (prevObject is Contact || prevObject is Coil || prevObject is ParallelClosed)
				{
					return BOOL_TYPE;
				}
				if (prevObject is Block block)
				{
					return HandleOutputInMainSequence(symInfo, locus, block);
				}
				if (prevObject is Output)
				{
					return HandleOutvariableAtBlock(symInfo, identModel, locus, currentPath);
				}
				currentPath = currentPath.GetPrevious();
				prevObject = currentPath == null ? null : identModel.GetObject(currentPath);
			}

			return BOOL_TYPE;
		}

		private static string HandleOutputInMainSequence(SymbolInformationService symInfo, ILocus locus, Block prevBlock)
		{
			int? mainOutputIndex = prevBlock.GetMainOutputIndex();
			if (!mainOutputIndex.HasValue) return null;
			int index = mainOutputIndex.Value;
			
			// With Eno set, main output index 0 is the ENO pin; later indexes shift down by one
			// into the signature outputs.
			if (prevBlock.Eno && index == 0)
				return BOOL_TYPE;

			if (prevBlock.Eno) index--;

			string typeFromPin = "";
			IBlockSymbolInformation signature = symInfo.GetBlockSymbolInformation(prevBlock.BlockType, locus);

			if (signature.CallType == Operator.Transition)
			{
				typeFromPin = symInfo.GetOperatorInformation(prevBlock.BlockType).To;
			}
			else if (signature.Outputs.Length > index)
			{
				typeFromPin = signature.Outputs[index].Type;
			}

			return GetReturnTypeFromPinType(typeFromPin);
		}

		private static string HandleOutvariableAtBlock(SymbolInformationService symInfo, IIdentificationModel identModel, ILocus locus, ILadderPath prevpath)
		{
			ILadderPath blockPath = prevpath.GetParent();
			Block block = identModel.GetObject(blockPath) as Block;
			// Element positions count EN, ENO, then all inputs before the outputs. With En, Eno
			// and two inputs, last element 5 gives 4, then 2, then output 0; last element 4 ends
			// at -1, which is the ENO pin and so BOOL.
			int index = prevpath.ElementPath.Last() - 1;
			
			if (block.En) index--;
			if (block.Eno) index--;

			IBlockSymbolInformation blockInfo = symInfo.GetBlockSymbolInformation(block.BlockType, locus);
			string typeFromPin = "";

			if (blockInfo.CallType == Operator.Transition)
			{
				typeFromPin = symInfo.GetOperatorInformation(block.BlockType).To;
			}
			else
			{
				index -= blockInfo.Inputs.Length;
				if (block.Eno && index == -1) return BOOL_TYPE;
				if (blockInfo.Outputs.Length > index)
				{
					typeFromPin = blockInfo.Outputs[index].Type;
				}
			}

			return GetReturnTypeFromPinType(typeFromPin);
		}

		/// <summary>
		/// "" and "ANY" become "BOOL", so a generic or unresolved pin still gets a concrete type;
		/// "INT" passes through unchanged.
		/// </summary>
		private static string GetReturnTypeFromPinType(string typeFromPin)
		{
			if (typeFromPin == "" || typeFromPin == ANY_TYPE)
			{
				return BOOL_TYPE;
			}

			return typeFromPin;
		}
	}
}
