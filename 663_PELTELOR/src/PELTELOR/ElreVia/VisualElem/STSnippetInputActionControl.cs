/*
 * Hosts an IEC text editor inside a user control so that a short ST fragment can be edited on its
 * own. The constructor builds an STSnippetEditor, which owns an in-memory action object with an ST
 * implementation and a meta object that wraps it. It then connects that editor to a newly created
 * text editor and reloads it. STSnippetTextDocumentProvider lets the text editor reach the
 * implementation's document, which STContent reads and replaces directly. Selection positions are
 * translated between caller and editor by packing line and column into one integer and shifting
 * the line by an offset that depends on the snippet's line count.
 */
using System;
using PELTELOR.ElreVia.VisualElem.ElementCreation;
using PELTELOR.ElreVia.Core.Reflection;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Control for Editing a "ST-Snippet" (sequence of ST-lines)
    /// </summary>
    public class STSnippetInputActionControl : UserControl, IInputActionControl, IInputActionControlHasVariableSize
    {
        private readonly IIECTextEditor _iecEd;
        private readonly STSnippetEditor _editor;
        /// <summary>
        /// Line shift between caller positions and editor lines: 2 for multi-line content and 1
        /// otherwise, set each time STContent is assigned; it stays 0 until then.
        /// </summary>
        private int _iIdOffset;

        /// <summary>
        /// Constructor
        /// </summary>
        public STSnippetInputActionControl()
        {
            if (_iecEd == null)
            {
                _editor = new STSnippetEditor();
                IIECTextEditor iec = APEnvironment.CreateIECTextEditor();
                Debug.Assert(iec != null);

                // The newline setting is applied only when the editor implements IIECTextEditor4;
                // other editors keep their default.
                var iec4 = iec as IIECTextEditor4;
                if (iec4 != null)
                    iec4.ControlReturnForNewline = true;

                // The text editor is set up with the snippet editor, the shared static document
                // provider and one-dimensional monitoring before _editor.Initialize and the first
                // Reload.
                iec.Initialize(_editor, null, null, 
                    TEXT_DOCUMENT_PROVIDER, MonitoringMode.OneDimension, true);
                _editor.Initialize(iec);
                _iecEd = iec;
                iec.Reload();
            }

            // InitializeComponent reads _iecEd.Control, so it must run after the editor has been
            // created above.
            InitializeComponent();
            this.PerformLayout();
        }

        /// <summary>
        /// Reference to the object for saving
        /// </summary>
        /// <param name="iProjectHandle">ProjectHandle (see IEngineProject.Handle)</param>
        /// <param name="objectGuid">Guid of the IEngineObject (see IEngineObject.Guid)</param>
        public void SetObject(int iProjectHandle, Guid objectGuid)
        {
            // The snippet editor may report the application's GUID instead of objectGuid,
            // depending on what SetObject resolves.
            _editor.SetObject(iProjectHandle, objectGuid);
        }

        /// <summary>
        /// Present an initial contents to user for editing
        /// </summary>
        public string STContent
        {
            get
            {
                return _editor.Implementation.TextDocument.Text;
            }
            set
            {
                _editor.Implementation.TextDocument.Text = value;
                // For example, three lines of text give an offset of 2, and a single line gives 1.
                _iIdOffset = _editor.Implementation.TextDocument.LineCount > 1 ? 2 : 1;
                // Reloading makes the text editor show the document that was just replaced.
                _iecEd.Reload();
            }
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(STSnippetInputActionControl));
            this.SuspendLayout();
            // 
            // _iecEd
            // 
            this._iecEd.Control.Dock = DockStyle.Fill;
            this.Controls.Add(this._iecEd.Control);
            this.Name = "STSnippetInputActionControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }



        #region IInputActionControlHasVariableSize Members

        public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
        {
            // The control sits at 20,30 and leaves 40 pixels of width and 60 pixels of height as
            // margin. For example, node X=10, width 500 and view height 400 give a size of 470 by
            // 340.
            this.Location = new Point(20, 30);
            this.Size = new Size(nodeBounds.X + nodeBounds.Width - 40, viewBounds.Height - 60);
            this.BackColor = Color.Gray;

            // Inset by one pixel on each side, 468 by 338 in the example above, so that the gray
            // background shows as a thin border.
            _iecEd.Control.Location = new Point(1, 1);
            _iecEd.Control.Size = new Size(nodeBounds.X + nodeBounds.Width - 40 - 2, viewBounds.Height - 60 - 2);
        }

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            int iPrimary;
            int iSecondary;
            ControlPositionHelper.SplitPosition(lPositionOffset, out iPrimary, out iSecondary);            
            int iLine = (int)((iPrimary & 0xffff0000L) >> 16) + _iIdOffset;
            short iCol = (short)(iPrimary & 0xffff);
            long iPos = PositionHelper.CombinePosition(iLine, iCol);
            _iecEd.Select(iPos, iSecondary);
        }

        public long GetPositionOffset(Control control)
        {
            long iPos;
            int iLen;
            _iecEd.GetSelection(out iPos, out iLen);
            short iCol;
            PositionHelper.SplitPosition(iPos, out iPos, out iCol);
            int iPrimary = ((int)((iPos - _iIdOffset) & 0xffff) << 16) | iCol;
            return ControlPositionHelper.CombinePosition(iPrimary, iLen);
        }
        #endregion

        /// <summary>
        /// One provider instance is shared by all controls; it keeps no state of its own.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STSnippetTextDocumentProvider();
    }

    class STSnippetTextDocumentProvider : ITextDocumentProvider
    {
        /// <summary>
        /// Accepts only action objects whose implementation is an ST implementation; anything else,
        /// including null, throws ArgumentException.
        /// </summary>
        public TextDocument.ITextDocument GetTextDocument(Core.Objects.IObject obj)
        {
            ActionObject.IActionObject actionObject = obj as ActionObject.IActionObject;
            if (actionObject != null)
            {
                STObject.ISTImplementationObject stImplObj = actionObject.Implementation as STObject.ISTImplementationObject;
                if (stImplObj != null)
                {
                    return stImplObj.TextDocument;
                }
            }
            throw new ArgumentException("Wrong type.");
        }
    }

    /// <summary>
    /// Editor backing the snippet. The in-memory action object is the object being edited, reads
    /// and modifications both return the same meta object, and Reload and Save have empty bodies.
    /// </summary>
    class STSnippetEditor : IEditor
    {
        private readonly ActionObject.IActionObject2 _actionObject;
        private readonly STObject.ISTImplementationObject _stImplObject;
        private readonly IMetaObject _metaObject;
        private Guid _objectGuid = Guid.Empty;
        private int _iProjectHandle = -1;

        public STSnippetEditor()
        {
            _actionObject = APEnvironment.CreateActionObject();
            _metaObject = APEnvironment.CreateMetaObject();
            _stImplObject = APEnvironment.CreateSTImplementationObject();
            _actionObject.SetImplementation(_stImplObject);
            _metaObject = new STSnippetMetaObject(_actionObject);
        }

        public ActionObject.IActionObject2 ActionObject
        {
            get
            {
                return _actionObject;
            }
        }

        public STObject.ISTImplementationObject Implementation
        {
            get
            {
                return _stImplObject;
            }
        }

        /// <summary>
        /// Only validates the argument; the link to the text editor is held by the control, not
        /// here.
        /// </summary>
        public void Initialize(IECTextEditor.IIECTextEditor textEditor)
        {
            if (textEditor == null)
                throw new ArgumentNullException("textEditor");
        }

        public IMetaObject GetObjectToRead()
        {
            return _metaObject;
        }

        public void Reload()
        {
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }
        
        /// <summary>
        /// Decides which GUID ObjectGuid reports. It uses the application's GUID only when the
        /// object has a parent, that application GUID resolves to a non-empty value and the service
        /// reports integrated visualization; otherwise it keeps objectGuid.
        /// </summary>
        public void  SetObject(int iProjectHandle, System.Guid objectGuid)
        {
	        _iProjectHandle = iProjectHandle;
	        IVisualInformationService visualService = APEnvironment.CreateVisualizationInformationService();
	        IMetaObjectStub containerStub;
	        try
	        {
		        // Any exception during the stub lookup is swallowed and treated as if there were
		        // no container, which keeps objectGuid.
		        containerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);
	        }
	        catch
	        {
		        containerStub = null;
	        }

            Guid appGuid = Guid.Empty;
            if (containerStub != null)
            {
                if (containerStub.ParentObjectGuid != Guid.Empty)
                {
                    appGuid = Utilities.GetApplicationGuid(iProjectHandle, objectGuid);
                }
            }

            bool hasVisualizationManager = false;
            try
            {
                if (appGuid != Guid.Empty)
                {
                    // An ArgumentException from the service leaves hasVisualizationManager false,
                    // so objectGuid is kept.
                    hasVisualizationManager = visualService.UsesIntegratedVisualization(iProjectHandle, appGuid);
                }
            }
            catch (ArgumentException)
            {
            }
	        _objectGuid = objectGuid;
	        if (hasVisualizationManager && appGuid != Guid.Empty)
	        {
		        _objectGuid = appGuid;
	        }
        }

        public int ProjectHandle
        {
            get { return _iProjectHandle; }
        }

        public void Save(bool bCommit)
        {
        }

        public IMetaObject GetObjectToModify()
        {
            return _metaObject;
        }
    }

    /// <summary>
    /// Meta object that wraps the snippet's action object, with empty GUIDs and name, index 0, no
    /// parent and the primary project's handle.
    /// </summary>
    class STSnippetMetaObject : IMetaObject
    {
        private IObject _obj;

        public STSnippetMetaObject(IObject obj)
        {
            _obj = obj;
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public int ProjectHandle
        {
            get
            {
                // Read on every access, so it follows whichever project is primary at that moment
                // rather than the handle passed to SetObject.
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        public IObject Object
        {
            get
            {
                return _obj;
            }
        }

        public string Name
        {
            get
            {
                return string.Empty;
            }
        }

        public Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        public Guid[] SubObjectGuids
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool OrderedSubObjects
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public int Index
        {
            get { return 0; }
        }

        public Guid ParentObjectGuid
        {
            get { return Guid.Empty; }
        }

        public bool IsToModify
        {
            get { return true; }
        }

        public IObjectProperty[] Properties
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public IObjectProperty GetProperty(Guid propertyGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void AddProperty(IObjectProperty property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RemoveProperty(Guid propertyGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string[] SerializableValueNames
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public object GetSerializableValue(string stValueName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SetSerializableValue(string stValueName, object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void BeforeSerialize()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void AfterDeserialize()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public object Clone()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int CompareTo(object obj)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
