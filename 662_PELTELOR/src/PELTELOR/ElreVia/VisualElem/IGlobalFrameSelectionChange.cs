using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// This interface is used for global frame selection change input action.
    /// </summary>
	[ReleasedInterface]
    public interface IGlobalFrameSelectionChange
    {
        /// <summary>
        /// Gets or sets the GlobalAssignType.
        /// </summary>
        /// <value>The GlobalAssignType.</value>
        GlobalAssignType Type {get;set;}
      
        /// <summary>
        /// Gets or sets the assign directly string.
        /// </summary>
        /// <value>The assign directly string.</value>
        string AssignDirectly {get; set;}
      
        /// <summary>
        /// Gets or sets the assign expression string.
        /// </summary>
        /// <value>The assign expression string.</value>
        string AssignExpression {get; set;}
      
        /// <summary>
        /// Gets or sets the Index expression string.
        /// </summary>
        /// <value>The Index expression string.</value>
        string IndexExpression {get; set;}
    }
}
