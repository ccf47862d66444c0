using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Diagnostics;

using System.ComponentModel;

using System.CodeDom.Compiler;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Channels;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Crypt;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Network;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Resource;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.Core.EditorMarker;
using PELTELOR.ElreVia.Core.EditorShow;
using PELTELOR.ElreVia.Core.EditorInformation;
using PELTELOR.ElreVia.Core.Implementation;
using PELTELOR.ElreVia.Core.Forcing;
using PELTELOR.ElreVia.Core.Watch;


using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;

using PELTELOR.ElreVia.ImagePool;
using System.Diagnostics.CodeAnalysis;



namespace PELTELOR.ElreVia.VisualPaintCommands
{
    [TypeGuid("{9BB03841-C83F-49E4-9A80-A4B85DC59701}")]
    [StorageVersion("3.3.0.0")]
    public class SerializableBrush : GenericObject2
    {
        Brush m_br;
        Color m_BrushColor;

        public SerializableBrush()
        {
        }

        public SerializableBrush(Brush br)
        {
            m_br = br;
        }

        public Brush LoadedBrush
        {
            get
            {
                Debug.Assert(m_br != null);
                return m_br;
            }
        }

        [DefaultSerialization("SafeableBrushColor")]
        [StorageVersion("3.3.0.0")]
        SerializableColor SafeableBrushColor
        {
            get
            {
                Debug.Assert(m_br is SolidBrush);
                return new SerializableColor(((SolidBrush)m_br).Color);
            }
            set
            {
                m_BrushColor = value.LoadedColor;
            }
        }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            m_br = new SolidBrush(m_BrushColor);
        }
    }


    [TypeGuid("{56BB7501-7921-46B1-A297-075A357DAB33}")]
    [StorageVersion("3.3.0.0")]
    public class SerializablePen : GenericObject2
    {
        Color m_Color;
        Pen m_Pen;

        float m_fLineWidth;
        uint m_dwFlags;

        public SerializablePen()
        {
        }

        public SerializablePen(Pen pen)
        {
            m_Pen = pen;
        }

        public Pen LoadedPen
        {
            get
            {
                Debug.Assert(m_Pen != null);
                return m_Pen;
            }
        }

        [DefaultSerialization("SafeablePenColor")]
        [StorageVersion("3.3.0.0")]
        SerializableColor SafeableColor
        {
            get
            {
                Debug.Assert(m_Pen != null);
                return new SerializableColor(m_Pen.Color);
            }

            set
            {
                m_Color = value.LoadedColor;
            }
        }

        [DefaultSerialization("SafeablePenLineWidth")]
        [StorageVersion("3.3.0.0")]
        float LineWidth
        {
            get
            {
                Debug.Assert(m_Pen != null);
                return m_Pen.Width;
            }
            set
            {
                m_fLineWidth = value;
            }
        }

        [DefaultSerialization("SafeablePenDashStyle")]
        [StorageVersion("3.3.0.0")]
        uint Flags
        {
            get
            {
                Debug.Assert(m_Pen != null);

                m_dwFlags = 0;
                switch (m_Pen.DashStyle)
                {
                    case System.Drawing.Drawing2D.DashStyle.Dash:
                        m_dwFlags = 1;
                        break;

                    case System.Drawing.Drawing2D.DashStyle.Dot:
                        m_dwFlags = 2;
                        break;

                    case System.Drawing.Drawing2D.DashStyle.DashDot:
                        m_dwFlags = 3;
                        break;

                    case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                        m_dwFlags = 4;
                        break;
                }
                return m_dwFlags;
            }
            set { m_dwFlags = value; }
        }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            m_Pen = new Pen(m_Color, m_fLineWidth);

            if (m_dwFlags > 0 && m_dwFlags < 5)
            {

                    switch (m_dwFlags)
                    {
                        case 1:
                            m_Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                            break;

                        case 2:
                            m_Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                            break;

                        case 3:
                            m_Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                            break;

                        case 4:
                            m_Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                            break;
                    }
            }
        }
    }


    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCodeAttribute()]
    internal class Strings
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;


        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }


        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("PELTELOR.ElreVia.VisualPaintCommands.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }


        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            { return resourceCulture; }
            set
            { resourceCulture = value; }
        }

        internal static string CannotExecuteProgram
        {
            get
            {
                return ResourceManager.GetString("CannotExecuteProgram", resourceCulture);
            }
        }

        internal static string FileStreamingNotSupported
        {
            get
            {
                return ResourceManager.GetString("FileStreamingNotSupported", resourceCulture);
            }
        }

        internal static string FileTransferNotSupported
        {
            get
            {
                return ResourceManager.GetString("FileTransferNotSupported", resourceCulture);
            }
        }

        internal static string InvalidCastToTypeInNativeControlElement_Error
        {
            get
            {
                return ResourceManager.GetString("InvalidCastToTypeInNativeControlElement_Error", resourceCulture);
            }
        }

        internal static string InvalidControlName
        {
            get
            {
                return ResourceManager.GetString("InvalidControlName", resourceCulture);
            }
        }

        internal static string InvalidMethodCallParameters
        {
            get
            {
                return ResourceManager.GetString("InvalidMethodCallParameters", resourceCulture);
            }
        }

        internal static string IvalidCastInNativeControlElement_Error
        {
            get
            {
                return ResourceManager.GetString("IvalidCastInNativeControlElement_Error", resourceCulture);
            }
        }
    }


    /// <summary>
    /// Dient zum Zugriff auf alle PaintCommands eines PaintCommandBuffers.
    /// <seealso cref="ICommandReaderUtility"/>
    /// </summary>
    [TypeGuid("{1FE8715E-840B-44A3-A057-EA1CF1969F79}")]
    public class CommandReaderHelper : ICommandReaderUtility2
    {
        private IPaintCommandBuffer _InputBuffer;

        /// <summary>
        /// Liest ein Dword abhängig von der Byteorder aus einem Byte-Array aus
        /// </summary>
        private static uint ReadDword(byte[] arr, int iStartInd, bool bIntelByteorder)
        {
            uint dw = (uint)(((arr[iStartInd + 3]) << 24) |
          ((arr[iStartInd + 2]) << 16) |
          ((arr[iStartInd + 1]) << 8) |
          (arr[iStartInd]));

            if (!bIntelByteorder)
                BitHelper.Swap(ref dw);

            return dw;
        }

        /// <summary>
        /// Liefert ein PaintCommand-Array anhand des Puffers
        /// </summary>
        private IVisualPaintCommand[] AnalyzeInputCommandBuffer(IVisualPaintCommandFactoryEx factory)
        {
            LList<IVisualPaintCommand> cmds = new LList<IVisualPaintCommand>(_InputBuffer.CommandCount);

            int iStartInd = 0;

            //Paintbefehle der Reihe nach holen
            for (int iCnt = 0; iCnt < _InputBuffer.CommandCount; iCnt++)
            {
                if (iStartInd < (_InputBuffer.Data.Length - 4))
                {
                    uint dwBytes = ReadDword(_InputBuffer.Data,
                                           iStartInd, _InputBuffer.IntelByteOrder);
                    Debug.Assert(dwBytes >= 4);

                    if (dwBytes < 4 || dwBytes > (uint)(_InputBuffer.Data.Length - iStartInd))
                        break;

                    byte[] arr = new byte[dwBytes - 4];
                    Array.Copy(_InputBuffer.Data, iStartInd + 4,
                              arr, 0, dwBytes - 4);

                    cmds.Add(factory.CreateCommand(arr, _InputBuffer.IntelByteOrder, dwBytes));

                    iStartInd += (int)dwBytes;
                }
            }

            return cmds.ToArray();
        }

        #region ICommandReaderUtility Members

        /// <summary>
        /// Gibt alle Online VisualPaintCommands anhand des Zeichenpuffers zurück.
        /// <seealso cref="ICommandReaderUtility2"/>
        /// </summary>
        public IVisualPaintCommand[] ReadOnlineCommands()
        {
            if (_InputBuffer == null) { throw new InvalidOperationException("Not Initialized"); }

            IVisualPaintCommandFactoryEx factory =
                new PaintCommandFactory();

            return AnalyzeInputCommandBuffer(factory);
        }

        /// <summary>
        /// Gibt alle Offline VisualPaintCommands anhand des Zeichenpuffers zurück.
        /// <seealso cref="ICommandReaderUtility2"/>
        /// </summary>
        public IOfflinePaintCommandStream ReadOfflineCommands()
        {
            if (_InputBuffer == null) { throw new InvalidOperationException("Not Initialized"); }

            IOfflinePaintCommandStream ret = APEnvironment.CreateOfflinePaintCommandStream();

            IAssignableOfflinePaintCommandStream assignableOfflineStream =
                ret as IAssignableOfflinePaintCommandStream;

            if (assignableOfflineStream == null)
            {
                return ret;
            }

            IVisualPaintCommandFactoryEx factory =
                new OfflinePaintCommandFactory();

            IVisualPaintCommand[] cmds = AnalyzeInputCommandBuffer(factory);

            assignableOfflineStream.SetCommands(cmds);

            return ret;
        }

        /// <summary>
        /// Initialisiert den Commandbuffer
        /// </summary>
        /// <param name="cmdBuffer">Der zu analysierende Commandpuffer</param>
        public void Initialize(PELTELOR.ElreVia.VisualPaintCommands.IPaintCommandBuffer cmdBuffer)
        {
            _InputBuffer = cmdBuffer;
        }

        #endregion

        #region ICommandReaderUtility2 Members

        /// <summary>
        /// Gibt den rohen Puffer der Offline Paint Commands zurück.
        /// <seealso cref="ICommandReaderUtility2"/>
        /// </summary>
        public byte[] ReadOfflineBuffer()
        {
            if (_InputBuffer == null) { throw new InvalidOperationException("Not Initialized"); }

            int iStartInd = 0;

            System.Collections.ArrayList arrBuffer = new System.Collections.ArrayList();

            //Paintbefehle der Reihe nach holen
            for (int iCnt = 0; iCnt < _InputBuffer.CommandCount; iCnt++)
            {
                if (iStartInd < (_InputBuffer.Data.Length - 4))
                {
                    uint dwBytes = ReadDword(_InputBuffer.Data,
                                           iStartInd, _InputBuffer.IntelByteOrder);
                    Debug.Assert(dwBytes >= 4);

                    if (dwBytes < 4 || dwBytes > (uint)(_InputBuffer.Data.Length - iStartInd))
                        break;

                    byte[] arr = new byte[dwBytes];
                    Array.Copy(_InputBuffer.Data, iStartInd,
                              arr, 0, dwBytes);

                    arrBuffer.AddRange(arr);

                    iStartInd += (int)dwBytes;
                }
            }

            return (byte[])arrBuffer.ToArray(typeof(byte));
        }

        #endregion
    }
}
