/*
 * Property bag describing how a trace packet is shown in a generic compare snippet: the packet, a
 * set of display switches, an element id and the viewer. Every member is a plain get/set pair with
 * no validation or change notification. Every switch starts as true.
 */
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.SnippetContext
{
    [TypeGuid("{42E59DF8-936E-44D7-A9CA-675E7303D004}")]
    internal sealed class TraceMgrPacketDiffGenericSnippetContext : ITraceMgrPacketDiffGenericSnippetContext2
    {
        #region ITraceMgrPacketDiffGenericSnippetContext2 Members

        /// <summary>
        /// Holds the reference as given, so later changes to the packet object are seen through
        /// this property.
        /// </summary>
        public ITraceMgrPacket Packet
        {
            get
            {
                return _packet;
            }
            set
            {
                _packet = value;
            }
        }

        /// <summary>
        /// Like the other switches, this one only stores the flag; nothing here reacts when it
        /// changes.
        /// </summary>
        public bool ShowPacket
        {
            get
            {
                return _bShowPacket;
            }
            set
            {
                _bShowPacket = value;
            }
        }

        public bool ShowTrigger
        {
            get
            {
                return _bShowTrigger;
            }
            set
            {
                _bShowTrigger = value;
            }
        }

        public bool ShowAutostart
        {
            get
            {
                return _bShowAutostart;
            }
            set
            {
                _bShowAutostart = value;
            }
        }

        public bool ShowAppearanceSettings
        {
            get
            {
                return _bShowAppearanceSettings;
            }
            set
            {
                _bShowAppearanceSettings = value;
            }
        }

        public bool ShowAdditionalRuntimeBuffer
        {
            get
            {
                return _bShowAdditionalRuntimeBuffer;
            }
            set
            {
                _bShowAdditionalRuntimeBuffer = value;
            }
        }

        public bool ShowXAxisScaleMode
        {
            get
            {
                return _bShowXAxisScaleMode;
            }
            set
            {
                _bShowXAxisScaleMode = value;
            }
        }

        public bool ShowXAxisFixedDistance
        {
            get
            {
                return _bShowXAxisFixedDistance;
            }
            set
            {
                _bShowXAxisFixedDistance = value;
            }
        }

        /// <summary>
        /// Defaults to 0 because the field has no initializer.
        /// </summary>
        public int ElemID
        {
            get
            {
                return _iElemID;
            }
            set
            {
                _iElemID = value;
            }
        }

        #endregion

        #region fields
        /// <summary>
        /// Stays null until a caller assigns a packet.
        /// </summary>
        private ITraceMgrPacket _packet = null;
        /// <summary>
        /// Every display switch defaults to true, so a context that is never configured has all of
        /// them enabled.
        /// </summary>
        private bool _bShowPacket = true;
        private bool _bShowTrigger = true;
        private bool _bShowAutostart = true;
        private bool _bShowAppearanceSettings = true;
        private bool _bShowAdditionalRuntimeBuffer = true;
        private bool _bShowXAxisScaleMode = true;
        private bool _bShowXAxisFixedDistance = true;
        private int _iElemID;
        #endregion

        /// <summary>The compare view that shows the snippet (the host's generic compare sets it).</summary>
        public _3S.ElreVia.ProjectCompare.IDiffGenericViewer ParentViewer { get; set; }
    }
}
