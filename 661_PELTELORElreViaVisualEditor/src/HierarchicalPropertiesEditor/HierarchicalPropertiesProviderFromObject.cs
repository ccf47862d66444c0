/*
 * Supplies a visualization's frame interface configuration as its hierarchical properties, calling
 * CreateFrameInterfaceConfiguration first when that configuration is null. Any object that is not
 * an IVisualObject9 throws ArgumentException.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public class HierarchicalPropertiesProviderFromObject : IHierarchicalPropertiesProviderFromObject
    {
        public IHierarchicalProperties GetHierarchicalProperties(IObject obj)
        {
            IVisualObject9 visuObj = obj as IVisualObject9;
            if (visuObj != null)
            {
                if (visuObj.FrameInterfaceConfiguration == null)
                {
                    visuObj.CreateFrameInterfaceConfiguration();
                }
                return visuObj.FrameInterfaceConfiguration;
            }
            throw new ArgumentException("Wrong object type in HierarchicalPropertiesProviderForDiff");
        }
    }
}
