/*
 * Paint command that places a live control on an online visualization. The ReadHelper constructor
 * reads an ID, a control name and two corner points. Execute maps the name through
 * CommonNativeControlsManager to a ProgID and creates either a managed Control or an
 * ActiveXControl for it, with its name and bounds set. It registers the control and its type under
 * the ID in the NativeControlManager kept in the renderer's VisuStateData, runs a per-category
 * initialization sequence for ActiveX controls, and attaches the control to the renderer's host.
 * Any failure along the way ends as an error message naming the control.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualEditor;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    [TypeGuid("{C252422F-1F53-4eb1-85D1-4528E5A2F305}")]
    [StorageVersion("3.4.3.0")]
    public class CreateNativeControlCommand : RectangleCommandBase
    {
        #region Construction
        public CreateNativeControlCommand()
        { }

        /// <summary>
        /// Stream layout: DWORD ID, WORD length, that many characters of name in the system default
        /// encoding, then two points of two shorts each, X before Y.
        /// </summary>
        public CreateNativeControlCommand(ReadHelper rh)
        {
            // read ID
            m_dwID = rh.ReadDWord();

            // read control name
            ushort wLen = rh.ReadWord();
            m_stControlName = rh.ReadString(wLen, System.Text.Encoding.Default);

            // positions
            Point[] pts = new Point[2];
            for (int i = 0; i < 2; i++)
            { // read coordinates
                pts[i].X = rh.ReadShort();
                pts[i].Y = rh.ReadShort();
            }

            // set rectangle (needed to determine size of control)
            this.Rectangle = RectangleCommandBase.GetRectangle(pts[0].X, pts[0].Y, pts[1].X, pts[1].Y);

        }
        #endregion

        #region Overrides
        /// <summary>
        /// Does nothing unless the renderer is an IOnlineEditorRenderer2 with a host Control.
        /// </summary>
        public override void Execute(Graphics g, IVisualEditorRenderer rend)
        {
            if (rend is IOnlineEditorRenderer2)
            {
                VisuStateData visuStateData = null;
                // Reusing the renderer's VisuStateData lets all commands of one visualization
                // share one NativeControlManager; any other object in Data is replaced.
                if (null != rend.Data && (rend.Data is VisuStateData))
                {
                    visuStateData = rend.Data as VisuStateData;
                }
                else
                {
                    visuStateData = new VisuStateData();
                    rend.Data = visuStateData;
                }

                IOnlineEditorRenderer2 renderer = (IOnlineEditorRenderer2)rend;
                if (renderer.Control != null)
                {
                    // May be null; it is used only to fill in the object GUID and project handle
                    // of an error message.
                    IVisualEditor view = renderer.Control as IVisualEditor;

                    try
                    {
                        CommonNativeControls commonNativeControl;
                        // Also yields the control category, which is stored on an ActiveX host and
                        // selects the initialization sequence below.
                        string stOurControlProgid = CommonNativeControlsManager.DetermineCommonNativeControl(this.ControlName, out commonNativeControl);

                        // With throwOnError set to true, an unknown ProgID throws here, and the
                        // catch below turns that into the invalid-name message.
                        Type type = Type.GetTypeFromProgID(stOurControlProgid, true);

                        Control control = null;

                        ActiveXControl activeX = null;
                        ConstructorInfo ci;

                        //check if it's a pure managed .NET type

                        if (typeof(Control).IsAssignableFrom(type))
                        {
                            //determine whether type contains a parameterless constructor
                            if ((ci = type.GetConstructor(Type.EmptyTypes)) != null)
                            {
                                //might throw an exception like 'type could not be loaded' if 
                                //environment does not support .Net 2.0 (<=MS .NetFramework 2.0)
                                if ((control = ci.Invoke(null) as Control) != null)
                                {
                                    InitializeControl(control);
                                }
                            }
                        }

                        // Fallback when the type is not a Control, has no parameterless
                        // constructor, or its constructor did not return a Control; the type's
                        // GUID then serves as the class id for an AxHost wrapper.
                        if (null == control)
                        {
                            activeX = new ActiveXControl(type.GUID.ToString());
                            control = activeX;
                            ((ISupportInitialize)(activeX)).BeginInit();

                            // Category, Enabled and bounds are set between BeginInit and EndInit,
                            // as the ISupportInitialize pattern expects.
                            activeX.CommonNativeControl = commonNativeControl;

                            activeX.Enabled = true;
                            InitializeControl(activeX);

                            ((ISupportInitialize)(activeX)).EndInit();
                        }

                        // The manager is created on first use and stored back in VisuStateData, so
                        // later commands and DestroyNativeControls see the same tables.
                        NativeControlManager ncm = visuStateData.NativeControlManager;

                        //create manager on demand
                        if (null == ncm)
                        {
                            ncm = new NativeControlManager(rend);
                            visuStateData.NativeControlManager = ncm;
                        }

                        //legt Control unter Key in Hashtable ab
                        ncm.AddControl(this.m_dwID, control);
                        // Both adds ignore an ID that is already registered: the new control is
                        // still placed on the host below, but lookups by this ID return the
                        // earlier control and type.
                        ncm.AddType(this.m_dwID, type);

                        ICollection<InitializationMethod> initSequence = CommonNativeControlsManager.DetermineCommonNativeControlInitializationSequence(commonNativeControl);
                        // Initialization calls are made only on the ActiveX path and only when the
                        // category has a sequence; each entry's method and parameter are passed to
                        // CallNativeControlMethodCommand.CallMethod together with the resolved
                        // type.
                        if (null != activeX && null != initSequence)
                        {
                            foreach (InitializationMethod init in initSequence)
                            {
                                CallNativeControlMethodCommand.CallMethod(activeX, init.Method, init.Parameter, type, null, 1, null);
                            }
                        }
                        // An IOnlineEditorRenderer3 does the adding and sizing itself; otherwise
                        // the control is added to the host's Controls and its bounds are set again
                        // from Rectangle after adding.
                        if (rend is IOnlineEditorRenderer3)
                        {
                            ((IOnlineEditorRenderer3)rend).AddControl(control, stOurControlProgid);
                            ((IOnlineEditorRenderer3)rend).SetBoundsOfControl(control, Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height);
                        }
                        else
                        {
                            renderer.Control.Controls.Add(control);
                            control.Left = Rectangle.X;
                            control.Top = Rectangle.Y;
                            control.Width = Rectangle.Width;
                            control.Height = Rectangle.Height;
                        }
                    }
                    catch
                    {
                        // Every exception from resolving, creating, initializing or adding the
                        // control ends here; the control name is inserted into the
                        // InvalidControlName resource text.
                        IMessageCategory category = APEnvironment.VisualMessageCategory;

                        string stMessage = string.Format(
                            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidControlName"),
                            this.m_stControlName);

                        if (view != null)
                        {
                            APEnvironment.MessageStorage.AddMessage(category, new VisualMessage(view.ObjectGuid, view.ProjectHandle, stMessage, Severity.Error));
                        }
                        else
                        {
                            // Without a visual editor, the message carries Guid.Empty and project
                            // handle -1.
                            APEnvironment.MessageStorage.AddMessage(category, new VisualMessage(Guid.Empty, -1, stMessage, Severity.Error));
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Shared by both creation paths: names the control after the stored control name, sets tab
        /// index 0 and copies the command's Rectangle as its bounds.
        /// </summary>
        private void InitializeControl(Control control)
        {
            control.Name = this.m_stControlName;
            control.TabIndex = 0;
            control.Left = Rectangle.X;
            control.Top = Rectangle.Y;
            control.Width = Rectangle.Width;
            control.Height = Rectangle.Height;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Serialized form of the ID that keys the control in NativeControlManager.
        /// </summary>
        [DefaultSerialization("CreateNativeControlCommandID")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Normal)]
        protected uint ID
        {
            get
            {
                return this.m_dwID;
            }
            set
            {
                this.m_dwID = value;
            }
        }

        /// <summary>
        /// Name passed to CommonNativeControlsManager to find the ProgID; it is also used as
        /// Control.Name and in the error text.
        /// </summary>
        [DefaultSerialization("CreateNativeControlCommandControlName")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Normal)]
        protected string ControlName
        {
            get
            {
                return this.m_stControlName;
            }
            set
            {
                this.m_stControlName = value;
            }
        }

        [DefaultSerialization("CreateNativeControlCommandAngle")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Normal)]
        protected float Angle
        {
            // Present for serialization only: it always reads 0, and any value written is
            // discarded.
            get { return 0.0f; }
            set { }
        }


        #endregion

        public override string ToString()
        {
            return string.Format("CreateNativeControlCommand:\n\tID: {0}, Name: {1}, \r\n\t{2}", this.m_dwID, this.m_stControlName, base.ToString());
        }

        #region Private Members
        /// <summary>
        /// Key under which the created control and its type are registered.
        /// </summary>
        uint m_dwID;
        string m_stControlName;
        #endregion

    }
}
