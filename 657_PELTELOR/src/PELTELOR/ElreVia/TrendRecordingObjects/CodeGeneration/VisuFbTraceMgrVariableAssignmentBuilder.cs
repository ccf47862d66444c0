/*
 * Generates statements that target elements of one array instance by a literal index. It emits
 * either an assignment array[index].member := value or a call array[index].method(inputs). The
 * array name is fixed per builder, while the index, member or method, and the inputs vary per
 * call, so one builder can emit code for many elements.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration
{
	internal sealed class VisuFbTraceMgrVariableAssignmentBuilder
   {
      string                  _stInstanceName;
		ILanguageModelBuilder   _lmbuilder;

		internal VisuFbTraceMgrVariableAssignmentBuilder(string stInstanceName, ILanguageModelBuilder lmbuilder)
		{
			_stInstanceName      = stInstanceName;
			_lmbuilder           = lmbuilder;
		}

      /// <summary>
      /// The index is supplied per call here, unlike the info builder, which fixes its index at
      /// construction.
      /// </summary>
      public IExpressionStatement CreateAssignment(int iIndex, string stMember, IExpression rvalue)
		{
			return BuildArrayAssignment(_lmbuilder, _stInstanceName, iIndex, stMember, rvalue);
		}
      
      /// <summary>
      /// Only input assignments are forwarded. The output list is always a new empty list, so the
      /// generated call binds no outputs.
      /// </summary>
      internal IExpressionStatement CreateMethodCall(int iIndex, string stMethod, List<IAssignmentExpression> inputassignments)
      {
         return BuildArrayCall(_lmbuilder, _stInstanceName, iIndex, stMethod, inputassignments);
      }

      /// <summary>
      /// With array "arr", index 3 and member "m" this yields arr[3].m := rvalue. The index is
      /// written as a literal constant, not as an expression.
      /// </summary>
      private IExpressionStatement BuildArrayAssignment(ILanguageModelBuilder lmbuilder, string stArray, int iIndex, string stMember, IExpression rvalue)
      {
         return lmbuilder.CreateAssignmentStatement(null, lmbuilder.CreateCompoAccessExpression(null, 
                                             lmbuilder.CreateIndexAccessExpression(null,  lmbuilder.CreateVariableExpression(null, stArray), 
                                             lmbuilder.CreateLiteralExpression(null, iIndex)), lmbuilder.CreateVariableExpression(null, stMember)), 
                                             rvalue);
      }

      /// <summary>
      /// The callee is the component access arr[index].method, built the same way as the assignment
      /// target; the inputs list is passed through as given.
      /// </summary>
      private IExpressionStatement BuildArrayCall(ILanguageModelBuilder lmbuilder, string stArray, int iIndex, string stMethod,
                                                  List<IAssignmentExpression> inputassignments)
      {
         return lmbuilder.CreateCallStatement(null, lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateIndexAccessExpression(null, 
                                              lmbuilder.CreateVariableExpression(null, stArray), lmbuilder.CreateLiteralExpression(null, iIndex)), 
                                              lmbuilder.CreateVariableExpression(null, stMethod)), null, null, inputassignments, new List<IAssignmentExpression>());
      }
   }
}
