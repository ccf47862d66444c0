/*
 * Produces statements that assign a value to one member of a single named instance, as
 * instance.member := value, using the supplied language model builder. The instance name is fixed
 * per builder, and only the member and the right-hand value change from call to call.
 */
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration
{
	internal sealed class VisuFbTraceMgrGradientAssignmentBuilder
   {
      string                  _stInstanceName;
      ILanguageModelBuilder   _lmbuilder;

      internal VisuFbTraceMgrGradientAssignmentBuilder(string stInstanceName, ILanguageModelBuilder lmbuilder)
      {
         _stInstanceName      = stInstanceName;
         _lmbuilder           = lmbuilder;
      }

      public IExpressionStatement CreateAssignment(string stMember, IExpression rvalue)
      {
         return BuildCompoAccessAssignment(_lmbuilder, _stInstanceName, stMember, rvalue);
      }

      /// <summary>
      /// With instance "x" and member "y" this yields x.y := rvalue. The builder and names arrive
      /// as parameters rather than being read from the fields.
      /// </summary>
      private IExpressionStatement BuildCompoAccessAssignment(ILanguageModelBuilder lmbuilder, string stLeft, string stRight, IExpression rvalue)
      {
         return lmbuilder.CreateAssignmentStatement(null, lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, stLeft), 
                                             lmbuilder.CreateVariableExpression(null, stRight)), rvalue);
      }
   }
}
