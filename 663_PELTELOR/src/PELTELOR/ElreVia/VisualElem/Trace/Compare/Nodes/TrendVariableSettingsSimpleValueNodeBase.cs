/*
 * Template for trend variable setting nodes that hold a simple value. The public AssignValue turns
 * the object being modified into its trace packet through the provider's parent. It then hands the
 * packet and value to the protected overload that each subclass implements.
 */
using System;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription.Implementations;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    #region abstract class TrendVariableSettingsSimpleValueNodeBase
    internal abstract class TrendVariableSettingsSimpleValueNodeBase : TrendVarSettingsDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        #region construction
        public TrendVariableSettingsSimpleValueNodeBase(IDiffGenericContentProviderBase provider, String DisplayString)
            : base(provider, DisplayString)
        {
        }
        #endregion construction

        #region operations
        public abstract object Value { get; }

        #endregion operations
        #region implementation

        /// <summary>
        /// Receives null whenever the packet could not be resolved, so every override has to check
        /// it.
        /// </summary>
        protected abstract void AssignValue(ITraceMgrPacket packet, object value);

        #endregion implementation

        #region IDiffGenericNodeWithSimpleValue
        
        /// <summary>
        /// assigns the value to the modifiable object
        /// </summary>
        /// <param name="modifiableObject">
        /// the object that shall be modified
        /// </param>
        /// <param name="value">
        /// the new value
        /// </param>
        public void AssignValue(IObject modifiableObject, object value)
        {
            ITraceMgrPacket packet = null;
            // Obtain packet by calling a modification method of the parent provider via the snippet provider
            IDiffGenericSnippetProvider genericSnippetProvider = _provider as IDiffGenericSnippetProvider;
            // The packet is found only when the provider is a snippet provider whose parent is a
            // packet content provider; otherwise packet stays null and is still passed on.
            if (genericSnippetProvider != null)
            {
                ITraceMgrPacketDiffGenericContentProvider traceMgrParent = genericSnippetProvider.Parent as ITraceMgrPacketDiffGenericContentProvider;
                if (traceMgrParent != null)
                {
                    packet = traceMgrParent.GetPacket(modifiableObject);
                }
            }
            AssignValue(packet, value);
        }

        #endregion
    }
    #endregion abstract class TrendVariableSettingsSimpleValueNodeBase
}
