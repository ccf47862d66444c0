/*
 * Replaces plain trace visual elements with runtime trace elements that carry their own trace
 * packet. FindTraceObject locates the referenced trace object. DetermineConfiguration converts
 * that object into a packet, turns off its visu code generation and notes which application owns
 * it. ReplaceElement builds the runtime element around the packet, attaches the trace's
 * application when it differs from the visualization's, and keeps the old trace reference in
 * TRACE_OBJECT_MEMBER so the reverse converter can restore it.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.ElementCreation;
using PELTELOR.ElreVia.VisualElem.RendererEditor.Trace;
using PELTELOR.ElreVia.VisualElem.Trace.Copy;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.VisualElem.Trace.Converter
{
    /// <summary>
    /// Holds the converted packet, which is null when no trace object was found, together with the
    /// position and cursor flag.
    /// </summary>
    internal class ElementConfigurationRuntimeTrace : ElementConfigurationTraceCommon
    {
        private ITraceMgrPacket _trace;

        internal ElementConfigurationRuntimeTrace(ITraceMgrPacket trace, Rectangle position, bool bShowCursor)
            : base(position, bShowCursor)
        {
            _trace = trace;
        }

        internal ITraceMgrPacket Trace
        {
            get { return _trace; }
        }
    }

    [TypeGuid("{F656CC1F-97F5-4B3C-909A-93315CADE675}")]
    public sealed class ElementConverterTraceToRuntimeTrace : TraceElementConverter, PELTELOR.ElreVia.VisualElem.IElementConverter
    {
        #region Public Interface
        protected override string TypeNameToReplace
        {
            get
            {
                return "VisuFbElemTrace";
            }
        }

        protected override IVisualElem ReplaceElement(IMetaObject moVisu, IVisualElem visualElem)
        {
            IMetaObjectStub mosApplTrace = null;
            ElementConfigurationRuntimeTrace userConfiguration = DetermineConfiguration(visualElem, moVisu.ProjectHandle, out mosApplTrace);
            IRuntimeTraceCreator creator = ((IVisualElemCreatorFactory)new VisualElemCreatorFactory()).CreateInstance("VisuFbElemRuntimeTrace") as IRuntimeTraceCreator;

            creator.Position = userConfiguration.Position;
            // The packet is wrapped in a bundle whose Element is set only after the new element
            // has been created further down.
            ITraceMgrPacketContainer packetBundle = new ElementPacketBundle();
            packetBundle.Packet = userConfiguration.Trace;
            creator.Packet = packetBundle;
            creator.ShowCursor = userConfiguration.ShowCursor;

            IMetaObjectStub mosAppl = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).FindOwningObject(moVisu.ProjectHandle, moVisu.ObjectGuid, typeof(IApplicationObject));

            // The application reference is set only when the trace's owning application is known
            // and either the visualization has no application or its application differs from the
            // trace's.
            if (null != mosApplTrace && (null == mosAppl || !mosApplTrace.ObjectGuid.Equals(mosAppl.ObjectGuid)))
            {
                INameGuidObject namedTraceObject = new NameGuidObject();
                namedTraceObject.Name = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(mosApplTrace);
                namedTraceObject.Guid = mosApplTrace.ObjectGuid;
                creator.Application = namedTraceObject;
            }

            IVisualElem visualElemNew = creator.CreateVisualElement(visualElem.InstanceName);
            // Links the bundle back to the element that now holds it.
            packetBundle.Element = visualElemNew;

            IVisualElemMember traceMember = visualElem.GetVisualElemMember("Trace");
            //this member needn't to be verified because older creator doesn't contain Trace member
            //anyway don't destroy trace member
            if (visualElemNew is IVisualElem8 && null != traceMember && null != traceMember.Value)
            {
                (visualElemNew as IVisualElem8).GetVisualElemMember(TRACE_OBJECT_MEMBER, true, traceMember.Value);
            }

            return visualElemNew;
        }

        private ElementConfigurationRuntimeTrace DetermineConfiguration(IVisualElem visualElem, int iProjectHandle, out IMetaObjectStub mosApplTrace)
        {
            mosApplTrace = null;
            ITraceMgrPacket converted = null;
            string stPacketName = null;
            IMetaObject moTrace = FindTraceObject(visualElem, iProjectHandle, out stPacketName);
            if (null != moTrace)
            {
                // The dialog controller also serves as the converter from a trace object to a
                // packet.
                CopyFromTraceDialogController copyFromTraceDialogController = new CopyFromTraceDialogController();
                ITraceObject6 traceObject = moTrace.Object as ITraceObject6;
                converted = ((ITraceObjectConverter)copyFromTraceDialogController).Convert(traceObject);
                if (null != traceObject && null != traceObject.Record)
                {
                    //disable visu generation for trace manager
                    traceObject.Record.bGenerateVisuCode = false;
                    ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).RemoveLanguageModelOfObject(moTrace.ProjectHandle, moTrace.ObjectGuid);
                    // The flag is cleared on the read copy above and again on a modifiable copy,
                    // which the finally block stores through SetObject whenever the lookup
                    // returned one; a failure in between is ignored and conversion continues.
                    try
                    {
                        moTrace = APEnvironment.ObjectMgr.GetObjectToModify(moTrace.ProjectHandle, moTrace.ObjectGuid);
                        if (moTrace.Object is ITraceObject6)
                        {
                            traceObject = moTrace.Object as ITraceObject6;
                            traceObject.Record.bGenerateVisuCode = false;
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (null != moTrace)
                        {
                            APEnvironment.ObjectMgr.SetObject(moTrace, true, null);
                        }
                    }
                }

                // A packet name taken from the last dotted part of the stored trace name overrides
                // the converted packet's own name.
                if (!string.IsNullOrEmpty(stPacketName))
                {
                    converted.PacketName = stPacketName;
                }

                // Owning application of the trace object, which ReplaceElement compares with the
                // visualization's application.
                mosApplTrace = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).FindOwningObject(iProjectHandle, moTrace.ObjectGuid, typeof(IApplicationObject));
            }

            // Position and cursor are read even without a trace object, so the element is still
            // converted, with a null packet.
            Rectangle position = GetPosition(visualElem);
            bool bShowCursor = IsShowCursor(visualElem);

            ElementConfigurationRuntimeTrace userConfiguration = new ElementConfigurationRuntimeTrace(converted, position, bShowCursor);
            return userConfiguration;
        }

        private IMetaObject FindTraceObject(IVisualElem visualElem, int iProjectHandle, out string stPacketName)
        {
            stPacketName = null;
            IMetaObject moTrace = null;
            //read trace name as before 3.5.1.0
            IVisualElemMember traceMember = visualElem.GetVisualElemMember("Trace");
            if (null != traceMember && traceMember.Value is INameGuidObject)
            {
                INameGuidObject value = (INameGuidObject)traceMember.Value;

                // find trace object
                string stTraceName = value.Name;
                // Everything before the last dot is the trace name and the last part is the packet
                // name: "App.Trace.P1" gives trace "App.Trace" and packet "P1"; a name without a
                // dot is kept whole and the packet name stays null.
                string[] splits = stTraceName.Split('.');
                if (splits.Length > 1)
                {
                    stTraceName = String.Join(".", splits, 0, splits.Length-1);
                    stPacketName = splits[splits.Length - 1];
                }


                // The stored GUID is tried first; an unknown GUID leaves moTrace null, and the
                // code falls back to a search by name.
                try
                {
                    moTrace = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, value.Guid);
                }
                catch (InvalidObjectGuidException)
                { 
                }
                if (null == moTrace)
                {
                    List<Type> rejectedTypes = new List<Type>();
                    rejectedTypes.Add(typeof(IDeviceObject));
                    rejectedTypes.Add(typeof(IApplicationObject));
                    rejectedTypes.Add(typeof(ITraceObject));

                    // The name search uses the trace name with any packet suffix removed, and is
                    // reached only when the member held an INameGuidObject.
                    IMetaObjectStub mosTrace = APEnvironment.ObjectMgrUtilities.FindObject(iProjectHandle, typeof(ITraceObject), stTraceName, rejectedTypes);
                    if (null != mosTrace)
                    {
                        moTrace = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, mosTrace.ObjectGuid);
                    }
                }
            }
            return moTrace;
        }
        #endregion
    }
}
