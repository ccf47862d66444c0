/*
 * Collects the results of an Html5Control parse into a single Html5ControlDataModel. The parser
 * calls the sink's setters, and the caller reads the model back through Result. All four flag
 * properties return true, so the parser keeps comments and reports the declared encoding. The
 * encoding can arrive before or after the general information, and either order leaves it on the
 * model.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;
namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    internal class Html5ControlDataModelParseSink : IHtml5ControlParseSink
    {
        private string _stCurrentComment;
        private Html5ControlDataModel _result;
        private Encoding _encoding;

        public Html5ControlDataModel Result
        {
            get { return _result; }
        }

        #region IHTML5ControlParseSink Members
        public bool IncludeStyleContent { get { return true; } }
        public bool IncludeComments { get { return true; } }
        public bool IntegralValuesAsStrings { get { return true; } }
        public bool IncludeEncoding { get { return true; } }

        public void SetGeneralInformation(IHtml5ControlGeneralInformation ident)
        {
            if (ident == null)
                throw new ArgumentNullException("ident");

            // Each call builds a new model, so a second call replaces the earlier model and
            // anything already set on it.
            _result = new Html5ControlDataModel(ident);

            // An encoding reported before the model existed is applied here.
            if (_encoding != null)
                _result.Encoding = _encoding;
        }

        public void SetHierarchicalProperties(IHierarchicalProperties hierarchicalProperties)
        {
            _result.HierarchicalProperties = hierarchicalProperties;
        }

        public void SetEncoding(Encoding encoding)
        {
            _encoding = encoding;
            // Without a model yet, the encoding is only remembered in _encoding until
            // SetGeneralInformation runs.
            if (_result != null)
                _result.Encoding = encoding;
        }

        public void SetComment(string stComment)
        {
            // Consecutive non-null comments are concatenated, and a null argument resets the
            // collected text to null.
            if (_stCurrentComment != null && stComment != null)
                _stCurrentComment += stComment;
            else
                _stCurrentComment = stComment;
        }
        #endregion
    }
}
