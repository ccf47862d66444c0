using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Modification;

using _3S.ELREVIA.LadderObjectAP.Util;

namespace PELTELOR.ELREVIA.LadderObjectAP.Refactoring
{
	/// <summary>
	/// Erzeugt aus der Ergebnisliste der Suche nach Referenzen die ICommands.
	/// </summary>
	internal class LadderRefactoringRenamer : AbstractLadderRefactorer
	{
		public LadderRefactoringRenamer(LadderDataModel dataModel, IIdentificationModel identificationModel, Locus locus) :
			base(dataModel, identificationModel, locus)
		{ }

		/// <summary>
		/// Text changes in operands, labels and jumps are applied as one batch first. Block text
		/// replacements follow as a second batch.
		/// </summary>
		public override void PerformOperation(IDictionary<long, ICrossRefCollection> dict)
		{
			List<PathOperation> pathOps = PrepareOperations(dict);
			ModificationPromise promise;

			List<ReplaceBlockTextsParameters> lstReplaceBlockTexts = new List<ReplaceBlockTextsParameters>();
			List<ChangeTextsParameters> lstChangeTexts = new List<ChangeTextsParameters>();

			foreach (PathOperation po in pathOps)
			{
				string stOldText;					// Original-String (zu ändernder Teil = RenamedText
				ILadderPath path;
				int nStart, nLength;
				string stRenamedText, RefactoredText;

				// This may move the path to the block type or expression part and may rewrite
				// nStart and nLength to point at the type name.
				stOldText = GetNodeText(po, out path, out nStart, out nLength, out stRenamedText, out RefactoredText);

				Block block = GetBlockAtPath(path);
				// A match is skipped when its span exceeds the text, when the text is empty (no
				// block, or a network comment), or when the text at the span is no longer the old
				// name. The length check comes before Substring so that Substring cannot throw.
				// For example, "pou.pou" with start 4 and length 3 yields "pou".
				if (nStart + nLength > stOldText.Length || stOldText.Length == 0 || stOldText.Substring(nStart, nLength) != stRenamedText)
					continue;									// Suchoperation nicht ok

				if (block != null)
				{
					ReplaceBlockTextsParameters replaceParams = CreateReplaceBlockTextsParameters(block, path, nStart, nLength, RefactoredText, lstReplaceBlockTexts);
					// The result is null when the path points at neither type, expression, input
					// nor output, and such a match is dropped.
					if (replaceParams != null)
						lstReplaceBlockTexts.Add(replaceParams);
				}
				else
					lstChangeTexts.Add(new ChangeTextsParameters(path, RefactoredText, nStart, nLength));		// Operanden, Labels, Sprünge im Teststring verändern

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
			if (lstReplaceBlockTexts.Any())
			{
				ILadderPath[] paths;
				BlockTexts[] blockTexts = ReplaceBlockTextsParameters.GetBlockTexts(lstReplaceBlockTexts, out paths);
				EditorState editorState = new EditorState(DataModel, IdentificationModel, _locus, paths, null);

				promise = APEnvironment.Modification.ReplaceBlockTexts(blockTexts, editorState);				// Blockaufruf ändern
				ExecuteAndUpdateModels(promise);
			}
		}

		/// <summary>
		/// Erzeugt die Parameter zum Umbenennen im Block (im Typnamen, im Ausdruck, in den Eingängen oder in den Ausgängen).
		/// Der Aufruf der Funktion ReplaceBlockTexts() kann somit aufgerufen werden.
		/// </summary>
		/// <param name="block">Der Block, von dem der alte gesuchte String zu ändern ist.</param>
		/// <param name="path">Pfad, der zu Index des Eingangs oder des Ausgangs zeigt, oder im Typnamen oder im Ausdruck ist.</param>
		/// <param name="nStart">Index des Suchstrings im Block.</param>
		/// <param name="nLength">Länge des Suchstrings im Block.</param>
		/// <param name="stNewName">Der neue String.</param>
		/// <returns>Die Parameter zum Umbenennen im Block.</returns>
		private ReplaceBlockTextsParameters CreateReplaceBlockTextsParameters(Block block, ILadderPath path, int nStart, int nLength, string stNewName, List<ReplaceBlockTextsParameters> queued)
		{
			bool bOutput, bExpression;
			int nInputIndex = -1, nOutputIndex = -1;		// neu setzender Eingangs- oder Ausgangsindex

			// A BlockType path renames the type name together with the output pins that carry the
			// type's name.
			bOutput = (path.Part == LadderPathPart.BlockType);
			bExpression = (path.Part == LadderPathPart.Expression);
			object ladderObj = IdentificationModel.GetObject(path.WithoutPart());
			if (ladderObj as Input != null)	// Input
			{
				// The input index is relative to the block's first input, including EN. For
				// example, if the first input element is 5 and the renamed one is 7, the index is
				// 2.
				int nFirstElementInputIndex = (int)IdentificationModel.GetPath(block.Inputs.First()).ElementPath.Last();
				nInputIndex = (int)path.ElementPath.Last() - nFirstElementInputIndex;
			}
			else if (ladderObj as Output != null)	// Output
			{
				int nFirstElementOutputIndex = (int)IdentificationModel.GetPath(block.Outputs.First()).ElementPath.Last();
				nOutputIndex = (int)path.ElementPath.Last() - nFirstElementOutputIndex;
			}

			// From here on the path points at the block itself rather than at the pin.
			path = IdentificationModel.GetPath(block);
			string stBlockType = null;
			string stExpression = null;
			string stTypeInArg = null;
			string[] stNewInputs = null;
			string[] stNewOutputs = null;

			if (bOutput)
			{
				string stOldBlockType = block.BlockType;
				stNewOutputs = GetNewOutputs(block, stNewName);

				stBlockType = stOldBlockType.Remove(nStart, nLength).Insert(nStart, stNewName);							// Umbenennung 
				return new ReplaceBlockTextsParameters(path, new BlockTexts(stBlockType, stExpression, stTypeInArg, stNewInputs, stNewOutputs));
			}
			if (bExpression)
			{
				stExpression = queued.LastOrDefault(p => p.Path.Equals(path) && p.BlockTexts.Expression != null)?.BlockTexts.Expression ?? block.Instance.Expression;
				stExpression = stExpression.Remove(nStart, nLength).Insert(nStart, stNewName);								// Umbenennung 
				return new ReplaceBlockTextsParameters(path, new BlockTexts(stBlockType, stExpression, stTypeInArg, stNewInputs, stNewOutputs));
			}

			if (nInputIndex >= 0)
			{
				// Only the renamed pin gets a name and all other entries stay null. The EN input
				// is left out of the array, so with EN present index 2 becomes array position 1.
				List<string> inputNames = Enumerable.Repeat((string)null, block.Inputs.Length).ToList();
				inputNames[nInputIndex] = stNewName;
				stNewInputs = inputNames.Skip(block.En ? 1 : 0).ToArray();
				return new ReplaceBlockTextsParameters(path, new BlockTexts(stBlockType, stExpression, stTypeInArg, stNewInputs, stNewOutputs));
			}
			if (nOutputIndex >= 0)
			{
				List<string> outputNames = Enumerable.Repeat((string)null, block.Outputs.Length).ToList();
				outputNames[nOutputIndex] = stNewName;
				// ENO is left out of the array in the same way, which shifts the renamed position
				// down by one.
				stNewOutputs = outputNames.Skip(block.Eno ? 1 : 0).ToArray();
				return new ReplaceBlockTextsParameters(path, new BlockTexts(stBlockType, stExpression, stTypeInArg, stNewInputs, stNewOutputs));
			}
			return null;
		}
		/// <summary>
		/// Erzeugt das Array von den neuen Ausgängen.
		/// </summary>
		/// <param name="block">Block, zu dem eine Suchoperation passiert.</param>
		/// <param name="stNewName">Hinzuzufügender Suchstring.</param>
		private static string[] GetNewOutputs(Block block, string stNewName)
		{
			// Output pins are compared with the type name's part after the last dot. For "Lib.Pou"
			// only outputs named "Pou" get the new name, the others stay null, and ENO is left
			// out.
			string stOldBlockType = block.BlockType;
			string stLeft, stRight;
			if (LastDot(block, out stLeft, out stRight) >= 0)
				stOldBlockType = stRight;
			return block.Outputs.Skip(block.Eno ? 1 : 0).Select(o =>
			{
				if (o.Pin.Name != stOldBlockType)
					return null;
				return o.Pin.Name.Replace(o.Pin.Name, stNewName);
			}).ToArray();
		}

		/// <summary>
		/// Bestimmt den Texteintrag, der geändert werden soll.
		/// </summary>
		/// <param name="po">Schnittstelle zu den entsprechenden Objekten</param>
		/// <param name="path">Der Pfad, entweder des Ausdrucks oder Blockname (Aufruf hierarchisch ohne Aktions- oder Programmname).</param>
		/// <param name="nStart">Index des Suchstrings <paramref name="stOldName"/> im Ausdruck oder im Typnamen.</param>
		/// <param name="nLength">Länge des Suchstrings im Ausdruck oder im Typnamen.</param>
		/// <param name="stOldName">Der zu suchende Teilzeichenkette im Ausdruck oder im Typnamen.</param>
		/// <param name="stNewName">Der neue Name.</param>
		/// <returns>Den gesuchten Ausdruck zum Refactoring und zusätzlich den Block, falls im Ausdruck vorhanden.</returns>
		private string GetNodeText(PathOperation po, out ILadderPath path, out int nStart, out int nLength, out string stOldName, out string stNewName)
		{
			path = po.Path;
			nStart = po.Node.PositionOffset;
			nLength = po.Node.Length;
			// These casts hold because PrepareOperations keeps only rename operations.
			stOldName = ((IRefactoringRenameOperation)po.Operation).OldName;
			stNewName = ((IRefactoringRenameOperation)po.Operation).NewName;

			object ladderObj = IdentificationModel.GetObject(po.Path);

			ISignature sigToRename = null;
			Block block = GetBlockAtPath(po.Path);
			IRefactoringRenameSignatureOperation refRenameSig = po.Operation as IRefactoringRenameSignatureOperation;
			if (refRenameSig != null)
			{
				sigToRename = refRenameSig.Signature;
				block = GetBlockAtPath(po.Path);
			}

			// For a pin the text is the pin name. Without a block an empty string is returned, so
			// the caller skips it.
			if (ladderObj is Output || ladderObj is Input)
			{
				if (block == null)
					return string.Empty;

				Input ladderObjInput = ladderObj as Input;
				if (ladderObjInput == null)
					return (ladderObj as Output).Pin.Name;
				return ladderObjInput.Pin.Name;
			}

			if (ladderObj as Operand != null)		// In der Methode Refactor()(in LadderObjectSearchResultProcessor) sieht man, dass es ein Parameter für den Block ist
			{
				if (IsRelatedToBlockType(block, sigToRename, ref nStart, ref nLength))
				{												// erkennung von "pou.pou" ; "pou" = nLength	$ nStart = 0 
					// The operand's parent path is the block, so the edit moves to that block's
					// type part.
					path = path.GetParent().WithPart(LadderPathPart.BlockType);		// Wenn der OLDName zum Blocktype gehört,
																					// wird der Pfadteil auf die Blocktype gesetzt,
																					// andersfalls bleibt der alte Pfad.
					return block.BlockType;
				}

				path = path.WithPart(LadderPathPart.Expression);					// Operanden, Label, Sprunglabel usw. ändern sich im Ausdruck
				return (ladderObj as Operand).Expression;
			}

			// Objects that are neither pins nor operands only matter when they belong to the block
			// type.
			if (IsRelatedToBlockType(block, sigToRename, ref nStart, ref nLength))			//Wenn es im Blocktype vorhanden ist, bestimmt man die Parameter der Funktion IsRelatedToBlockType()
			{
				path = path.WithPart(LadderPathPart.BlockType);
				return block.BlockType;
			}
			return string.Empty;													// z.B. Ergebnis in Netzwerkkommentar
		}

		/// <summary>
		/// Überprüft, ob zu den gesuchten Identifier (die zu suchende Objekte im Block sind) ein Refactoring benötigt ist.
		/// </summary>
		/// <param name="block">Baustein, der umbenannt werden soll.</param>
		/// <param name="signToRename">Der umzubenennenden Identifier des gesuchten Blocks.</param>
		/// <param name="nStart">Die Anfangsposition des zu umbenennenden Strings.</param>
		/// <param name="nLength">Die Länge des zu umbenennenden Strings.</param>
		private bool IsRelatedToBlockType(Block block, ISignature signToRename, ref int nStart, ref int nLength)
		{
			// Without a signature, as in a plain variable rename, or without a block, nothing
			// belongs to the block type.
			if (block == null || signToRename == null)
				return false;

			int nLastDot;
			string stLeft, stRight;
			nLastDot = LastDot(block, out stLeft, out stRight);

			ISignature2 blockSignature = LanguageModelUtil.FindSignatureByName(block.BlockType, this._locus, false);
			// When the whole type matches, the span becomes the part after the last dot, or the
			// entire type if there is no dot. For "Lib.Pou" the dot is at 3, giving start 4 and
			// length 3.
			if (AreEqual(blockSignature, signToRename))
			{
				if (nLastDot > 0)
				{
					nStart = nLastDot + 1;
					nLength = stRight.Length;
				}
				else
				{
					nStart = 0;
					nLength = block.BlockType.Length;
				}

				return true;
			}
			// Otherwise the qualifier left of the dot may be the renamed signature. For "Lib.Pou"
			// this gives start 0 and length 3.
			if (nLastDot > 0)
			{
				ISignature2 leftSignature = LanguageModelUtil.FindSignatureByName(stLeft, this._locus, false);
				if (AreEqual(leftSignature, signToRename))
				{
					nStart = 0;
					nLength = stLeft.Length;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Prüft, ob 2 Signaturen identisch sind.
		/// </summary>
		/// <param name="sign1">Erste Signatur</param>
		/// <param name="sign2">Zweite Signatur</param>
		private bool AreEqual(ISignature sign1, ISignature sign2)
		{
			// Signatures are equal only when object GUID and library path both match, and two null
			// signatures count as equal.
			if (sign1?.ObjectGuid == sign2?.ObjectGuid)
				return sign1?.LibraryPath == sign2?.LibraryPath;
			return false;
		}

		/// <summary>
		/// Sucht den Index des Punkts im Blocktype und teilt den Ausdruck in 2.
		/// </summary>
		/// <param name="block">Ein Block, der ein '.' enthält.</param>
		/// <param name="Left">Der linke Teilausdruck des Blocktypes.</param>
		/// <param name="Right">Der rechte Teilausdruck des Blocktypes.</param>
		/// <returns>Der Index des Punkt im Blocktype.</returns>
		private static int LastDot(Block block, out string Left, out string Right)
		{
			Left = Right = string.Empty;

			// Left and Right are filled only when the dot is neither the first nor the last
			// character, and the index is returned regardless, -1 if there is none. For
			// "AxisX.Button" this gives 5, "AxisX" and "Button".
			int nLastDot = block.BlockType.LastIndexOf('.');
			if (nLastDot > 0 && nLastDot < block.BlockType.Length - 1)	//In(AxisX.Button): AxisX: Pfad zur Struktur, Button: kein Punkt
			{
				Left = block.BlockType.Substring(0, nLastDot);
				Right = block.BlockType.Substring(nLastDot + 1);
			}
			return nLastDot;
		}

		/// <summary>
		/// Erzeugt aus der Ergebnisliste der Suche nach Referenzen die RefactoringOperationen.
		/// </summary>
		/// <param name="dict">Eine Liste von freigesetzten Bezeichnern in Verbindung mit den LanguageModel Querverweisen.</param>
		/// <returns>Das Ergebnis der Refactoring Aktion als Liste.</returns>
		private List<PathOperation> PrepareOperations(IDictionary<long, ICrossRefCollection> dict)
		{
			List<object> pouObjects = dict.Keys.Where(o => IdentificationModel.GetObject(o) != null).Select(e => IdentificationModel.GetObject(e)).ToList();
			LadderObjectsToRenameRefactorComparer comparer = new LadderObjectsToRenameRefactorComparer(IdentificationModel);
			pouObjects.Sort(comparer);

			List<PathOperation> pathOps = new List<PathOperation>();

			foreach (object pouObj in pouObjects)
			{
				ICrossRefCollection refCol = dict[IdentificationModel.GetPositionId(pouObj)];

				List<ICrossReferenceNode> nodes = refCol.ToList();
				// Later spans are changed first so that the offsets of earlier spans stay valid.
				nodes.Sort((n1, n2) => n2.PositionOffset.CompareTo(n1.PositionOffset));		// Operand 'test' im Label 'testa' ändern

				foreach (ICrossReferenceNode node in nodes)
				{
					ILadderPath path = IdentificationModel.GetPath(pouObj);

					IRefactoringOperation refOp = refCol[node];
					// Only rename operations are kept.
					if (refOp is IRefactoringRenameOperation)
						pathOps.Add(new PathOperation(path, refOp, node));
				}
			}
			return pathOps;
		}
	}
}
