/*
 * Supplies tree building options: which object kinds to include, whether to nest, the project and
 * application, and a per-node display test.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    interface IVisuNodeTreeBuilderConfig
    {
        bool IncludeVisus { get; }
        bool IncludeImagePools { get; }
        bool Hierarchical { get; }
        int ProjectHandle { get; }
        Guid ApplicationGuid { get; }

        bool DisplayNode(IVisuNavigatorNode node);
    }
}
