using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// An object that holds expressions.
    /// </summary>
    internal interface IHasExpression
    {
        /// <summary>
        /// Determines the expressions held by the object.
        /// </summary>
        /// <returns>The expressions.</returns>
        ICollection<string> DetermineExpressions();
    }
}
