/*
 * Provides PropertyEmbeddedDiffViewer instances for comparing property objects that embed exactly
 * one variable declaration object.
 */
namespace PELTELOR.ElreVia.PropertyEditor
{
    using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
    using PELTELOR.ElreVia.ProjectCompare;

    [TypeGuid("{B724A05A-5A88-485F-9646-14BA9AA01DF4}")]
    public class PropertyEmbeddedDiffViewerFactory : IEmbeddedDiffViewerFactory
    {
        #region IEmbeddedDiffViewerFactory Members

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // For example, an IPropertyObject type with embedded types [IVarDeclObject] is
            // accepted. A null list, an empty list, or a list with two entries is rejected.
            return typeof(IPropertyObject).IsAssignableFrom(objectType) 
                && embeddedObjectTypes != null && embeddedObjectTypes.Length == 1 
                && typeof(VarDeclObject.IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
        }

        public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
            string stLeftLabel, string stRightLabel)
        {
            // Creating and initializing in one step means the returned viewer can be used
            // immediately.
            PropertyEmbeddedDiffViewer diffViewer = new PropertyEmbeddedDiffViewer();
            diffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                      bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties,
                      stLeftLabel, stRightLabel);
            return diffViewer;
        }

        #endregion
    }
}
