/*
 * Checks a node of hierarchical properties. Initialize supplies the properties, the node, a
 * project handle and a visual object Guid, and DoChecks returns error messages for a check type.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface IHierarchicalPropertiesConfigurationChecker
    {
        void Initialize(IHierarchicalProperties hierarchicalProperties, IHierarchicalPropertiesNodeBase nodeToCheck, int nProj, Guid gdVisualObject);

        /// <summary>
        /// Overload that takes an extra string to check.
        /// </summary>
        IEnumerable<IVisualInterfaceErrorMessage>  DoChecks(CheckTypes checktype, string stToCheck);

        IEnumerable<IVisualInterfaceErrorMessage>  DoChecks(CheckTypes checktype);
    }
}
