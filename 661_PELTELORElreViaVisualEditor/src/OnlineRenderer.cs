using PELTELOR.ElreVia.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Resources;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualEditor.IntegratedVisu;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// This class is used by the VisualEditorComponent to render online. It holds a backbuffer and executes the paint commands
	/// delivered by the runtime connection.
	/// On MouseMove events, the editor asks the runtime if the associated variable
	/// of the mouse hit object can be set online. More mouse moves are possible before the runtime has sent his reply (which is a list of PaintCommands).
	/// The latest move event is stored in _lastOnlineMove and is sent to the runtime
	/// with the next monitoring invalidation ( @see Invalidate(bool) ). This is needed,
	/// because the VisualizationAgent works with a single list of paint-commands and set-variable-(visual)-state-handler are one of them, too.
	/// !It is mandatory to check this member variable for null before handling any other kind of message!
	/// </summary>
	public class OnlineRenderer : BaseRenderer, IOnlineEditorRenderer4, IOnlineEditorRenderer3, IOnlineEditorRenderer2, IOnlineEditorRenderer, IDisposable, IVisualEditorRenderer2, IVisualEditorRenderer, IVisualEditorVisibilityChangeListener
	{
		private RuntimeConnectionBase m_Conn;

		private VisualEditor m_VisualEd;
		private PaintCommandStream m_pcs;
		private ScreenRenderer m_Renderer;
		private Control m_OpenInputControl;
		
		private OptionalRectangle _optRect = new OptionalRectangle();
		private Boolean _bDisposed = false;
		private bool _bDuringInvalidateEditor = false;
		private InvalidationHelper _invalidations = new InvalidationHelper();
		private long _ulStartTime;
		private Guid _guidApplication = Guid.Empty;
        private bool _bFirstInvalidation = true;
		// request result of last prediction : async
		private System.Windows.Forms.Timer _tmRegisterPolling;
		private VisuState _backgroundVisuState = new VisuState();
		private EventDescription _lastOnlineMove = null;

		private static bool s_bDebug = false;
		private StringBuilder _sbDebugLogPaintCommands;

		private const Int32 TextInputEventTag = 512;

		/// <summary>
		/// Initializes new Instance of this class.
		/// </summary>
		/// <param name="appGuid"></param>
		/// <param name="ed"></param>
		public OnlineRenderer(Guid appGuid, VisualEditor ed)
		{
			m_VisualEd = ed;
			Debug.Assert(ed != null);
			_guidApplication = appGuid;
			CreateRuntimeConnection(ed.ProjectHandle, appGuid);
			Debug.Assert(m_Conn != null);
			m_Renderer = new ScreenRenderer(m_VisualEd.CanvasSize);
			_ulStartTime = Environment.TickCount;
			_tmRegisterPolling = new System.Windows.Forms.Timer();
			// Every 300 ms the editor is repainted, so the registration notice and state changes
			// show up without user input.
			_tmRegisterPolling.Interval = 300; 
			_tmRegisterPolling.Tick += new EventHandler(OnRegisterClientTick);
			_tmRegisterPolling.Start();

			_invalidations.Reset();
		    _projectHandle = ed.ProjectHandle;
            _objectGuid = ed.ObjectGuid;
		}

		~OnlineRenderer()
		{
			Dispose(false);
		}
		
		private void CreateRuntimeConnection(Int32 iProjectHandle, Guid gdApp)
		{
			// first check if the current dispatcher supports the visualization
			bool bTargetVisuLight = false;
			ITargetVisuLight targetVisuLight = APEnvironment.CreateTargetVisuLight();
			targetVisuLight.Initialize(iProjectHandle, gdApp);
			bTargetVisuLight = targetVisuLight.IsTargetVisuLight();
			
			// is it integrated visualization or visu on target ?
			if (!m_VisualEd.ContainsVisualManagerObject(gdApp))
			{
				m_Conn = new IntegratedVisu.IntegratedVisuRuntimeConnection(gdApp, this);
			}
			else
			{
                VisualizationInstantiationHelper instantiateHelper = new VisualizationInstantiationHelper(m_VisualEd.CurrentVisualMetaObject);
				if (Utilities.UsesIntegratedVisualization(iProjectHandle, gdApp)
					|| bTargetVisuLight
                    || !instantiateHelper.IsVisualizationInstantiatedOnTarget(gdApp))
				{
					m_Conn = new IntegratedVisu.IntegratedVisuRuntimeConnection(gdApp, this);
				}
				else
				{
				    m_Conn = new VisuOnTargetRuntimeConnection(gdApp, this);
				}
			}
			// Connection errors are passed on to VisualizationError subscribers.
			m_Conn.ErrorStateSet += new EventHandler(OnConnectionErrorSet);
        }

		private void OnRegisterClientTick(Object sender, System.EventArgs e)
		{
			// redraw the canvas 
			m_VisualEd.Invalidate();
		}
		private void KillRegisterPollingTimer()
		{
			if (_tmRegisterPolling != null)
			{
				_tmRegisterPolling.Stop();
				_tmRegisterPolling.Tick -= new EventHandler(OnRegisterClientTick);
				_tmRegisterPolling = null;
			}
		}


		/// <summary>
		/// This function is used from the VisualizationAgent to invalidate. Since the VisualizationAgent doesnt know about the editors monitoring,
		/// the monitoring flag decides to check for waiting move events (which are possible during an active prediction) or to do the regular agent
		/// invalidation.
		/// </summary>
		/// <param name="bFromMonitoringTick"></param>
		public void Invalidate(System.Boolean bFromMonitoringTick)
		{
			// A stored mouse move is sent only on a monitoring tick, before the regular
			// invalidation, and is cleared afterwards so it is sent once; calls from elsewhere
			// leave it waiting.
			if (_lastOnlineMove != null && bFromMonitoringTick)
			{
				m_pcs = m_Conn.HandleInput(_lastOnlineMove);
				ExecutePaintCommands();
				EditorInvalidateRectangles();
				_lastOnlineMove = null;
			}

			Invalidate();
		}

        /// <summary>
        /// This function is to set this flag to the value of true.
        /// It allows the visualization management server to show any app visualization, if a started application does not have a visu.
        /// </summary>
	    internal static void SetAllowAnyStartVisuForProgrammingSystemClient(Guid appGuid)
	    {
	        // Failures are reported as an error message and never propagate to the caller.
	        try
	        {
	            // set variable
	            IVarRef clientManagerVariable = ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).GetVarReference(appGuid,
	                "VisuElems.Private_Visu_Globals.g_ClientStartVisuMgr_Inst._xAllowAnyStartVisuForProgrammingSystemClient", true);
			    IOnlineVarRef var = APEnvironment.OnlineMgr.CreateWatch(clientManagerVariable);
			    IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(appGuid);
			    var.PreparedValue = true;
			    app.WriteVariables(new[] { var });
			    // The watch is released once the value has been written.
			    var.Release();
			}
	        catch (Exception e)
	        {
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(),
					new VisualMessage(Severity.Error, e.Message));
			}
	    }
        

		/// <summary>
		/// This function is used to invalidate. It triggers that the necessary commands are executed in order to produce a typical update. 
		/// </summary>
		public void Invalidate()
		{
			// While the client id is still being registered, the connection is retried on every
			// call unless it is already in the error state.
			if (IsRegisteringCurrentClientId && !(m_Conn.CurrentState is RuntimeConnectionErrorState))
			{
				// for integrated visu impersonate program vars (RTS-6215)
				m_Conn.Connect(m_VisualEd.ProjectHandle, m_VisualEd.ObjectGuid);
			}

			// With a valid rectangle but no running connection, nothing is done at all.
			if (_optRect.Valid && m_Conn.RunningConnection)
			{
				// The visualization is active, i.e. the rectangle is valid and we are actively visualizing the application
				String stStartVisu = null;

				// Runs once per renderer: the area and scaling mode and the client version are
				// posted before the start visualization path is handed over, and that path goes
				// with this one call only; later calls pass null.
				if (_bFirstInvalidation)
				{
				    // Only connections that are not integrated get this variable written, and only
				    // from that element base version on.
				    if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 0) &&
				        !(m_Conn is IntegratedVisuRuntimeConnection))
					{
						SetAllowAnyStartVisuForProgrammingSystemClient(_guidApplication);
					}

					Size size = m_VisualEd.CanvasSize;
					if (OptionHelper.BestFit)
						size = m_VisualEd.Size;

					// Bytes 0..3 (left, top) stay zero; bytes 4..7 hold right and bottom as the
					// low 16 bits of a little-endian Int32, e.g. width 800 sends 799 as 0x1F,
					// 0x03. Values above 65535 lose their high bits.
					Byte[] argsData = new Byte[8];
					if (_deviceImageRenderer != null && _deviceImageRenderer.ShowDeviceImage(true)
						&& OptionHelper.BestFit 
						&& OptionHelper.ShowDeviceImageOnline)
					{
						System.Drawing.Rectangle originalTransformedRectangle = Rectangle.Empty,
							scaledTransformedRectangle = Rectangle.Empty;
						_deviceImageRenderer.SetScalingRectangles(size, ref originalTransformedRectangle, ref scaledTransformedRectangle, CachedTargetDisplaySize());

						Byte[] widthData = System.BitConverter.GetBytes(scaledTransformedRectangle.Right - scaledTransformedRectangle.Left - 1);
						argsData[4] = widthData[0];
						argsData[5] = widthData[1];

						Byte[] heightData = System.BitConverter.GetBytes(scaledTransformedRectangle.Bottom - scaledTransformedRectangle.Top - 1);
						argsData[6] = heightData[0];
						argsData[7] = heightData[1];
					}
					else
					{
						Byte[] widthData = System.BitConverter.GetBytes(size.Width - 1);
						argsData[4] = widthData[0];
						argsData[5] = widthData[1];

						Byte[] heightData = System.BitConverter.GetBytes(size.Height - 1);
						argsData[6] = heightData[0];
						argsData[7] = heightData[1];
					}

					// enable scaling; since we have transfered the size in this args as well, the runtime will 
					// handle dialogs that are greater than the target displays size correctly
                    if (OptionHelper.BestFit)
                    {
                        // Bit 0 is always set with best fit, isotropic adds 2 and dialog scaling
                        // adds 4: isotropic with dialog scaling gives 7, neither gives 1. Without
                        // best fit the mode is 0.
                        long mode = OptionHelper.UseScalingOptionsForDialogs
                            ? (OptionHelper.ScaleTypeIsotropic ? 7 : 5)
                            : (OptionHelper.ScaleTypeIsotropic ? 3 : 1);
                        PostEvent((Int32)AdditionalEventData.WMessages.WM_VISU_SET_AREA_AND_SCALING_MODE,
                            mode, 0, Rectangle.Empty, argsData);
                    }
                    else
                    {
                        PostEvent((Int32)AdditionalEventData.WMessages.WM_VISU_SET_AREA_AND_SCALING_MODE,
                            0, 0, Rectangle.Empty, argsData);
                    }

					PostEvent((Int32)AdditionalEventData.WMessages.WM_VISU_SET_CLIENT_VERSION, 0, 0,
						Rectangle.Empty, InvalidationDataHelper.ForSetClientVersion().ResultingData);
                    stStartVisu = StartVisu; 
					_bFirstInvalidation = false;
					m_VisualEd.SetFirstInvalidation();
				}
				
				m_pcs = m_Conn.InvalidateVisualisation(stStartVisu, _optRect);

				// clean the Rectangle of the biggest invalidation
				_optRect.Invalidate();

				// render the cains
				ExecutePaintCommands();
				EditorInvalidateRectangles();

				m_VisualEd.Update();
			}
			else
				if (!_optRect.Valid)
				{
					// try to monitor or to register the client in the visu-client-manager
					if (_specialEventQueue.EventsToSend)
					{
						_specialEventQueue.SendAndClear(this);
					}
					else
					{
						m_pcs = m_Conn.Monitoring();
						ExecutePaintCommands();
						EditorInvalidateRectangles();
						m_VisualEd.Update();
					}
				}
		}

		private void PostEnterEditControl()
		{
            // changes 2009-01-16 to fix RTS-7142
		    m_VisualEd.SetInputControl(null, false);

            Encoding encoding = GetEncoding();

			// The flag is set before posting, so further mouse-downs do not commit the same text
			// again while it stays set.
			if (m_OpenInputControl != null && !CommittingEnteredValue)
			{
				CommittingEnteredValue = true;
				ResultFlags res = ResultFlags.Commit;

				// post the text as event
				TextBox ctrl = (TextBox) m_OpenInputControl;

				// UTF-16 text needs a two-byte terminator: "AB" gives 4 bytes, plus 1, plus 1
				// here, so 6 bytes with the last two zero.
				int size = encoding.GetByteCount(ctrl.Text) + 1 /* Terminator */;
				size++;
				byte[] content = new byte[size];

				encoding.GetBytes(ctrl.Text, 0, ctrl.Text.Length, content, 0);
				content[size - 1] = 0;
				content[size - 2] = 0;
				res = ResultFlags.CommitW;

                PostEvent(TextInputEventTag, (UInt32)res, 0, Rectangle.Empty, content);
            }
		}

	    private Encoding GetEncoding()
	    {
	        int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
	        // Byte order follows the target: big-endian UTF-16 for Pritatro byte order,
	        // little-endian otherwise, and no byte order mark in either case.
	        if (IsPritatroByteorder(projectHandle, ApplicationGuid))
	        {
	            return new UnicodeEncoding(true, false);
	        }

	        return new UnicodeEncoding(false, false);
	    }

	    private bool IsPritatroByteorder(int projectHandle, Guid objectGuid)
	    {
	        // get id of the targetsettings of the given object/the ressource that contains it
	        IDeviceObject deviceObj = Utilities.GetParentDevice(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid));
	        ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObj.DeviceIdentification);

	        return LocalTargetSettings.PritatroByteOrder.GetBoolValue(settings);
	    }

        /// <summary>
        /// Handle key down notify.
        /// </summary>
        /// <param name="ed"></param>
        public void HandleKey(EventDescription ed)
        {
            if (ed.dwTag == (uint)(AdditionalEventData.WMessages.WM_CHAR))
            {
                HandleKeyChar(ed);
            }
            else
            {
                HandleKey(ed.dwTag == (uint)(AdditionalEventData.WMessages.WM_KEYDOWN),  //hack for compatibility with EventDescription; should be redesigned;
                    (Keys) ed.dwParam1, (Keys) ed.dwParam2);
            }
        } 
        
        private void HandleKey(Boolean bDown, Keys key, Keys modifiers)
		{
			if (m_Conn.RunningConnection)
			{
				uint iKey = OnlineKeyMapping.MapKey(key);//RTS-26823 Dropped support for Keys.ControlKey
				// translate the keycode
                if (iKey == 0)
                {
                    // ignore the ControlKey
                    return;
                }
                // Auto-repeated key-downs are suppressed until the matching key-up arrives.
                if (bDown && !_keyDownHelper.IsValidKeyDown(key))
                {
                    // prevent that this key is sent multiple times to the runtime
                    return;
                }
                if (!bDown)
                {
                    _keyDownHelper.NotifyKeyUp(key);
                }

				EventDescription edsr = new EventDescription();
				edsr.dwTag = (UInt32)(bDown == true ? (AdditionalEventData.WMessages.WM_KEYDOWN) : (AdditionalEventData.WMessages.WM_KEYUP));
                edsr.dwParam1 = iKey; 
				edsr.dwParam2 = OnlineKeyMapping.MapModifieres(modifiers);
				// handle event
				ExecuteEvent(edsr);
			}
		}
        private PreventKeyDownRepeatHelper _keyDownHelper = new PreventKeyDownRepeatHelper();

		/// <summary>
		/// Handle key characters notifies. 
		/// </summary>
		/// <param name="ed"></param>
		public void HandleKeyChar(EventDescription ed)
		{
			if (m_Conn.RunningConnection)
			{
				ExecuteEvent(ed);
			}
		}

		/// <summary>
		/// Handle Mouse notifies.
		/// </summary>
		/// <param name="mtType"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void HandleMouse(MessageType mtType, Int32 x, Int32 y)
		{
			if (m_Conn.RunningConnection)
			{
				EventDescription edsr = new EventDescription();
				// x goes in the high 16 bits and y in the low 16 bits, e.g. x=10, y=20 gives
				// 0x000A0014; negative coordinates wrap to their 16-bit two's complement.
				edsr.dwParam1 = ((UInt32)((UInt16)x)) << 16 | ((UInt16)y);
			
				switch (mtType)
				{
					case MessageType.MouseUp:
                        edsr.dwTag = (UInt32)AdditionalEventData.WMessages.WM_LBUTTONUP; break;
					case MessageType.MouseDown:
						// Any open text input is committed before the button press is sent, so the
						// runtime gets the value before the click.
						PostEnterEditControl();
                        edsr.dwTag = (UInt32)AdditionalEventData.WMessages.WM_LBUTTONDOWN; break;
					case MessageType.MouseMove:
                        edsr.dwTag = (UInt32)AdditionalEventData.WMessages.WM_MOUSEMOVE; break;
				}
				ExecuteEvent(edsr);
			}
		}

		private void ExecuteEvent(EventDescription ed)
		{
			// Mouse moves are not sent right away; each one replaces the stored move, so only the
			// latest move since the last monitoring tick reaches the runtime and earlier ones are
			// dropped.
			if (ed.dwTag == (uint)AdditionalEventData.WMessages.WM_MOUSEMOVE)
			{
			    // prediction is still default but can be disabled via options or defines for special devices
				_lastOnlineMove = ed;
				return;
			}

            if (ed.dwTag != (uint)AdditionalEventData.WMessages.WM_UNDEFINED)
            {
                m_pcs = m_Conn.HandleInput(ed);

			    ExecutePaintCommands();
			    EditorInvalidateRectangles();
            }
		}

        public bool IsRegisteringCurrentClientId
        {
            get
            {
                // Only integrated connections that are not yet connected and whose application has
                // the global client manager library count as registering.
                return m_Conn is IntegratedVisuRuntimeConnection
                    && !m_Conn.Connected
                    && Utilities.HasVisuGlobalClientManagerLib(m_Conn.ApplicationGuid);
            }
        }

		public bool Online
		{
			get 
			{
                // Online already reports true while the client id is being registered, before the
                // connection is up.
                if (IsRegisteringCurrentClientId)
                    return true;

                return m_Conn.Connected;
			}
		}

		public void Login()
		{
			_invalidations.Reset();
            // Login marks the whole area invalid, so the first Invalidate after connecting draws
            // everything.
            _optRect.Rectangle = new Rectangle(new Point(0, 0), this.Size);
			m_Conn.Connect(m_VisualEd.ProjectHandle, m_VisualEd.ObjectGuid);

			// The buffers are renewed only while the renderer is not disposed.
			if (!_bDisposed)
				m_Renderer.RenewBuffers();
		}

		public void LoggedOut()
		{
            m_Conn.Disconnected();

		    if (Data is INotifyOnLogout)
                ((INotifyOnLogout)Data).Logout();
		}

		public Guid ApplicationGuid
		{
			get { return _guidApplication; }
			set {}
		}

		public override Size Size
		{
			get 
			{
				Size size = m_VisualEd.CanvasSize;
				if (OptionHelper.BestFit)
					size = m_VisualEd.Size;
				return size;
			}
		}

		public void PostEvent(Int32 iTag, Int64 uiParam1, Int64 uiParam2, Rectangle rOptInvalidRect, Byte[] btOptData)
		{
			PostEvent(iTag, uiParam1, uiParam2, rOptInvalidRect, btOptData, false);
		}
		public void PostEvent(Int32 iTag, Int64 uiParam1, Int64 uiParam2, Rectangle rOptInvalidRect, Byte[] btOptData, Boolean bTryToPostOnly)
		{
			// Both parameters must fit in a UInt32 (0..4294967295); this is checked even when no
			// connection is running.
			if (uiParam1 < 0 || uiParam1 > UInt32.MaxValue)
			{
				throw new ArgumentOutOfRangeException("uiParam1");
			}

			if (uiParam2 < 0 || uiParam2 > UInt32.MaxValue)
			{
				throw new ArgumentOutOfRangeException("uiParam2");
			}

			UInt32 param1 = (UInt32)uiParam1;
			UInt32 param2 = (UInt32)uiParam2;

			if (m_Conn.RunningConnection)
			{
				EventDescription ed = new EventDescription();
				ed.dwTag = (UInt32)iTag;
				ed.dwParam1 = param1;
				ed.dwParam2 = param2;
				// Only the size of the rectangle is passed on; its location is dropped.
				if (rOptInvalidRect != Rectangle.Empty)
				{
					ed.rOptInvalidRect = new VisuSimpleRect(rOptInvalidRect.Size);
				}
				ed.addData = new AdditionalEventData(btOptData);

                if (ed.dwTag != (uint)AdditionalEventData.WMessages.WM_UNDEFINED)
                {
                    // The reply to either call replaces the current paint command list, which is
                    // then drawn and invalidated.
                    m_pcs = bTryToPostOnly ? m_Conn.PostEvent(ed) : m_Conn.HandleInput(ed);
                    ExecutePaintCommands();
                    EditorInvalidateRectangles();            
                }
			}
		}

        internal SpecialEventQueue SpecialEventQueue
        {
            get { return _specialEventQueue; }
        }
        private SpecialEventQueue _specialEventQueue = new SpecialEventQueue();

        /// <summary>
        /// Sends left, top, right and bottom as 16-bit values, e.g. X=10, Y=20, 800x600 gives 10,
        /// 20, 810, 620; param2 is 1 here, 0 in the other area messages.
        /// </summary>
        internal void PostDisplaySizeChanged(Rectangle displayRect)
        {
            // left, top, right, bottom
            Byte[] label = new Byte[8];
            Byte[] temp = System.BitConverter.GetBytes(displayRect.X);
            label[0] = temp[0];
            label[1] = temp[1];
            temp = System.BitConverter.GetBytes(displayRect.Y);
            label[2] = temp[0];
            label[3] = temp[1];
            temp = System.BitConverter.GetBytes(displayRect.X + displayRect.Width);
            label[4] = temp[0];
            label[5] = temp[1];
            temp = System.BitConverter.GetBytes(displayRect.Y + displayRect.Height);
            label[6] = temp[0];
            label[7] = temp[1];

            if (OptionHelper.BestFit)
            {
                // disable valueScaling: param1 = 1, param1 = ScalingMode::SCALING_MODE_SEND_DS 

                long mode = OptionHelper.UseScalingOptionsForDialogs
                    ? (OptionHelper.ScaleTypeIsotropic ? 7 : 5)
                    : (OptionHelper.ScaleTypeIsotropic ? 3 : 1);
                PostEvent((Int32)AdditionalEventData.WMessages.WM_VISU_SET_AREA_AND_SCALING_MODE, mode, 1, Rectangle.Empty, label, true);
            }
            else
            {
                PostEvent((Int32)AdditionalEventData.WMessages.WM_VISU_SET_AREA_AND_SCALING_MODE, 0, 1, Rectangle.Empty, label, true);
            }
		
			// Marks the whole transformed area invalid so the next Invalidate redraws it
			// completely.
			_optRect.Rectangle = m_VisualEd.TransformedRectangle;
		}

		internal void PostSizeChanged()
		{
			Size size = m_VisualEd.CanvasSize;
			if (OptionHelper.BestFit)
				size = m_VisualEd.Size;

			// left, top, right, bottom
			Byte[] label = new Byte[8];
			// Right and bottom carry the full width and height; left and top stay zero.
			Byte[] height = System.BitConverter.GetBytes(size.Width);
			label[4] = height[0];
			label[5] = height[1];
			Byte[] width = System.BitConverter.GetBytes(size.Height);
			label[6] = width[0];
			label[7] = width[1];
			
            if (OptionHelper.BestFit)
            {
                // disable valueScaling: param1 = 1, param1 = ScalingMode::SCALING_MODE_SEND_DS
                long mode = OptionHelper.UseScalingOptionsForDialogs
                    ? (OptionHelper.ScaleTypeIsotropic ? 7 : 5)
                    : (OptionHelper.ScaleTypeIsotropic ? 3 : 1);
                PostEvent((Int32)AdditionalEventData.WMessages.WM_VISU_SET_AREA_AND_SCALING_MODE, mode, 0, Rectangle.Empty, label, true);
            }
            else
            {
                PostEvent((Int32)AdditionalEventData.WMessages.WM_VISU_SET_AREA_AND_SCALING_MODE, 0, 0, Rectangle.Empty, label, true);
            }
			// The back buffer is resized after the new area has been posted.
			m_Renderer.Resize(size);

			_optRect.Rectangle = m_VisualEd.TransformedRectangle;
		}

		public override IVisuState VisuState
		{
			get
			{
				// Background rendering uses its own state object, kept apart from base.VisuState.
				if (RenderToBackground)
				{
					IVisuState backgroundState = this._backgroundVisuState;
					return backgroundState;
				}
				else
					return base.VisuState;
			}
		}

		public event EventHandler VisualizationError;
		public override void Paint(Graphics g)
		{
			Size visuSize = CachedTargetDisplaySize();
            
            // With a device image shown and a known target display size, best fit scales into the
            // device image; otherwise drawing is clipped to the target display size.
            if (_deviceImageRenderer != null && _deviceImageRenderer.ShowDeviceImage(true)
				&& visuSize != Size.Empty)
            {
                Size size = m_VisualEd.CanvasSize;
                if (OptionHelper.BestFit)
                {
                    size = m_VisualEd.Size;
                }

                    if (OptionHelper.BestFit)
                    {
						System.Drawing.Rectangle originalTransformedRectangle = Rectangle.Empty,
							scaledTransformedRectangle = new Rectangle(0, 0, visuSize.Width, visuSize.Height);
						_deviceImageRenderer.SetScalingRectangles(size, ref originalTransformedRectangle, ref scaledTransformedRectangle, CachedTargetDisplaySize());
						_deviceImageRenderer.DrawDeviceImageAndTransformOrigin(g, true, OptionHelper.BestFit, originalTransformedRectangle, scaledTransformedRectangle);
                    }
                    else
                    {
						// this ensures that we use scaling mode none (since best fit is off this is expected).
						_deviceImageRenderer.DrawDeviceImageAndTransformOrigin(g, true, OptionHelper.BestFit, Rectangle.Empty, Rectangle.Empty);

						// ensure that we clip correctly, the editor renderer does not know our actual dimensions
						// remember: we can increase always if target display is big enough!
						
						// fixed: clip rect used TargetSettings width/height and editors client area (bug #2552)
						Rectangle clipRect = new Rectangle(0, 0, visuSize.Width, visuSize.Height);
						g.SetClip(clipRect);
                    }
                }

			// paint our content
			switch (m_Conn.ConnectionState)
			{
				case RuntimeConnectionState.RegisteredInVisualization:
					this.m_Renderer.DrawToScreen(g);
					break;
				case RuntimeConnectionState.RegisteringInVisualization:
					// The waiting notice appears only once more than 2000 ms have passed since
					// construction, so short registrations show nothing.
					if (Environment.TickCount - _ulStartTime > 2000)
						g.DrawString(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), @"WaitingForVisuRegistration"), new Font(@"Arial", 12),
							new SolidBrush(Color.Black), new Rectangle(10, 10, m_VisualEd.Size.Width - 20, m_VisualEd.Size.Height - 20));
					break;
				case RuntimeConnectionState.Offline:
					Debug.Assert(false, "Invalid Call to OnlineRenderer, this state should not occur");
					break;
				case RuntimeConnectionState.Error: 
					g.DrawString(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"ErrorDuringVisualization"),
						new Font(@"Arial", 12), new SolidBrush(Color.Black), 10, 10);
					break;
			}

			// Any paint outside the registering state stops the polling timer for good; only the
			// constructor ever starts it.
			if ( m_Conn.ConnectionState != RuntimeConnectionState.RegisteringInVisualization )
				KillRegisterPollingTimer();
		}
        
        /// <summary>
        /// Unclip a Rectangle
        /// </summary>
		public override void UnClipRect(Rectangle rect)
		{
			Debug.Assert(false, "TODO");
		}

		public override void ClearToBackground( Rectangle rect )
		{
			ClearToBackground(rect, true);
		}

		public void ClearToBackground(Rectangle rect, bool bDoClear)
		{
			// Unions the rectangle into the clip so the following drawing may touch it.
			m_Renderer.Backbuffer.SetClip(rect, CombineMode.Union);
			if ( bDoClear )
				m_Renderer.ClearBackbufferToBackground( rect );
		}


		private bool RenderToBackground
		{
			get 
			{
				if (this.Data == null)
					return false;

				if (Data.RenderLocation == RenderLocation.Background)
					return true;
				
				return false;
			}
		}

		public override void AddInvalidRect( Rectangle rect )
		{
			_invalidations.AddInvalidRectangle(rect);
			// The rectangle is recorded for the editor and removed from the backbuffer clip.
			m_Renderer.Backbuffer.SetClip(rect, CombineMode.Exclude);
		}

		public Control InputControl
		{
			get { return m_OpenInputControl; }
			set 
			{ 
				m_VisualEd.SetInputControl(value, true);
				m_OpenInputControl = value;
			}
		}

		public override void ClipRect( Rectangle rect )
		{
			Debug.Assert(false, "TODO");
		}
		/// <summary>
		/// This is a workaround for the asynchronous WM_USER message the visualization agent sends us to realize the invalidation of
		/// that we should do nothing else while handling it.
		/// </summary>
		/// <param name="r"></param>
		public void SetInvalidateRect(Rectangle r)
		{
			_optRect.Rectangle = r;
		}

		public bool DuringInvalidate
		{
			get { return _bDuringInvalidateEditor; }
		}

		public string StartVisu
		{
			get
			{
				// Any failure while resolving the path yields an empty string rather than an
				// exception.
				try
				{
					IMetaObject saveObj = m_VisualEd.GetObjectToRead();
					Debug.Assert(saveObj != null);
					return ((IVisualObjectSearchAlgorithms2)APEnvironment.CreateVisualizationAlgorithmHelper()).GetVisualizationPathWithContext(
					    saveObj.ProjectHandle, saveObj.ObjectGuid, saveObj.ProjectHandle, saveObj.ParentObjectGuid);
				}
				catch
				{
					return String.Empty;
				}
			}
		}

		private void EditorInvalidateRectangles()
		{
			// After disposal the renderer's buffers are gone, so nothing is drawn or invalidated.
			if (_bDisposed)
				return;
			try
			{
				_bDuringInvalidateEditor = true;
				// Invalidation commands run in a second pass after drawing; DuringInvalidate
				// reports true only for its duration, and the finally block resets it even if a
				// command throws.
				foreach (Object o in m_pcs)
				{
					IVisualInvalidateCommand cmd = o as IVisualInvalidateCommand;
					if (cmd != null)
						cmd.ExecuteInvalidate(this);
				}
				
				_invalidations.DoEditorInvalidation(m_VisualEd);
			}
			finally
			{
				_bDuringInvalidateEditor = false;
			}
		}

        /// <summary>
		/// Executes the PaintCommand-list.
		/// </summary>
		private void ExecutePaintCommands()
		{            
			if (_bDisposed)
				return;

			// Enumerating once detects an empty list, so an empty reply leaves the backbuffer clip
			// and contents untouched.
			if (m_pcs != null && m_pcs.GetEnumerator().MoveNext()) // check for empty enumerator.
			{
				Graphics g1 = m_Renderer.Backbuffer;
				Graphics g2 = m_Renderer.StaticBackground;

				// The backbuffer clip is reset to an empty region, so the commands draw nowhere
				// until ClearToBackground unions areas back in; AddInvalidRect then excludes areas
				// again.
				ClearClipRegion(g1);

			    // DEBUG PAINT PC'S
			    if (s_bDebug) LogStartPaintCycle();

				foreach (IVisualPaintCommand pc in m_pcs)
				{
					// Checked per command because a command may switch Data between foreground and
					// static background rendering.
					Graphics g = RenderToBackground ? g2 : g1;
					pc.Execute(g, this);

                    // DEBUG LOGGING
                    if (s_bDebug) LogPaintCommand(pc);
			    }
			}
		}

	    private void LogStartPaintCycle()
	    {
            if (_sbDebugLogPaintCommands == null)
            {
                _sbDebugLogPaintCommands = new StringBuilder(100000);
            }
            _sbDebugLogPaintCommands.AppendLine();
            _sbDebugLogPaintCommands.AppendLine(string.Format("-------------------Painting at {0}---------------------------", DateTime.Now.ToLongTimeString()));
	    }

	    private void LogPaintCommand(IVisualPaintCommand pc)
	    {
	        _sbDebugLogPaintCommands.AppendLine(pc.ToString());
	        if (_sbDebugLogPaintCommands.Length > 95000)
	        {
	            PELTELOR.ElreVia.Utilities.AuthFile.AppendAllText(@"D:\visualedpcs.txt", _sbDebugLogPaintCommands.ToString());
	            _sbDebugLogPaintCommands.Remove(0, _sbDebugLogPaintCommands.Length);
	        }
	    }

	    private void ClearClipRegion(Graphics g1)
	    {
            using (Region clear = new Region())
            {
                clear.MakeEmpty();
                g1.SetClip(clear, CombineMode.Replace);
            }
	    }

		#region IOnlineEditorRenderer Members

		public Control Control
		{
			get { return m_VisualEd; }
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Managed members are touched only on an explicit Dispose; the finalizer only marks the
		/// instance as disposed.
		/// </summary>
		private void Dispose(Boolean bDisposing)
		{
			if (!_bDisposed)
			{
				if (bDisposing)
				{
					if (m_Renderer != null)
						m_Renderer.Dispose();

					if (_tmRegisterPolling != null) 
						_tmRegisterPolling.Stop(); 
				}
				_bDisposed = true;
			}
		}


		#endregion

		private void OnConnectionErrorSet(Object sender, EventArgs e)
		{
			if (VisualizationError != null)
				VisualizationError(this, e);
		}

		public void OnVisibilityChanged(bool bVisible, Int32 iProjectHandleVisu, Guid gdVisu)
		{
			m_Conn.OnVisibilityChanged(bVisible, iProjectHandleVisu, gdVisu);
		}

		public void AddControl(Control control, string stControlName)
		{
			m_VisualEd.AddControl(control, stControlName);
		}

		public void RemoveControl(Control control)
		{
			m_VisualEd.RemoveControl(control);
		}

		public void SetBoundsOfControl(Control control, Int32 x, Int32 y, Int32 width, Int32 height)
		{
			m_VisualEd.SetBoundsOfControl(control, x, y, width, height);
		}

        public void OffsetEditControlWhenDeviceImageIsShown(Control control, float fZoomFactor, bool bOnline)
        {
            Rectangle r = control.Bounds;
            OffsetRect(ref r, fZoomFactor, true);
            control.SetBounds(r.X, r.Y, r.Width, r.Height);
        }

	    internal override bool ShowDeviceImage(DeviceImageRenderer deviceImageRenderer)
	    {
	        return deviceImageRenderer.ShowDeviceImage(true);
	    }
	}
}
