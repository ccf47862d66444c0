using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Represents an reference to a visualization</summary>
    public class VisualizationReference : IVisualObjectId
    {
        /// <summary>
        /// Visualization that is referenced, identified by object guid and project handle.
        /// </summary>
        private bool _bDirectRef;
        private Guid _gdVis;
        private int _nProjectHandleVis;

        private string _stName;
        private bool _bRefByInstance;
        private VisualUsageType _usageType;
        private bool _bRefByFrame;
        private Guid _gdApp;
        private ReferencingFlags _referencingFlags;

        /// <summary>Initializing Ctor without ReferencingFlags</summary>
        /// <param name="gdApp">The app during building should be provided, this way no prop dialog jumps are made.</param> 
        public VisualizationReference(Guid gdVisu, int nProjectHandle, bool bDirect, bool bFrameReferenced, Guid gdApp) {
            _gdVis = gdVisu;
            _nProjectHandleVis = nProjectHandle;

            _bDirectRef = bDirect;

            _bRefByInstance = false;
            // Name and usage type are read once here; a later rename is not reflected in
            // VisualizationName.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisu);
            _stName = stub.Name;

            VisualProperty vp = stub.GetProperty(VisualProperty.Guid) as VisualProperty;
            VisualUsageType usg = VisualUsageType.Visualization;
            if (vp != null)
                usg = vp.UsageType;
            _usageType = usg;
            _bRefByFrame = bFrameReferenced;

            // Stored so PouName can build the full name for this application.
            _gdApp = gdApp;
        }

        /// <summary>Initializing Ctor without ReferencingFlags</summary>
        /// <param name="gdApp">The app during further steps should be provided, this way no prop dialog jumps are made.</param> 
        public VisualizationReference(IVisualObjectId objId, Guid gdApp)
            : this(objId.VisualObject, objId.ProjectHandle, false, false, gdApp) {
        }

        /// <summary>Whether the visualization is directly referenced by a visualization instance</summary>
        public bool DirectlyReferenced {
            get {
                return _bDirectRef;
            }
        }

        /// <summary>Whether the visualization is referenced by a frame only</summary>
        public bool ReferencedByFrameOnly {
            get {
                return _bRefByFrame;
            }

            set {
                _bRefByFrame = value;
            }
        }

        /// <summary>Whether the visualization is referenced by an instance</summary>
        public bool ReferencedByInstance {
            get {
                return _bRefByInstance;
            }

            set {
                _bRefByInstance = value;
            }
        }

        /// <summary>The guid of visualization</summary>
        public Guid ObjectGuid {
            get {
                return _gdVis;
            }
        }

        /// <summary>The projecthandle of visualization</summary>
        public int ProjectHandle {
            get {
                return _nProjectHandleVis;
            }
        }

        /// <summary>The name of visualization</summary>
        public string VisualizationName {
            get {
                return _stName;
            }
        }

        /// <summary>Determine equality</summary>
        public override bool Equals(object obj) {
            if (obj == null)
                return false;
            if (!(obj is VisualizationReference))
                return false;
            VisualizationReference tref = (VisualizationReference)obj;
            // Identity is guid plus project handle only; flags, name and application are ignored,
            // keeping GetHashCode consistent.
            return tref._gdVis == _gdVis && tref._nProjectHandleVis == _nProjectHandleVis;
        }

        /// <summary>Determine hash</summary>
        public override int GetHashCode() {
            return _gdVis.GetHashCode() ^ _nProjectHandleVis.GetHashCode();
        }

        /// <summary>Textrepresentation used for debugging messages</summary>
        public override string ToString() {
            return "VisuRef: " + _stName;
        }

        /// <summary>The corresponding pou name for a visualization</summary>
        public string PouName {
            get {
                // Looked up on each access, unlike the name cached in the constructor.
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandleVis, _gdVis);
                // From 3.3 the full name includes the application; earlier versions use the older
                // naming.
                if (CompilerVersions.GE_V33) {
                    return Common.GetVisuTypename(VisuNameUtils.GetFullVisuname(stub, _gdApp));
                }
                return Common.GetVisuTypename(CodeGeneration.Obsolete.VisuNameUtilsBefore33.GetFullVisuname(stub));
            }
        }

        /// <summary>Returns the usage type of the visu</summary>
        public VisualUsageType UsageType {
            get {
                return _usageType;
            }
        }

        /// <summary>The referencing flags</summary>
        public ReferencingFlags ReferencingFlags {
            get {
                return _referencingFlags;
            }

            set {
                _referencingFlags = value;
            }
        }

        /// <summary>A visualisation object id</summary>
        public Guid VisualObject {
            get {
                return _gdVis;
            }
        }
    }
}
