/*
 * Builds the diff viewer that compares two versions of a POU object with a variable declaration
 * and an ST implementation embedded, in that order. Create takes a POU viewer and an IEC viewer
 * from APEnvironment. It initializes the IEC viewer with the left and right project handles,
 * object guids, ignore flags, labels and the POU text document provider. It then initializes the
 * POU viewer with the same arguments, passing the IEC viewer in place of the provider. The POU
 * viewer is returned with the IEC viewer inside it.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.STEditor
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid ("{6D8F78CF-DF17-48b6-9047-2FEDA1F2D5C7}")]
    public class STPOUEmbeddedDiffViewerFactory : IEmbeddedDiffViewerFactory
    {
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // The same test as STPOUEditorFactory: exactly two embedded types, declaration first
            // and ST implementation second; a null array returns false.
            return
                (typeof(IPOUObject).IsAssignableFrom(objectType) &&
                 embeddedObjectTypes != null && embeddedObjectTypes.Length == 2 &&
                 typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]) &&
                 typeof(ISTImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]));
        }

        public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
        {
            IPOUEmbeddedDiffViewer pouEmbeddedDiffViewer = APEnvironment.CreatePOUEmbeddedDiffViewer();
            Debug.Assert(pouEmbeddedDiffViewer != null);

            IIECEmbeddedDiffViewer iecEmbeddedDiffViewer = APEnvironment.CreateIECEmbeddedDiffViewer();
            Debug.Assert(iecEmbeddedDiffViewer != null);

            // The IEC viewer is initialized first because the POU viewer receives it as its last
            // argument on the next line.
            iecEmbeddedDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, TEXT_DOCUMENT_PROVIDER);
            pouEmbeddedDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel, iecEmbeddedDiffViewer);
            // The caller gets the outer POU viewer, not the inner IEC viewer.
            return pouEmbeddedDiffViewer;
        }

        #region Automation

        /// <summary>
        /// This provider is of the same kind as the one in STPOUEditorFactory, but is a separate
        /// instance held by this class.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STPOUTextDocumentProvider ();

        #endregion
    }
}
