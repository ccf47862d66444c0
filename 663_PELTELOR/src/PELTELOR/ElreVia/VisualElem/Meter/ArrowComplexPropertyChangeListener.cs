namespace PELTELOR.ElreVia.VisualElem.Meter
{
    using System;
    using System.Collections;
    using PELTELOR.ElreVia.Core.Engine;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.PropertyView;
    
    /// <summary>
    /// An instance of this class is called when the arrow start or end angle of a visualization element of the gauge type changes.
    /// It adjusts the start or end angle if the start angle would be less than the end angle
    /// or the angle range would be greater than 350°.
    /// </summary>
    [TypeGuidAttribute("{AD5258A9-0279-4c40-9740-9729B4D3588B}")]
    internal sealed class ArrowComplexPropertyChangeListener : IComplexPropertyChangeListener
    {
        /// <summary>The property path to the start angle.</summary>
        private static readonly string PATH_ANGLE_START;
        /// <summary>The property path to the end angle.</summary>
        private static readonly string PATH_ANGLE_END;
        /// <summary>A hash table with all paths to properties, which use this property change listener.</summary>
        private static readonly Hashtable ARROW_PATHS;
        
        /// <summary>
        /// Static constructor, used for initialization of static fields.
        /// </summary>
        static ArrowComplexPropertyChangeListener()
        {
            // The start angle is the larger one: the checks require start >= end and start - end
            // <= 350.
            PATH_ANGLE_START = "m_Arrow.iArrowStart";
            PATH_ANGLE_END = "m_Arrow.iArrowEnd";
            ARROW_PATHS = new System.Collections.Hashtable();
            // Only the keys matter; the values are null and the table serves as a set of handled
            // paths.
            ARROW_PATHS.Add(PATH_ANGLE_END, null);
            ARROW_PATHS.Add(PATH_ANGLE_START, null);
        }
        
        #region IComplexPropertyChangeListener Member 
        
        /// <summary>
        /// This method is called when the property changes.
        /// </summary>
        /// <param name="visualElemMemberProvider">Can be used to get access to the visualization element.</param>
        /// <param name="guidOwningObject">Identifies the object from which the property view was opened.</param>
        /// <param name="propertyViewNode">Can be used to get information about the edited property ("Display Name" or "Value").</param>
        /// <param name="typeNode">Identifies the edited property.</param>
        /// <param name="lTypeNodeId">Additional identification for the edited property.</param>
        /// <param name="typeNodeTree">Needed to get the type of VisualElemTypes of objects selected in the property view.</param>
        /// <param name="currentValue">The current value after going through the property change listener.
        /// Can be changed by the property change listener. The changed value will be the new value of the edited property.
        /// </param>
        /// <returns>If the returned value is "true" the current value will be written to the editor and
        /// the "Input Assistant" will be opened.</returns>
        public bool PropertyChanged(
            IVisualElemMemberProvider visualElemMemberProvider,
            Guid guidOwningObject,
            IPropertyViewNode propertyViewNode,
            ITypeNode typeNode, long lTypeNodeId,
            ITypeNodeTree typeNodeTree, ref object currentValue)
        {
            bool bReturn = false;
            string stPath = typeNode.CompletePath;
            // Any other path is ignored and false is returned, so the value is passed through
            // unchanged.
            if (ARROW_PATHS.ContainsKey(stPath))
            {
                CheckStartEndArrow(visualElemMemberProvider, typeNode, ref currentValue);
                bReturn = true;
            }
            return bReturn;
        }
        
        /// <summary>
        /// Can be used to replace an text when auto-completion is used.
        /// </summary>
        /// <param name="nPositionOffset">Text position</param>
        /// <param name="nLength">Length</param>
        /// <param name="stReplacement">Replacement</param>
        /// <param name="visualElemMemberProvider">Delivers the visualization element, where the property change listener is used.</param>
        /// <param name="guidOwningObject">Identification of the source of the property view (the program which is visualized).</param>
        /// <param name="typeNode">Node, which has the property change listener.</param>
        /// <param name="lTypeNodeId">Identification of the property in the visualization element.</param>
        /// <param name="typeNodeTree">Can be used to get the involved types.</param>
        public void Replace(
            int nPositionOffset,
            int nLength,
            string stReplacement,
            IVisualElemMemberProvider visualElemMemberProvider,
            Guid guidOwningObject,
            ITypeNode typeNode,
            long lTypeNodeId,
            ITypeNodeTree typeNodeTree)
        {
            // Empty
        }
        
        #endregion
        
        #region private Methods
        
        /// <summary>
        /// When stPath is the edited property, the incoming value is written to the member first,
        /// so the read returns the value being entered rather than the stored one.
        /// </summary>
        private object GetVisualElemMemberValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, ITypeNode typeNode, object currentValue)
        {
            object objReturn = null;
            IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember(stPath, true, currentValue);
            if (visualElemMember != null)
            {
                if (stPath.Equals(typeNode.CompletePath) && currentValue != null)
                {
                    visualElemMember.Value = currentValue;
                }
                objReturn = visualElemMember.Value;
            }
            return objReturn;
        }
        
        /// <summary>
        /// Returns 0 when the member is missing or holds neither a short nor an int.
        /// </summary>
        private int GetAngleStart(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            int nReturn = 0;
            object objTemp = GetVisualElemMemberValue(visualElemMemberProvider, PATH_ANGLE_START, typeNode, currentValue);
            if (objTemp != null)
            {
                if (objTemp is short)
                {
                    nReturn = (short) objTemp;
                }
                if (objTemp is int)
                {
                    nReturn = (int) objTemp;
                }
            }
            return nReturn;
        }
        
        private int GetAngleEnd(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            int nReturn = 0;
            object objTemp = GetVisualElemMemberValue(visualElemMemberProvider, PATH_ANGLE_END, typeNode, currentValue);
            if (objTemp != null)
            {
                if (objTemp is short)
                {
                    nReturn = (short) objTemp;
                }
                if (objTemp is int)
                {
                    nReturn = (int) objTemp;
                }
            }
            return nReturn;
        }
        
        /// <summary>
        /// Only a short value is evaluated; for any other type both angles stay 0, neither check
        /// fires and currentValue is left untouched.
        /// </summary>
        private void CheckStartEndArrow(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, ref object currentValue)
        {
            int nAngleStart = 0;
            int nAngleEnd = 0;
            int nNewAngle = 0;
            
            bool bStart = false;
            bool bEnd = false;
            
            if (PATH_ANGLE_START.Equals(typeNode.CompletePath))
            {
                bStart = true;
                if (currentValue is short)
                {
                    nAngleStart = (short) currentValue;
                    nAngleEnd = GetAngleEnd(visualElemMemberProvider, typeNode, currentValue);
                    // Correction for a too small start angle: 10 degrees above the end angle, e.g.
                    // end 30 gives start 40.
                    nNewAngle = nAngleEnd + 10;
                }
            }
            else
            {
                if (PATH_ANGLE_END.Equals(typeNode.CompletePath))
                {
                    bEnd = true;
                    if (currentValue is short)
                    {
                        nAngleEnd = (short) currentValue;
                        nAngleStart = GetAngleStart(visualElemMemberProvider, typeNode, currentValue);
                        // Correction for a too large end angle: 10 degrees below the start angle,
                        // e.g. start 40 gives end 30.
                        nNewAngle = nAngleStart - 10;
                    }
                }
            }
            
            if (nAngleStart < nAngleEnd)
            {
                APEnvironment.MessageService.Warning(Strings.StartAngleLessEndAngle_Message, string.Empty);
                // The correction is stored as a boxed int, not a short, even though the input was
                // a short.
                currentValue = nNewAngle;
            }
            
            // Example: start 360 and end 5 span 355 degrees and are rejected; start 355 and end 5
            // span exactly 350 and pass.
            if (nAngleStart - nAngleEnd > 350)
            {
                APEnvironment.MessageService.Warning(Strings.AngleRangeGreater350_Message, string.Empty);
                if (bStart)
                {
                    // Passing null skips writing the new value, so the member's stored value is
                    // read back and restored.
                    currentValue = GetAngleStart(visualElemMemberProvider, typeNode, null);
                }
                if (bEnd)
                {
                    currentValue = GetAngleEnd(visualElemMemberProvider, typeNode, null);
                }
            }
        }
        
        #endregion
    }
}
