using System; 
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Controls;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;


namespace  PELTELOR.ElreVia.TrendRecordingEditors
{
	/// <summary>
	/// Object editor view object.
	/// </summary>
	public sealed class TrendRecordingObjectEditorView : UserControl, IEditorView, IViewSupportsBeforeClose,ITrendRecordingObjectEditorModelListener, IHasAssociatedOnlineHelpTopic
	{
        /// <summary>
        /// Filled by the constructor with the same controller as the editor field; captions,
        /// commands, close handling and equality all go through it.
        /// </summary>
        private ITrendRecordingObjectEditorViewListener _trendRecordingObjectEditorViewListener;
        private PELTELOR.ElreVia.Core.Objects.IEditor _trendRecordingObjectObjectEditor;
        private System.Windows.Forms.Panel _panelTraceConfigEditor;
		private PELTELOR.ElreVia.VisualElem.ITraceConfigEditor4 _traceConfigEditor;

		/// <summary>
		/// Initializes a new instance of TrendRecordingObjectEditorView and assigns an TrendRecordingObjectEditorController instance to the _trendRecordingObjectEditorViewListener property.
		/// </summary>
		public TrendRecordingObjectEditorView()
		{
            // The controller is created before InitializeComponent and gets this view as its model
            // listener.
            TrendRecordingObjectEditorController controller = new TrendRecordingObjectEditorController(this);
            _trendRecordingObjectEditorViewListener = controller;
            _trendRecordingObjectObjectEditor = controller;
			InitializeComponent();
		}

		/// <summary>
		/// Gets the editor object.
		/// </summary>
		/// <value>The editor object.</value>
		public PELTELOR.ElreVia.Core.Objects.IEditor Editor
		{
            get
            {
                return _trendRecordingObjectObjectEditor;
            }
        }

		/// <summary>
		/// Indicates, if the editor view can execute the commad specified by the guid of the command.
		/// </summary>
		/// <param name="commandGuid">Type guid of the command to execute.</param>
		/// <returns>True, if the editor can execute the command.</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
            return _trendRecordingObjectEditorViewListener.CanExecuteStandardCommand(commandGuid);
		}


