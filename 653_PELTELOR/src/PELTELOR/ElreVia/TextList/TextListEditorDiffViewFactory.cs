/*
 * Builds embedded diff viewers for text list objects. AcceptsObjectType decides whether the
 * factory applies, and both Create overloads follow the same three steps. Each gets a generic diff
 * view from APEnvironment and wraps the two project handles and object GUIDs in a
 * TextListDiffContentProvider. It then initializes the view with that provider, the ignore flags
 * and the side labels before returning it. The second overload differs only in passing a text list
 * object provider on to the content provider.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using System;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Representation of a factory for <see cref="PELTELOR.ElreVia.ProjectCompare.IEmbeddedDiffViewer"/>
    /// for text list objects.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{0E549F50-FCDE-4FB2-9FB5-556CCDE20D47}")]
    public class TextListEditorDiffViewFactory : _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewerFactory
    {
        #region IEmbeddedDiffViewerFactory Members

        /// <summary>
        /// Example: a type implementing ITextListObject with embeddedObjectTypes null or empty is
        /// accepted, but the same type with one embedded type is rejected; a null objectType
        /// returns false before IsAssignableFrom is reached.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return objectType != null &&
                typeof(ITextListObject).IsAssignableFrom(objectType) &&
                (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }

        public _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer Create(int nLeftProjectHandle,
                                                                     Guid leftObjectGuid,
                                                                     int nRightProjectHandle,
                                                                     Guid rightObjectGuid,
                                                                     bool bIgnoreWhitespace, bool bIgnoreComments,
                                                                     bool bIgnoreProperties,
                                                                     string stLeftLabel, string stRightLabel)
        {
            _3S.ElreVia.ProjectCompare.IDiffGenericViewer diffGenericViewer = APEnvironment.CreateGenericDiffView();
            TextListDiffContentProvider genericContentProvider = new TextListDiffContentProvider(nLeftProjectHandle,
                leftObjectGuid, nRightProjectHandle, rightObjectGuid);
            // The viewer receives its content provider and comparison options only here, so it is
            // returned already configured.
            diffGenericViewer.Initialize(genericContentProvider, bIgnoreWhitespace,
                                         bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
            return diffGenericViewer;
        }

        public _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, ITextListObjectProvider textListObjectProvider)
        {
            _3S.ElreVia.ProjectCompare.IDiffGenericViewer diffGenericViewer = APEnvironment.CreateGenericDiffView();
            TextListDiffContentProvider genericContentProvider = new TextListDiffContentProvider(nLeftProjectHandle,
                leftObjectGuid, nRightProjectHandle, rightObjectGuid, textListObjectProvider);
            diffGenericViewer.Initialize(genericContentProvider, bIgnoreWhitespace,
                                         bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
            return diffGenericViewer;
        }
        #endregion
    }
}
