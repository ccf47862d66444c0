/*
 * Builds assignment statements of the form owner.member.field := value through the language model
 * builder. The owner instance and member names are fixed at construction, and the field name and
 * value come with each call. The class is the ITraceMgrInfoAssignmentBuilder that callers use to
 * set fields of a member nested inside a named instance.
 */
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration
{
   internal sealed class RecordConditionAssignmentBuilder : ITraceMgrInfoAssignmentBuilder
   {
      string              _stOwningInstanceName;
      string              _stMember;
      ILanguageModelBuilder   _lmbuilder;

      internal RecordConditionAssignmentBuilder(string stOwningInstanceName, string stMember, ILanguageModelBuilder lmbuilder)
      {
         _stOwningInstanceName = stOwningInstanceName;
         _lmbuilder           = lmbuilder;
         _stMember            = stMember;
      }

      /// <summary>
      /// The stMember parameter is the innermost field name and is distinct from the _stMember
      /// field set in the constructor.
      /// </summary>
      public IExpressionStatement CreateAssignment(string stMember, IExpression rvalue)
      {
         return BuildNestedCompoAssignment(stMember, rvalue);
      }

      /// <summary>
      /// Nests from the inside out: first owner.member, then .field on top of it, and that path
      /// becomes the left side of the assignment. Source positions are all null. The as-cast yields
      /// null if the builder returns something that is not an IExpressionStatement.
      /// </summary>
      private IExpressionStatement BuildNestedCompoAssignment(string stMember, IExpression rvalue)
      {
         IExpressionStatement assign = _lmbuilder.CreateAssignmentStatement(null, _lmbuilder.CreateCompoAccessExpression(null, _lmbuilder.CreateCompoAccessExpression(null, 
                                                _lmbuilder.CreateVariableExpression(null, _stOwningInstanceName), _lmbuilder.CreateVariableExpression(null, _stMember)), 
                                                _lmbuilder.CreateVariableExpression(null, stMember)), rvalue) as IExpressionStatement;
      
         return assign;
      }
   }
}
