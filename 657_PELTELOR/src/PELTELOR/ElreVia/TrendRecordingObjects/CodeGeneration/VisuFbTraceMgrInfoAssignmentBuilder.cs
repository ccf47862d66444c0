/*
 * Generates code that addresses one field of a member inside one element of an array instance, as
 * array[index].member.field. The array name, literal index and member are fixed at construction,
 * so each builder targets exactly one array element. CreateAssignment wraps that path in an
 * assignment statement. CreateVarStatement returns the same path as a bare component access
 * expression, for the caller to place as it needs.
 */
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration
{
	internal sealed class VisuFbTraceMgrInfoAssignmentBuilder : ITraceMgrInfoAssignmentBuilder2
	{
		string              _stArrayInstanceName;
      int                 _iIndex;
		string              _stMember;
		ILanguageModelBuilder   _lmbuilder;

		/// <summary>
		/// iIndex is emitted later as a literal in the generated code, so it is fixed per builder;
		/// no range check happens here.
		/// </summary>
		internal VisuFbTraceMgrInfoAssignmentBuilder(string stArrayInstanceName, int iIndex, string stMember, ILanguageModelBuilder lmbuilder)
		{
			_stArrayInstanceName = stArrayInstanceName;
			_iIndex              = iIndex;
			_lmbuilder           = lmbuilder;
			_stMember            = stMember;
		}

		public IExpressionStatement CreateAssignment(string stMember, IExpression rvalue)
		{
			return BuildArrayAssignment(stMember, rvalue);
		}

		/// <summary>
		/// Built in three layers: an index access array[index], then .member on it, then .field on
		/// that. With array "a", index 2, member "m" and field "f" the result reads a[2].m.f, and
		/// no assignment is attached.
		/// </summary>
		public ICompoAccessExpression CreateVarStatement(string stMember)
		{
			IIndexAccessExpression varIndex = _lmbuilder.CreateIndexAccessExpression( null,
			                                  _lmbuilder.CreateVariableExpression( null, _stArrayInstanceName),
			                                  _lmbuilder.CreateLiteralExpression( null, _iIndex));
			ICompoAccessExpression  varAssign1 = _lmbuilder.CreateCompoAccessExpression( null,
			                                    varIndex,
			                                    _lmbuilder.CreateVariableExpression( null, _stMember));
			ICompoAccessExpression  varAssign2 = _lmbuilder.CreateCompoAccessExpression( null,
			                                    varAssign1,
			                                    _lmbuilder.CreateVariableExpression( null, stMember));
			return varAssign2;
		}

		/// <summary>
		/// Builds the same a[2].m.f path as CreateVarStatement, inline, and makes it the left side
		/// of an assignment. If the path shape changes, both methods need the same change. The
		/// as-cast gives null for any result that is not an IExpressionStatement.
		/// </summary>
		private IExpressionStatement BuildArrayAssignment(string stMember, IExpression rvalue)
	   {
         IExpressionStatement assign = _lmbuilder.CreateAssignmentStatement(null, _lmbuilder.CreateCompoAccessExpression(null, _lmbuilder.CreateCompoAccessExpression(null, 
                                                _lmbuilder.CreateIndexAccessExpression(null, _lmbuilder.CreateVariableExpression(null, _stArrayInstanceName), _lmbuilder.CreateLiteralExpression(null, _iIndex)), 
                                                _lmbuilder.CreateVariableExpression(null, _stMember)), 
                                                _lmbuilder.CreateVariableExpression(null, stMember)), rvalue) as IExpressionStatement;
      
         return assign;
	   }
	}
}
