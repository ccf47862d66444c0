/*
 * Turns runtime trace visual elements back into plain trace elements that point at a trace object.
 * DetermineConfiguration reads the trace reference from the TRACE_OBJECT_MEMBER member and takes
 * the position and cursor flag from the base class helpers. ReplaceElement builds the new element
 * through the creator factory and then sets the flag in that trace object that turns visu code
 * generation back on. ElementConfigurationTrace carries these three values between the two steps.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.ElementCreation;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.Trace.Converter
{
    internal class ElementConfigurationTrace : ElementConfigurationTraceCommon
    {
        private INameGuidObject _trace;

        internal ElementConfigurationTrace(INameGuidObject trace, Rectangle position, bool bShowCursor)
            : base(position, bShowCursor)
        {
            _trace = trace;
        }

        internal INameGuidObject Trace
        {
            get { return _trace; }
        }
    }

    [TypeGuid("{2C6246A6-4069-4B24-9B40-14DDE46D989A}")]
    public sealed class ElementConverterRuntimeTraceToTrace : TraceElementConverter, PELTELOR.ElreVia.VisualElem.IElementConverter
    {
        #region Public Interface
        protected override string TypeNameToReplace
        {
            get
            {
                return "VisuFbElemRuntimeTrace";
            }
        }

        protected override IVisualElem ReplaceElement(IMetaObject moVisu, IVisualElem visualElem)
        {
            IVisualElem visualElemNew = null;
            ElementConfigurationTrace userConfiguration = DetermineConfiguration(visualElem);
            if (null != userConfiguration)
            {
                // The factory is keyed by the target type name, which is the name the reverse
                // converter's TypeNameToReplace matches on.
                ITraceCreator creator = ((IVisualElemCreatorFactory)new VisualElemCreatorFactory()).CreateInstance("VisuFbElemTrace") as ITraceCreator;

                creator.Position = userConfiguration.Position;
                creator.Trace = userConfiguration.Trace;
                creator.ShowCursor = userConfiguration.ShowCursor;

                visualElemNew = creator.CreateVisualElement(visualElem.InstanceName);

                if (null != userConfiguration.Trace)
                {
                    //enable visu generation for trace manager
                    IMetaObject moTrace = null;
                    // Once the object has been obtained for modification, the finally block hands
                    // it back through SetObject even if the type check fails; errors from the
                    // lookup are ignored, so the element replacement still goes ahead.
                    try
                    {
                        moTrace = APEnvironment.ObjectMgr.GetObjectToModify(moVisu.ProjectHandle, userConfiguration.Trace.Guid);
                        if (moTrace.Object is ITraceObject6)
                        {
                            (moTrace.Object as ITraceObject6).Record.bGenerateVisuCode = true;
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
            }
            return visualElemNew;
        }

        private ElementConfigurationTrace DetermineConfiguration(IVisualElem visualElem)
        {
            INameGuidObject trace = null;
            //read trace guid
            IVisualElemMember traceMember = visualElem.GetVisualElemMember(TRACE_OBJECT_MEMBER);
            // The member is read only from IVisualElem8 elements; the reverse converter writes the
            // old trace reference into this member so that the conversion can be undone here.
            if (visualElem is IVisualElem8 && null != traceMember && null != traceMember.Value)
            {
                trace = (traceMember.Value as INameGuidObject);
            }

            if (null == trace)
            {
                // A null result makes ReplaceElement return null, so CollectElements leaves the
                // original element in place.
                return null;
            }

            Rectangle position = GetPosition(visualElem);
            bool bShowCursor = IsShowCursor(visualElem);

            ElementConfigurationTrace userConfiguration = new ElementConfigurationTrace(trace, position, bShowCursor);
            return userConfiguration;
        }

        #endregion
    }
}
