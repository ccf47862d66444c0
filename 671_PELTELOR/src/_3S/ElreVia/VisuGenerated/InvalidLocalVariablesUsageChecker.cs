/*
 * Reports whether an expression names a local-variable frame parameter inside brackets. Each
 * constructor collects the names of assignments typed BASICTYPENODE_LOCALVAR. InvalidUsage then
 * scans the expression's tokens, tracking bracket depth, and stops at the first collected name
 * found at depth one or more.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.VisualElem;
	
	/// <summary>
	/// Class checks an expression for invalid usage of local variables of the current frame.
	/// </summary>
	/// <remarks>The current implementation of the checker only checks for calculated array indexes.</remarks>
	internal class InvalidLocalVariablesUsageChecker
	{
		private string _stExpression;
				
		/// <summary>
		/// Used as a set: only the keys matter and every value is null. The default comparer makes
		/// name lookups case-sensitive.
		/// </summary>
		private Dictionary<string, object> _dictLocals = new Dictionary<string, object>();

		
		private InvalidLocalVariablesUsageChecker(string stExpression)
		{
			_stExpression = stExpression;
		}

		public InvalidLocalVariablesUsageChecker(string stExpression, IVisualisationIECParameterAccess3 paramAccess)
			: this(stExpression)
		{
			// A null paramAccess leaves the set empty, so InvalidUsage then returns false.
			if (paramAccess != null)
			{
				FillLocals(paramAccess.VisualisationParameters);
			}
		}

		public InvalidLocalVariablesUsageChecker(string stExpression, IVisualisationParameters2 parameters)
			: this(stExpression)
		{
			FillLocals(parameters);
		}
		
		public bool InvalidUsage(out string stMessage)
		{
			stMessage = null;

			IScanner s = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(_stExpression, false, false, false, false);
			int nBracketCounter = 0;
			bool bEndFound = false;
			do
			{
				IToken t;
				// The loop ends only on EndOfStream; token types other than identifiers and
				// operators are skipped.
				TokenType tt = s.GetNext(out t);

				switch (tt)
				{
					case TokenType.Identifier:
						// For example, in arr[i] with i local, BracketLeft raises the depth to 1
						// before i is read, so i is reported. A bare i outside brackets is
						// ignored.
						if (nBracketCounter > 0)
						{
							string stIdentifier = s.GetIdentifier(t);
							if (_dictLocals.ContainsKey(stIdentifier))
							{
								stMessage = PELTELOR.ElreVia.VisuGenerated.StringsVisuGenerated.InvalidLocalVarUsageAsArrayIndex_Error;
								return true;
							}
						}
						break;
					case TokenType.EndOfStream:
						bEndFound = true;
						break;
					case TokenType.Operator:
						{
							Operator op = s.GetOperator(t);							
							if (op == Operator.BracketLeft)
								nBracketCounter++;
							else if (op == Operator.BracketRight)
								nBracketCounter--;
							break;
						}
				}
			}
			while (bEndFound == false);

			// No collected name appeared at positive depth, so stMessage stays null.
			return false;
		}
		
		private void FillLocals(IVisualisationParameters2 parameters)
		{
			if (parameters != null && parameters.Assignments != null)
			{
				foreach (IFrameParameterAssignment assignment in parameters.Assignments)
				{
					if (assignment.Type == BasicTypeNodeFlags.BASICTYPENODE_LOCALVAR)
						_dictLocals[assignment.Parameter] = null;
				}
			}		
		}			
	}	
}
