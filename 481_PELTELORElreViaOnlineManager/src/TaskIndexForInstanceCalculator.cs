/*
 * Maps an instance path to the index of a task that reads that instance, and stores each answer
 * per path. The path is parsed into an expression and resolved against a fresh global scope to a
 * signature and a variable. The variable's cross references are then scanned for read accesses
 * whose code entry in the scope has task references, and the first such task index is used. Any
 * failure ends in -1.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Helper class for resolving instance path to task index.
	/// </summary>
	public partial class TaskIndexForInstanceCalculator
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskIndexForInstanceCalculator"/> class.
		/// </summary>
		/// <param name="comcon">Compile context.</param>
		public TaskIndexForInstanceCalculator(PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ICompileContext comcon)
		{
			this.CompileContext = comcon;
			this.InstancePathCache = new Dictionary<string, int>();
		}

		private _ICompileContext CompileContext { get; }

		/// <summary>
		/// Holds every computed result, including -1, and is never cleared, so answers reflect the
		/// compile context from when each path was first asked.
		/// </summary>
		private Dictionary<string, int> InstancePathCache { get; }

		/// <summary>
		/// Gets the corresponding task index for the specified instance path
		/// or -1 if not found.
		/// </summary>
		/// <param name="stInstancePath">Path to instance.</param>
		/// <returns>Task index for the given instance.</returns>
		public int GetTaskIndexForInstancePath(string stInstancePath)
		{
			// A cached -1 is returned as is, so a path that failed once is not tried again.
			if (this.InstancePathCache.ContainsKey(stInstancePath))
			{
				return this.InstancePathCache[stInstancePath];
			}
			else
			{
				var iTaskIndex = this.CalculateTaskIndexForInstancePath(stInstancePath);
				this.InstancePathCache[stInstancePath] = iTaskIndex;

				return iTaskIndex;
			}
		}

		private int CalculateTaskIndexForInstancePath(string stInstancePath)
		{
			// Any exception from parsing or lookup is swallowed below, leaving this -1.
			var iTaskIndex = -1;

			try
			{
				ISignature signdecl;
				IVariable vardecl;

				var scope = this.FindDeclaration(stInstancePath, out signdecl, out vardecl);
				// The -1 passed in is returned unchanged when either the variable or the signature
				// was not resolved.
				iTaskIndex = this.LookupVariableCrossReferences(vardecl, signdecl, scope, iTaskIndex);
			}
			catch
			{
			}

			return iTaskIndex;
		}

		private int LookupVariableCrossReferences(IVariable vardecl, ISignature signdecl, IScope scope, int iTaskIndex)
		{
			if (vardecl != null && signdecl != null)
			{
				var arrCrossReferences = vardecl.CrossReferences;

				var bFound = false;
				foreach (var crf in arrCrossReferences)
				{
					// Each pass overwrites iTaskIndex, and CheckForCallReference returns -1 unless
					// it sets bFound, so the result is -1 or the index from the matching
					// reference.
					iTaskIndex = this.CheckForCallReference(vardecl, signdecl, scope, crf, ref bFound);

					if (bFound)
					{
						break; // leave foreach loop
					}
				}
			}

			return iTaskIndex;
		}

		private int CheckForCallReference(IVariable vardecl, ISignature signdecl, IScope scope, ICrossReference crf, ref bool bFound)
		{
			var iTaskIndex = -1;

			foreach (ICodePosition codepos in this.CompileContext.GetReferencePositionsOfPOUEx(crf.CodeId, signdecl.Id, vardecl.Id))
			{
				// Only read accesses count. The lookup scope[crf.CodeId] does not depend on
				// codepos, so the first read position decides whether this reference yields a
				// task.
				if (codepos.Access == AccessFlag.Read)
				{
					var ep = scope[crf.CodeId];
					if (ep != null && ep.TaskReferenceList.Length > 0)
					{
						// Only the first task in the list is taken; for example, a list {3, 5}
						// yields 3.
						iTaskIndex = ep.TaskReferenceList[0];
						bFound = true;
						// This break leaves only this loop; bFound is what stops the caller's
						// loop.
						break; // leave foreach loop
					}
				}
			}

			return iTaskIndex;
		}

		/// <summary>
		/// Parses the instance path as an expression and finds the declaration it names.
		/// </summary>
		private IScope FindDeclaration(string stInstancePath, out ISignature signdecl, out IVariable vardecl)
		{
			var builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
			return this.FindDeclaration(out signdecl, out vardecl, builder.ParseExpression(null, stInstancePath, false));
		}

		private IScope FindDeclaration(out ISignature signdecl, out IVariable vardecl, IExpression expTest)
		{
			// Each recursion level creates a new global scope, and only the innermost one is
			// returned.
			var scope = this.CompileContext.CreateGlobalIScope();

			signdecl = (expTest as IExpression3) != null ? (expTest as IExpression3).GetSignature(scope) : null;

			// For a compound access whose signature is the access operator, the code recurses on
			// the left side, walking leftward until the left part has a different signature.
			if (signdecl != null && signdecl.POUType == Operator.AccessOperator)
			{
				var call = expTest as ICompoAccessExpression;

				if (call != null)
				{
					return this.FindDeclaration(out signdecl, out vardecl, call.Left);
				}
			}

			// A compound access without its own signature takes the signature of its left side,
			// while the variable below still comes from the whole expression.
			if (signdecl == null)
			{
				var sameCallLeft = expTest as ICompoAccessExpression;

				if (sameCallLeft != null)
				{
					signdecl = (sameCallLeft.Left as IExpression3) != null ? (sameCallLeft.Left as IExpression3).GetSignature(scope) : null;
				}
			}

			vardecl = (expTest as IExpression3) != null ? (expTest as IExpression3).GetVariable(scope) : null;

			return scope;
		}
	}
}
