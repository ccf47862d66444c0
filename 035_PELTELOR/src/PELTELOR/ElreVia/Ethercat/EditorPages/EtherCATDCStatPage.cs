/*
 * Shows a master's distributed-clock deviation statistics in online mode and lets the user reset
 * them. While the page is visible and online, UpdateView recreates watches on the names in
 * _varname under the master's instance prefix. On the first call it also builds the model with
 * eleven rows that all read one shared DCStatValues. When the watched array changes, OnOvrChanged
 * decodes it into 4-byte UDINT values, recomputes counts and percentages, and raises Changed for
 * every row. The toolbar button writes TRUE to any watched boolean while the application is logged
 * in.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
	/// <summary>
	/// Summary description for EtherCATDCStatPage.
	/// </summary>
	public partial class EtherCATDCStatPage : UserControl, IEditorPage, IEditorPageAppearance3
	{
		/// <summary>
		/// EditorFrame is the parent EditorFrame. Can be null.
		/// </summary>
		internal IConnectorEditorFrame ConnectorEditorFrame { get; set; }
		internal EthercatMasterConnectorEditor Editor { get; set; }

	    #region Fields

	    bool _bIsOnline;
		bool _bIsHidden;

        private DCStatisticsModel _model;
		IOnlineVarRef[] _ovr;
		int _numVars;
		/// <summary>
		/// Slot 0 is empty and every loop over it starts at 1. Each other name is appended to the
		/// instance prefix, for example "prefix." + "m_master.m_DcStat".
		/// </summary>
		private readonly string[] _varname = { "", "m_master.m_DcStat", "m_master.m_xDcZero" };
        /// <summary>
        /// Shared by all rows: a row with Index i shows Values[i] and Values[i+1] as its negative
        /// and positive pair.
        /// </summary>
        private readonly DCStatValues _statValues = new DCStatValues();

	    #endregion

        internal int ConnectorId { get; set; } = -1;

	    public EtherCATDCStatPage()
		{
			InitializeComponent();
			this._toolStrip.Renderer = new ProfessionalToolStripRenderer();
        }

        #region IEditorPage Members

	    public string PageName => Strings.DCStatisticsPageName;
	    public System.Drawing.Icon Icon => null;
	    public Control Control => this;

	    public bool IsHidden
	    {
	        get { return _bIsHidden; }
            set
            {
                _bIsHidden = value;
                // The view is refreshed only when the page is both visible and online; either
                // setter can complete that condition.
                if (!_bIsHidden && _bIsOnline)
                    UpdateView();
            }			
	    }

	    public IList<Control> OnlineModeExcludeList => new List<Control> { _toolStrip };

	    public bool IsOnline
	    {
	        get { return _bIsOnline; }
            set
            {
                _bIsOnline = value;                
                if (!_bIsHidden && _bIsOnline)
                    UpdateView();
                // The zero button is usable only online, because writing needs a logged-in
                // application.
                this._btZeroValue.Enabled = _bIsOnline;

            }
	    }

	    public bool HasOnlineMode => true;

        #endregion

        #region IEditorPageAppearance3 Members

	    public string PageIdentifier => "EtherCATDCStatisticsPage";

        #endregion

	    private void UpdateView()
        {
			// Watches are released and recreated on every call, even when the model already
			// exists.
			this.PrepareWatchParameter();

            if (_model == null)
            {
                _model = new DCStatisticsModel(this._parametersTree);
                this._parametersTree.Model = _model;

                // Row indices step by two because each row reads the pair at Index and Index+1.
                // For example, "<2" with 2 shows Values[2] as the negative count and Values[3] as
                // the positive count.
                _model.AddNode(new DCStatisticsNode("<1", this._statValues, 0));
                _model.AddNode(new DCStatisticsNode("<2", this._statValues, 2));
                _model.AddNode(new DCStatisticsNode("<5", this._statValues, 4));
                _model.AddNode(new DCStatisticsNode("<10", this._statValues, 6));
                _model.AddNode(new DCStatisticsNode("<20", this._statValues, 8));
                _model.AddNode(new DCStatisticsNode("<50", this._statValues, 10));
                _model.AddNode(new DCStatisticsNode("<100", this._statValues, 12));
                _model.AddNode(new DCStatisticsNode("<200", this._statValues, 14));
                _model.AddNode(new DCStatisticsNode("<500", this._statValues, 16));
                _model.AddNode(new DCStatisticsNode(">=500", this._statValues, 18));
                // Index 20 reads Values[20] and Values[21], the negative and positive totals
                // written by CalcStatValues.
                _model.AddNode(new DCStatisticsNode(Strings.DCStatisticsColumnSum, this._statValues, 20));

                this._model.AdjustColumnWidths();
            }
		}

		private void btZeroValue_Click(object sender, EventArgs e)
		{
			try
			{
				for (int i = 1; i < _numVars; i++)
				{
					if (_ovr[i] != null)
					{
						// Only a boolean-typed watch is written, so the array watch is skipped
						// here.
						if (_ovr[i].Expression.Type.Class == TypeClass.Bool)
						{
							_ovr[i].PreparedValue = Boolean.TrueString;
							if (this.Editor != null)
							{
								IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(this.Editor.OnlineState.OnlineApplication);

								if (app != null)
								{
									if (app.IsLoggedIn)
									{
										// Writes one variable per call; any exception from this
										// loop is discarded by the empty catch.
										app.WriteVariables(new IOnlineVarRef[] { _ovr[i] });
									}
								}
							}
						}				
					}
				}
			}
			catch{}
		}

 
		public void PrepareWatchParameter()
		{
			string stFBName = string.Empty;

			// With the current name table this is 3, so watches go into slots 1 and 2.
			_numVars = _varname.Length;
			// Old watches are unsubscribed and released before the array is replaced, so they no
			// longer call OnOvrChanged.
			if (_ovr != null)
			{
				for (int i = 1; i < _ovr.Length; i++)
				{
					if (_ovr[i] != null)
					{
						_ovr[i].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
						_ovr[i].Release();
						_ovr[i] = null;
					}
				}
			}
			// Every slot starts null; a slot stays null if its watch cannot be created below.
			_ovr = new IOnlineVarRef[_numVars];

			IDeviceObject device = this.ConnectorEditorFrame?.GetAssociatedDeviceObject(false);

            if (device == null)
                return;

			// When several connectors have a matching instance, the last one found sets the
			// prefix.
			foreach (IConnector2 conn in device.Connectors)
			{
				foreach (IRequiredLib lib in conn.DriverInfo.RequiredLibs)
				{
					foreach (IFbInstance fbInst in lib.FbInstances)
					{
						if (fbInst.FbName.ToLowerInvariant() == "iodrvethercat")
							stFBName = fbInst.Instance.Variable + ".";
					}
				}
			}
			// Without a matching instance, the device object's name plus "." serves as the prefix.
			if (String.IsNullOrEmpty(stFBName))
				stFBName = device.MetaObject.Name + ".";

			for (int i = 1; i < _numVars; i++)
			{
				CreateWatchParameter(stFBName, i);
			}
		}

		private void CreateWatchParameter( string stFBName, int nIndex )
		{
            Guid ioApp = this.GetIoApplication();

            // Without an IO application no watch is created and the slot stays null.
            if (ioApp == Guid.Empty)
				return;

			if (_ovr[nIndex] != null)
			{
				_ovr[nIndex].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
				_ovr[nIndex].Release();
				_ovr[nIndex] = null;
			}

			IVarRef varRef = null;

			try
			{
				if (APEnvironment.LanguageModelMgr.GetCompileContext(ioApp) != null)
				{
					varRef = APEnvironment.LanguageModelMgr.GetVarReference(ioApp, stFBName + this._varname[nIndex]);	
					// A reference without address information gets no watch.
					if (varRef.AddressInfo == null)
						return;

					_ovr[nIndex] = APEnvironment.OnlineMgr.CreateWatch(varRef);
					_ovr[nIndex].Changed += new OnlineVarRefEventHandler(OnOvrChanged);
					// Called once right away so the table shows the current value before the first
					// change notification.
					OnOvrChanged(_ovr[nIndex]);
				}
			}
			catch { }			
		}

		private Guid GetIoApplication()
		{
            var deviceObject = this.Editor.GetHost()?.Object as IDeviceObject2;

            if (deviceObject == null)
                return Guid.Empty;

            var driverInfo = deviceObject.DriverInfo as IDriverInfo2;

			return driverInfo.IoApplication;
		}

        private void OnOvrChanged(IOnlineVarRef varRef)
        {
            // Ignores watches that are not in state Ok and any non-array value, such as the
            // boolean reset flag.
            if (varRef.State != VarRefState.Ok || varRef.Expression.Type.Class != TypeClass.ARRAY)
                return;

            var byteOrder = ByteOrder.LittleEndian;
            var ioApp = this.GetIoApplication();

            if (ioApp == Guid.Empty)
                return;

            var ctx = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ioApp);

            // The byte order follows the code generator's flag when a reference context exists;
            // otherwise it stays little-endian.
            if (ctx != null && ctx.Codegenerator != null)
                byteOrder = ctx.Codegenerator.PritatroByteOrder ? ByteOrder.BigEndian : ByteOrder.LittleEndian;

            var scanner = APEnvironment.LanguageModelMgr.CreateScanner("UDINT", false, false, false, false);
            var parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            var udintType = parser?.ParseTypeDeclaration();

            // Each 4 bytes become one value. For example, an 80-byte array yields 20 values;
            // SetStatValue ignores any index of 20 or more.
            for (int i = 0; i < varRef.RawValue.Length / 4; i++)
            {
                var aryData = new byte[4];
                Array.Copy(varRef.RawValue, i * 4, aryData, 0, 4);
                object value = APEnvironment.LanguageModelMgr.ConvertRaw(aryData, udintType, ioApp, byteOrder);
                this._statValues.SetStatValue(i, Convert.ToInt32(value));
            }
            // Totals and percentages are recomputed only after all raw values are stored, so every
            // row reads one consistent set.
            this._statValues.CalcStatValues();
            this.UpdateNodes();
        }

        private void UpdateNodes()
        {
			// Every model row shares _statValues, so each one is reported as changed for the view
			// to redraw it.
			foreach (TreeTableViewNode ttvn in this._parametersTree.Nodes)
			{
				DCStatisticsNode viewNode = this._parametersTree.GetModelNode( ttvn ) as DCStatisticsNode;
				if (viewNode != null)
				{
					this._model.RaiseChanged(viewNode);
				}
			}   
		}
	}
}
