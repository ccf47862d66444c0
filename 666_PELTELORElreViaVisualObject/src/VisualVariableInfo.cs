using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{A51186D9-BF8F-4565-B3AD-A9C3DD9E2128}")]
    [StorageVersion("4.0.0.0")]
    internal class VisualVariableInfo : GenericObject2, IVisualVariableInfo2
    {
        [DefaultSerialization("Exprement")]
        [StorageVersion("4.0.0.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Unique)]
        private IExprement _exprement;

        [DefaultSerialization("VisualElemId")]
        [StorageVersion("4.0.0.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Unique)]
        private int _visualElemId;

        [DefaultSerialization("Factor")]
        [StorageVersion("4.0.0.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Unique)]
        private int _factor;

        [DefaultSerialization("Html5Control")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Unique)]
        private bool _bHtml5Control;

        [DefaultSerialization("NativeControl")]
        [StorageVersion("4.9.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Unique)]
        private bool _bNativeControl;

        [DefaultSerialization("BrowserControl")]
        [StorageVersion("4.9.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Unique)]
        private bool _bBrowserControl;

        /// <summary>
        /// Also used by the object initializer in CreateErrorInfo.
        /// </summary>
        public VisualVariableInfo() { }

        /// <summary>
        /// expr is dereferenced and must not be null. visualElem may be null, in which case only
        /// the id and factor are set.
        /// </summary>
        public VisualVariableInfo(IVisualizationExprementInfo expr, IVisualElem visualElem, int factor)
        {
            _exprement = expr.Exprement;
            // Only an IVisualElem6 exposes an Id. A non-null element that is not an IVisualElem6
            // keeps the default id of 0.
            if (visualElem is IVisualElem6)
            {
                _visualElemId = (visualElem as IVisualElem6).Id;
            }
            _factor = factor;
            if (visualElem != null)
            {
                _bHtml5Control = Utilities.IsHtml5Control(visualElem);
                _bNativeControl = Utilities.IsNativeControl(visualElem);
                _bBrowserControl = Utilities.IsBrowserControl(visualElem);
            }
            else
            {
                // A null element gets -1, which keeps it apart from the 0 left for elements
                // without an Id. All three control flags stay false.
                _visualElemId = -1;
            }
        }

        /* generates error info in case there is an exception in the visualization picture (or another error) */
        public static VisualVariableInfo CreateErrorInfo()
        {
            VisualVariableInfo vvi = new VisualVariableInfo {_factor = 99999};
            /* create syntax error exprement to display hover info */
            var scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner("__ERROR__VARIABLE__VISUALIZATION__COUNT", false, false, false, false);
            scanner.AllowMultipleUnderlines = true;
            var parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scanner);
            // The operand parsed from that text becomes the stored expression.
            vvi._exprement = parser.ParseOperand();
            return vvi;
        }
        public IExprement Exprement
        {
            get { return _exprement; }
        }

        public int VisualElementId
        {
            get { return _visualElemId; }
        }

        /// <summary>
        /// The only settable property, so callers can adjust the weight after the entry exists.
        /// </summary>
        public int Factor
        {
            get { return _factor; }
            set { _factor = value; }
        }

        public bool IsHtml5Control
        {
            get { return _bHtml5Control; }
        }

        public bool IsNativeControl
        {
            get { return _bNativeControl; }
        }

        public bool IsBrowserControl
        {
            get { return _bBrowserControl; }
        }
    }
}
