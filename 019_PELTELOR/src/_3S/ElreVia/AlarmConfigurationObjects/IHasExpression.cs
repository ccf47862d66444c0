using System.Collections.Generic;

namespace _3S.ElreVia.AlarmConfigurationObjects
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
