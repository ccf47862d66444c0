/*
 * Holds the numbers and the instance name that locate one input action of a visual element in a
 * diff: parent element, element, event and action. All of them are fixed in the constructor, and
 * only ParentViewer can be set afterwards.
 */
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class InputActionFromVisualElemDiffSnippetContext : IInputActionFromVisualElemDiffSnippetContext2
    {
        /// <summary>
        /// These defaults of zero and empty are always overwritten, because the only constructor
        /// assigns all five fields.
        /// </summary>
        private int _parentElementId = 0;
        private int _elementId = 0;
        private int _eventNr = 0;
        private int _actionNr = 0;
        private string _stInstanceName = string.Empty;

        public InputActionFromVisualElemDiffSnippetContext(int parentElementId, int elementId, int eventNr, int actionNr, string stInstanceName)
        {
            _parentElementId = parentElementId;
            _elementId = elementId;
            _eventNr = eventNr;
            _actionNr = actionNr;
            _stInstanceName = stInstanceName;
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until a caller assigns it.
        /// </summary>
        public IDiffGenericViewer ParentViewer { get; set; }

        public string InstanceName
        {
            get { return _stInstanceName; }
        }

        public int ElementId
        {
            get { return _elementId; }
        }

        public int EventNr
        {
            get { return _eventNr; }
        }

        public int ActionNr
        {
            get { return _actionNr; }
        }
        public int ParentElementId
        {
            get { return _parentElementId; }
        }
    }
}
