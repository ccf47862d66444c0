/*
 * Holds the variables of a declaration as a List, so callers that receive it can add or remove
 * entries.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IVariableDeclaration
    {
        /// <summary>
        /// All variables.
        /// </summary>
        List<IVar> Variables { get; }
    }
}
