using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VarDeclObject;

using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Modification;

using _3S.ELREVIA.LadderObjectAP.Util;

namespace PELTELOR.ELREVIA.LadderObjectAP.Refactoring
{
	/// <summary>
	/// Erzeugt aus der Ergebnisliste der Suche nach Referenzen die ICommands für das Hinzufügen einer Variable.
	/// </summary>
	internal class LadderRefactoringVariableAdder : AbstractLadderRefactorer
	{
		public LadderRefactoringVariableAdder(LadderDataModel dataModel, IIdentificationModel identificationModel, Locus locus) :
			base(dataModel, identificationModel, locus)
		{ }

		public override void PerformOperation(IDictionary<long, ICrossRefCollection> dict)
		{
			ModificationPromise promise = null;

			List<PathOperation> pathOps = PrepareOperations(dict);
			Block[] blocks = pathOps.Select(po => GetBlockAtPath(po.Path)).ToArray();
			// Every reference must lie on a block. If even one does not, nothing is changed and
			// Modified is reset.
			if (blocks.Length == 0 || blocks.Contains(null))							// Wenn blocks null ist, dann ist der Ausdruck z.B in einem Netzwerkkommentar. 
			{													// Dieser wird momentan nicht behandelt.
				Modified = false;
				return;
			}

			// Name, default value and declaration are taken from the first operation and used for
			// every block.
			IRefactoringAddVariableOperation refAdd = pathOps.First().Operation as IRefactoringAddVariableOperation;	// Zugehörige Ursprungsvariablendeklaration 
			string stDefaultValue;
			// In ArgumentSymbol mode the new pin gets the marker "_REFACTOR_" instead of the
			// declared default value.
			if (refAdd.CallParameterMode == AddCallParameterMode.UseStRefactor)
				stDefaultValue = "_REFACTOR_";
			else
				stDefaultValue = refAdd.DefaultParameterValue;							// hinter die überschriebene Variable im Programm setzen

			IVarDeclaration varDecl = refAdd.VariableDeclaration;
			LadderPathPart part;
			// Input and InOut go to the input group and Output to the output group. Any other
			// scope returns without changes and leaves Modified untouched.
			if (varDecl.Scope == VarDeclarationScope.Input || varDecl.Scope == VarDeclarationScope.InOut)
				part = LadderPathPart.InputGroup;									// Eingang oder Ein-/Ausgang
			else if (varDecl.Scope == VarDeclarationScope.Output)
				part = LadderPathPart.OutputGroup;
			else
				return;

			// There is one path per reference, so a block referenced twice contributes its path
			// twice.
			ILadderPath[] paths = blocks.Select(block => IdentificationModel.GetPath(block).WithPart(part)).ToArray();

			EditorState editorState = new EditorState(DataModel, IdentificationModel, _locus, paths, null);
			promise = APEnvironment.Modification.AddBlockPin(refAdd.Name, stDefaultValue, editorState);
			ExecuteAndUpdateModels(promise);
		}

		/// <summary>
		/// Erzeugt aus der Ergebnisliste der Suche nach Referenzen die RefactoringOperationen.
		/// </summary>
		/// <param name="dict">Eine Liste von freigesetzten Bezeichnern in Verbindung mit den LanguageModel Querverweisen.</param>
		/// <returns>Das Ergebnis der Refactoring Aktion als Liste.</returns>
		private List<PathOperation> PrepareOperations(IDictionary<long, ICrossRefCollection> dict)
		{
			List<object> pouObjects = dict.Keys.Where(o => IdentificationModel.GetObject(o) != null).Select(e => IdentificationModel.GetObject(e)).ToList();
			List<PathOperation> pathOps = new List<PathOperation>();

			foreach (object pouObj in pouObjects)
			{
				ICrossRefCollection refCol = dict[IdentificationModel.GetPositionId(pouObj)];
				foreach (ICrossReferenceNode node in refCol)
				{
					ILadderPath path = IdentificationModel.GetPath(pouObj);

					IRefactoringOperation refOp = refCol[node];
					// Only add-variable operations are kept.
					if (refOp is IRefactoringAddVariableOperation)
						pathOps.Add(new PathOperation(path, refOp, node));
				}
			}
			return pathOps;
		}
	}

}
