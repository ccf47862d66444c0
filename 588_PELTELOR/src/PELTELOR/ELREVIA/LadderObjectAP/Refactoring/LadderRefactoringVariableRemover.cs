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
	/// Erzeugt aus der Ergebnisliste der Suche nach Referenzen die ICommands für das Entfernen von Variablen.
	/// </summary>
	internal class LadderRefactoringVariableRemover : AbstractLadderRefactorer
	{
		public LadderRefactoringVariableRemover(LadderDataModel dataModel, IIdentificationModel identificationModel, Locus locus) :
			base(dataModel, identificationModel, locus)
		{ }

		/// <summary>
		/// Both lists are built from the unchanged model before anything runs. Text changes are
		/// applied first, and block pins are removed afterwards in one batch.
		/// </summary>
		public override void PerformOperation(IDictionary<long, ICrossRefCollection> dict)
		{
			List<PathOperation> pathOps = PrepareOperations(dict);
			ModificationPromise promise;

			List<ILadderPath> lstRemoveInput = new List<ILadderPath>();
			List<ChangeTextsParameters> lstChangeTexts = new List<ChangeTextsParameters>();

			foreach (PathOperation po in pathOps)
			{
				ILadderPath path = po.Path;
				object ladderObj = IdentificationModel.GetObject(path);

				// Any reference located at a block removes that pin, and no text edit is queued
				// for it.
				if (GetBlockAtPath(path) != null)
				{
					lstRemoveInput.Add(path);
					continue;														// Eingang zu einem Baustein löschen
				}

				if ((ladderObj as Operand) != null)
				{
					// Operands are edited in their expression part, while labels and jumps keep
					// their path unchanged.
					path = path.WithPart(LadderPathPart.Expression);				// Der Operand wird im Ausdruck geändert.
				}
					// The referenced span is replaced by the marker "_REFACTOR_", so the operand
					// stays in place but visibly needs attention.
					lstChangeTexts.Add(new ChangeTextsParameters(path, "_REFACTOR_", po.Node.PositionOffset, po.Node.Length));			// Operanden, Labels, Sprünge im Teststring verändern
			}

			if (lstChangeTexts.Any())
			{
				ILadderPath[] aPaths;
				string[] aRefactoredParameters;
				int[] aStarts, aLengths;
				ChangeTextsParameters.GetArrays(lstChangeTexts, out aPaths, out aRefactoredParameters, out aStarts, out aLengths);

				EditorState editorState = new EditorState(DataModel, IdentificationModel, _locus, aPaths, null);
				promise = APEnvironment.Modification.ChangeTexts(aRefactoredParameters, aStarts, aLengths, editorState);		// Parameter für Block ändern (im Teststring)
				ExecuteAndUpdateModels(promise);
			}

			if (lstRemoveInput.Any())
			{
				EditorState editorState = new EditorState(DataModel, IdentificationModel, _locus, lstRemoveInput.ToArray(), null);
				promise = APEnvironment.Modification.RemoveBlockPin(editorState);										// Eingänge von den Blöcken löschen
				ExecuteAndUpdateModels(promise);
			}
		}

		/// <summary>
		/// Erzeugt aus der Ergebnisliste der Suche nach Referenzen die RefactoringOperationen.
		/// </summary>
		/// <param name="dict">Eine Liste von freigesetzten Bezeichnern in Verbindung mit den LanguageModel Querverweisen.</param>
		/// <returns>Das Ergebnis der Refactoring Aktion als Liste.</returns>
		private List<PathOperation> PrepareOperations(IDictionary<long, ICrossRefCollection> dict)
		{
			// Keys whose position id no longer resolves to an object are dropped.
			List<object> pouObjects = dict.Keys.Where(o => IdentificationModel.GetObject(o) != null).Select(e => IdentificationModel.GetObject(e)).ToList();
			InputsToRemoveComparer comparer = new InputsToRemoveComparer(IdentificationModel);
			pouObjects.Sort(comparer);		// Die Liste enthält die Eingänge der Bausteine, der Nachfahren(auch die im Ausdruck)
											// der noch nicht freigesetzten Variablen.
											// Objekte, die der höchste Hierarchie entsprechen, kommen zuerst (Comparer)

			List<PathOperation> pathOps = new List<PathOperation>();

			foreach (object pouObj in pouObjects)
			{
				ICrossRefCollection refCol = dict[IdentificationModel.GetPositionId(pouObj)];

				List<ICrossReferenceNode> nodes = refCol.ToList();
				// Offsets are sorted from high to low, so replacing a later span leaves the
				// offsets of earlier spans in the same text valid. For example, with spans at 10
				// and 2, replacing the one at 10 first keeps 2 correct.
				nodes.Sort((n1, n2) => n2.PositionOffset.CompareTo(n1.PositionOffset));

				foreach (ICrossReferenceNode node in nodes)
				{
					ILadderPath path = IdentificationModel.GetPath(pouObj);

					// Only remove-variable operations are kept, and every other operation kind is
					// ignored.
					IRefactoringOperation refOp = refCol[node];
					if (refOp is IRefactoringRemoveVariableOperation)
						pathOps.Add(new PathOperation(path, refOp, node));
				}
			}
			return pathOps;
		}
	}
}
