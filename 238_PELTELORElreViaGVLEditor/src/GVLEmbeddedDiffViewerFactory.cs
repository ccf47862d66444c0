/*
 * Registers the GVL diff viewer with project compare. It accepts only GVL objects that embed
 * exactly one variable declaration object, and returns a GVLEmbeddedDiffViewer that is already
 * initialized.
 */
using System;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.GVLEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.GVLEditor
{
  [TypeGuid("{61109596-8067-46c5-86F2-1DC589F52770}")]
  public class GVLEmbeddedDiffViewerFactory : IEmbeddedDiffViewerFactory
  {
    #region IEmbeddedDiffViewerFactory Members

    /// <summary>
    /// A null array, an empty array or one with two or more types is rejected; only the first
    /// element's type is checked.
    /// </summary>
    public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
    {
      return typeof(IGVLObject).IsAssignableFrom(objectType)
        && embeddedObjectTypes != null
        && embeddedObjectTypes.Length == 1
        && typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
    }

    /// <summary>
    /// The returned viewer has both inner views created, but they are placed on it only when
    /// UpdateContents is called.
    /// </summary>
    public _3S.ElreVia.ProjectCompare.IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
    {
      GVLEmbeddedDiffViewer res = new GVLEmbeddedDiffViewer();
      res.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
      return res;
    }
    #endregion
  }
}
