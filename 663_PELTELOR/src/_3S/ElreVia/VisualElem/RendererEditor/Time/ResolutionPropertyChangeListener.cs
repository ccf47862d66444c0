using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
    /// <summary>
    /// Listens to changes of the resolution of all times of the VisuTimeScheduler. When the Visual Element's Resolution 
    /// property changes its values will convert the time values to micro/milliseconds.
    /// </summary>
    [TypeGuid("{F5216668-7FA1-4559-AA44-8E449E2CAD3B}")]
    internal sealed class ResolutionPropertyChangeListener : IComplexPropertyChangeListener
    {
        /// <summary>
        /// Called when a property changed by the user.
        /// </summary>
        /// <param name="visualElemMemberProvider">Represents VisuElements.</param>
        /// <param name="guidOwningObject">An identifier, uniquily identifying visualization owning the provider.</param>
        /// <param name="propertyViewNode">The ITypeNode object corresponding to the property being changed.</param>
        /// <param name="typeNode">Information about the data type used from serialization.</param>
        /// <param name="lTypeNodeId">ElreVia internal value used for serialisation purposes.</param>
        /// <param name="typeNodeTree">Information about the data type used from serialization.</param>
        /// <param name="currentValue">Reference to the new value to be displayed and serialized.</param>
        /// <returns>Returns true if the visulization is regenerated otherwise false.</returns>
        public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, PELTELOR.ElreVia.PropertyView.IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue)
        {
            // Resolution value 1 means microseconds; any other value, or a non-int, means
            // milliseconds.
            bool bMicroseconds = false;
            if(currentValue != null && currentValue is int)
                bMicroseconds = (1 == (int)currentValue);

            // Walks the indexed time entries until a lookup returns null; the first missing index
            // ends the loop.
            int index = 0;
            IVisualElemMember member = null;
            do
            {
                // get the times by index
                member = visualElemMemberProvider.GetVisualElemMember(String.Format("m_Times.m_Times.m_paTimes.[{0}].m_liTime", index), false, null);
                // Entries that exist but hold no long are skipped without ending the loop.
                if (member != null && member.Value != null && member.Value is long)
                {
                    // long fits millisecond
                    long fval = (long)member.Value;
                    // Example: 1500 ms becomes 1500000 us; going back, 1500999 us becomes 1500 ms,
                    // so sub-millisecond digits are lost.
                    if (bMicroseconds)
                    {
                        // convert from millisec to microsec
                        fval *= TimeConstants.MICROSECONDS_PER_MILLISECOND;
                    }
                    else
                    {
                        // convert from microsec to millisec
                        fval /= TimeConstants.MICROSECONDS_PER_MILLISECOND;
                    }
                    // Writing the converted value back keeps the stored number meaning the same
                    // duration under the new resolution.
                    member.Value = fval;
                }
                // The loop runs once more after the last entry and stops only when the lookup for
                // the next index fails.
                index++;
            }while (member != null);

            // True, denotes that a regeneration is required and has to be performed.
            return false;
        }

        /// <summary>
        /// Does nothing. Is only called when the visualization provides an external expression implementation.
        /// </summary>
        /// <param name="nPositionOffset">The start position of the string to be replaced in the source string.</param>
        /// <param name="nLength">The position after the last character to be replaced.</param>
        /// <param name="stReplacement">The new string which is to replace the oldone.</param>
        /// <param name="visualElemMemberProvider">Represents VisuElements.</param>
        /// <param name="guidOwningObject">An identifier, uniquily identifying visualization owning the provider.</param>
        /// <param name="typeNode">Information about the data type used from serialization.</param>
        /// <param name="lTypeNodeId">ElreVia internal value used for serialisation purposes.</param>
        /// <param name="typeNodeTree">Information about the data type used from serialization.</param>
        public void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree)
        {
        }
    }
}
