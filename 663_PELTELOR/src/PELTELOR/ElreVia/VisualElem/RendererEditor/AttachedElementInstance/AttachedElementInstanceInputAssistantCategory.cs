/*
 * Lists the element instances of a visualization whose element type implements a given interface,
 * for the input assistant. GetItems and IsEmpty both call the static CollectItems with the project
 * handle and object guid they receive, so each call reads the visualization again and nothing is
 * cached between calls. IsEmpty builds the full list just to check its length. Each instance holds
 * only the interface name and a flag table that GetFlag and SetFlag share.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance
{
    /// <summary>
    /// The input assistant category of the element instances an element can be attached to: the elements of the
    /// visualization (nested ones too) whose element type implements the given interface, by their instance name.
    /// Written from its callers (the attached element instance's editor and renderer).
    /// </summary>
    internal sealed class AttachedElementInstanceInputAssistantCategory : IInputAssistantCategory2
    {
        /// <summary>
        /// Set once by the constructor and passed to every CollectItems call made through this
        /// instance.
        /// </summary>
        private readonly string _stInterfaceToImplement;
        /// <summary>
        /// Holds only the flags that SetFlag has stored; a flag never set is absent here.
        /// </summary>
        private readonly Dictionary<CategoryFlags, bool> _flags = new Dictionary<CategoryFlags, bool>();

        internal AttachedElementInstanceInputAssistantCategory(string stInterfaceToImplement)
        {
            _stInterfaceToImplement = stInterfaceToImplement;
        }

        /// <summary>The instances in the visualization whose element type implements the interface, in the visualization's order.</summary>
        internal static AttachedElementInstanceInputAssistantItem[] CollectItems(int nProjectHandle, Guid gdVisualization, string stInterfaceToImplement)
        {
            List<AttachedElementInstanceInputAssistantItem> items = new List<AttachedElementInstanceInputAssistantItem>();
            // A negative handle or an object that does not exist in the project gives an empty
            // array rather than an error.
            if (nProjectHandle < 0 || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdVisualization))
            {
                return items.ToArray();
            }
            IVisualObject visualization = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdVisualization).Object as IVisualObject;
            if (visualization == null)
            {
                return items.ToArray();
            }
            // Keyed case-insensitively by IEC type name, and the indexer overwrites, so a later
            // description with the same name replaces an earlier one.
            Dictionary<string, VisualElementDescription> types = new Dictionary<string, VisualElementDescription>(StringComparer.OrdinalIgnoreCase);
            foreach (VisualElementDescription description in VisualElementDescription.GetVisualElementsImplementingInterface(stInterfaceToImplement))
            {
                types[description.IECTypeName] = description;
            }
            foreach (FlatVisualElementEntry entry in new FlatVisualElementList(visualization.VisualElemList))
            {
                VisualElementDescription description;
                IVisualElem elem = entry.Element;
                // Elements without an instance name or type name are skipped. Matching ignores
                // case, so "myType" finds "MyType". Duplicate instance names are not merged.
                if (elem != null && !String.IsNullOrEmpty(elem.InstanceName) && elem.TypeName != null && types.TryGetValue(elem.TypeName, out description))
                {
                    items.Add(new AttachedElementInstanceInputAssistantItem(elem.InstanceName, description));
                }
            }
            return items.ToArray();
        }

        public string Name
        {
            get { return Strings.VisuElementInstances; }
        }

        public bool EnableStructuredView
        {
            get { return false; }
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return CollectItems(nProjectHandle, objectGuid, _stInterfaceToImplement);
        }

        public bool Sorted
        {
            get { return true; }
        }

        public bool GetFlag(CategoryFlags cfFlag)
        {
            bool bValue;
            // A flag that was never set reads as false.
            return _flags.TryGetValue(cfFlag, out bValue) && bValue;
        }

        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            _flags[cfFlag] = bSetTrue;
        }

        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            return CollectItems(nProjectHandle, objectGuid, _stInterfaceToImplement).Length == 0;
        }
    }
}
