using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration
{
    /// <summary>
    /// creates assignments to members of the trace manager info
    /// </summary>
    internal interface ITraceMgrInfoAssignmentBuilder
    {
        /// <summary>
        /// stMember names a member of the trace manager info; the result assigns rvalue to it.
        /// </summary>
        IExpressionStatement CreateAssignment(string stMember, IExpression rvalue);
    }

    /// <summary>
    /// additionally creates access expressions to members of the trace manager info
    /// </summary>
    internal interface ITraceMgrInfoAssignmentBuilder2 : ITraceMgrInfoAssignmentBuilder
    {
        /// <summary>
        /// Returns an access expression to the member, for reading it rather than assigning.
        /// </summary>
        ICompoAccessExpression CreateVarStatement(string stMember);
    }
}
