/*
 * Object that keeps an exception and opts out of everything: it accepts no parent or child, cannot
 * be renamed, rejects every name, returns 0 from CheckRelationships, and offers empty text, a null
 * embedded-object list and no id generator. Only MetaObject and the exception carry state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

#pragma warning disable 0618         // Disable use of obsolete components

namespace PELTELOR.ElreVia.ObjectManager {
  [TypeGuid("{5B880F90-ED88-492b-9DEC-5E72801AA77C}")]
  [StorageVersion("3.3.0.0")]
  public class UnknownObject : GenericObject2, IUnknownObject {
    
    [DefaultDuplication(DuplicationMethod.NewCopy)]
    Exception _exception;

    public UnknownObject() { }

    public UnknownObject(Exception ex) {
      _exception = ex;
    }

    public int             CheckRelationships(IObject parentObject, IObject[] childObjects) {
      return 0;
    }
    public bool            CanRename  { get { return false; } }
    public bool            AcceptsChildObject(Type childObjectType) {
      return false;
    }
    public Guid            Namespace { get { return Guid.Empty; } }
    [ExcludeFromCodeCoverage]
    public void            HandleRenamed() { }
    public string          GetPositionText(long nPosition) {
      return String.Empty;
    }
    /// <summary>
    /// The only settable member; nothing in this class reads it.
    /// </summary>
    public IMetaObject     MetaObject { get; set; }
    public bool            CheckName(string stName) {
      return false;
    }
    [SuppressMessage("SonarLint", "S1168", Justification = "Returning null is required by interface specification.")]
    public IEmbeddedObject[] EmbeddedObjects { get { return null; } }
    public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }
    /// <summary>
    /// nPosition and nLength come back unchanged, whatever bWord is.
    /// </summary>
    public string          GetContentString(ref long nPosition, ref int nLength, bool bWord) {
      return String.Empty;
    }
    public bool AcceptsParentObject(IObject parentObject) {
      return false;
    }
  }
}