		/// <summary>
		/// Gets the large icon of the TrendRecordingObject editor view.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TrendRecordingEditors.Resources.TrendRecordingLarge.ico");
			}
		}

		/// <summary>
		/// Gets the short description text of the editor view.
		/// </summary>
		public string Description
		{
			get 
            {
                return _trendRecordingObjectEditorViewListener.Description;
            }
		}


		/// <summary>
		/// Gets the caption of the TrendRecordingObject editor view.
		/// </summary>
		public string Caption
		{
			get 
            {
                return _trendRecordingObjectEditorViewListener.Caption;
            }
		}


		/// <summary>
		/// The generic interface for execution of the standard commands indicated by the specified guid.
		/// </summary>
		/// <param name="commandGuid">Type guid of the command to execute.</param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
            _trendRecordingObjectEditorViewListener.ExecuteStandardCommand(commandGuid);
		}


		/// <summary>
		/// Gets the small icon of the TrendRecordingObject editor view.
		/// </summary>
		public Icon SmallIcon
		{
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TrendRecordingEditors.Resources.TrendRecordingSmall.ico");
            }
		}


		/// <summary>
		/// Performs the necessary task BeforeClose.
		/// </summary>
		public void BeforeClose()
		{
			_trendRecordingObjectEditorViewListener.BeforeClose();
		}


		/// <summary>
		/// Determines whether the specified Object is euqal to the current Object.
		/// </summary>
		/// <param name="obj">The Object to compare with the current Object. </param>
		/// <returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// Two views are equal when their controllers report editing the same object; null or
			// any other type is unequal.
			TrendRecordingObjectEditorView trendRecordingObjectEditorView = obj as TrendRecordingObjectEditorView;

			bool bResult = false;
            if (trendRecordingObjectEditorView != null)
            {
                bResult = _trendRecordingObjectEditorViewListener.IsEditingSameObject(trendRecordingObjectEditorView._trendRecordingObjectEditorViewListener);
            }

			return bResult;
		}


		/// <summary>
		/// Gets the hash code as another criterion for equality of the specified Object and the current Object.
		/// </summary>
		/// <returns>An int value which must be equal for the specified Object and the current Object.</returns>
		/// <see cref="Equals"/>
		public override int GetHashCode()
		{
            // The hash comes from the same controller that decides equality.
            return _trendRecordingObjectEditorViewListener.GetHashCode();
		}

		/// <summary>
		/// Called after instantiation of this TrendRecordingObjectEditorView in order to initialize it.
		/// </summary>
		/// <param name="iProjectHandle">The project handle of the project the edited trend recording object belongs to.</param>
		/// <param name="gdApplication">The guid of the application.</param>
		/// <param name="traceMgrPacket">The trace manager packet to be edited.</param>
		public void Initialize(int iProjectHandle, Guid gdApplication, ITraceMgrPacket traceMgrPacket)
        {
            // May be called more than once. Each call drops the hosted editor and builds a new
            // one. The designer panel is removed only while no editor control is hosted yet.
            SuspendLayout();

            if (_traceConfigEditor != null && _traceConfigEditor is Control)
            {
                Controls.Remove(_traceConfigEditor as Control);
            }
            else if (_panelTraceConfigEditor != null)
            {
                Controls.Remove(_panelTraceConfigEditor);
                _panelTraceConfigEditor = null;     // we need a new one (due to a different panel size)
            }
            
            // The explicit cast throws InvalidCastException if the created editor lacks
            // ITraceConfigEditor4.
            _traceConfigEditor = (ITraceConfigEditor4)APEnvironment.CreateTraceConfigEditor(); // we need a new one

            // The controller must know the new editor before it is initialized below.
            _trendRecordingObjectEditorViewListener.SetTraceConfigEditor(_traceConfigEditor);

            if (_traceConfigEditor is Control)
            {
                Control traceConfigEditorAsControl = _traceConfigEditor as Control;
                traceConfigEditorAsControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                // Size is copied once from the view. With Top|Left anchoring it does not follow
                // later resizes of the view.
                traceConfigEditorAsControl.Size = this.Size;
                Controls.Add(traceConfigEditorAsControl);
            }

            // Pending layout is applied before the editor is initialized.
            ResumeLayout(true);

            if (_traceConfigEditor != null)
            {
                Guid gdVisuElementObjectID = Guid.Empty;
                List<IObject> objects = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IVisualManagerObject), gdApplication);
                // A visualization manager id is passed only when the application has exactly one.
                // None or several leave Guid.Empty.
                if (objects != null && (1 == objects.Count))
                {
                    gdVisuElementObjectID = objects[0].MetaObject.ObjectGuid;
                }

                // The controller doubles as the storage configurator. The "as" cast yields null if
                // it lacks that interface.
                _traceConfigEditor.Initialize(iProjectHandle, gdApplication, gdVisuElementObjectID, traceMgrPacket, 
                    ETraceMgrPacketConsumer.Visualization, 
                    _trendRecordingObjectEditorViewListener as ITrendStorageConfigurator, false);  
            }

            if (_traceConfigEditor != null)
            {
                _traceConfigEditor.SetOwningEditor(_trendRecordingObjectEditorViewListener as PELTELOR.ElreVia.Core.Objects.IEditor);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);            
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendRecordingObjectEditorView));
            this._panelTraceConfigEditor = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _panelTraceConfigEditor
            // 
            resources.ApplyResources(this._panelTraceConfigEditor, "_panelTraceConfigEditor");
            this._panelTraceConfigEditor.Name = "_panelTraceConfigEditor";
            this.Controls.Add(this._panelTraceConfigEditor);
            // 
            // TrendRecordingObjectEditorView
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "TrendRecordingObjectEditorView";
            this.ResumeLayout(false);
        }
        #region Implementation of IEditor


        /// <summary>
        /// Marking is not supported; Mark and UnmarkAll do nothing.
        /// </summary>
        public void Mark(long nPosition, int nLength, System.Object tag)
        {
        }

        public void UnmarkAll(System.Object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
            if (_traceConfigEditor != null)
            {
                _traceConfigEditor.Select(nPosition, nLength);
            }
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            // Out values are zeroed first so the result is 0/0 while no editor is hosted.
            nPosition = 0;
            nLength = 0;
            if (_traceConfigEditor != null)
            {
                _traceConfigEditor.GetSelection(out nPosition, out nLength);
            }
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            // Without a hosted editor, all positions compare as equal.
            int nResult = 0;
            if (_traceConfigEditor != null)
            {
                nResult = _traceConfigEditor.ComparePositions(nPosition1, nPosition2);
            }
            return nResult;
        }


        #endregion

        #region IView implementation

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public Control[] Panes
        {
            // The view has no extra panes.
            get { return null; }
        }

        public DockingPosition DefaultDockingPosition
        {
            // The view can only be docked as a document.
            get { return DockingPosition.Document; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members
        public string GetOnlineHelpKeyword()
        {
            throw null;
        }

        /// <summary>
        /// Return the topic GUID of the ONLINE HELP topic.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return this._traceConfigEditor.GetOnlineHelpUrl();
        }
        #endregion
    }
}
