/*
 * Configures the trace replacement inherited from ProfileSwitchVisuUpdaterTrace for one case:
 * elements of type VisuFbElemRuntimeTrace, with VisuFbElemTrace as TypeNameToReplaceWidth. It
 * supplies a converter obtained from APEnvironment and a completion message built from the
 * replacement count.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    using PELTELOR.ElreVia.VisualElem;

    internal sealed class ProfileSwitchVisuUpdaterRuntimeTraceToTrace : ProfileSwitchVisuUpdaterTrace
    {
        private IElementConverter _traceElementConverter;

        protected override string TypeNameToReplace
        {
            get { return @"VisuFbElemRuntimeTrace"; }
        }

        protected override string TypeNameToReplaceWidth
        {
            get { return @"VisuFbElemTrace"; }
        }

        protected override IElementConverter TraceElementConverter
        {
            get
            {
                // The converter is created on first read and cached, so every later read returns
                // the same instance.
                if (_traceElementConverter == null)
                {
                    _traceElementConverter = APEnvironment.CreateElementConverterRuntimeTraceToTrace();
                }
                return _traceElementConverter;
            }
        }

        protected override string GetMessage(IElementReplacementAction elementReplacementAction)
        {
            return string.Format(Strings.ConvertRuntimeTraceToTraceDone_Text, elementReplacementAction.CountReplacements);
        }
    }
}
