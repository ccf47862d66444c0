using System;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Storage class for ButtomClick operations.
    /// </summary>
    internal sealed class InputAssistantButtonInfo
    {
        #region fields
        int _nProjectHandle;
        Guid _gdApp;
        ISingleLineIECTextEditor _ed;
        #endregion

        /// <summary>c'tor</summary>
        /// <param name="ed"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdApp"></param>
        public InputAssistantButtonInfo(ISingleLineIECTextEditor ed, int nProjectHandle, Guid gdApp)
        {
            // Only the editor is required; the project handle and application guid are stored
            // without checks, so Guid.Empty is accepted.
            if (ed == null)
                throw new ArgumentNullException("ed");
            _ed = ed;
            _gdApp = gdApp;
            _nProjectHandle = nProjectHandle;
        }

        #region properties
        /// <summary>
        /// Return the SingelLineTextEditor.
        /// </summary>
        public ISingleLineIECTextEditor SingleLineTextEditor { get { return _ed; } }
        /// <summary>
        /// Returns the application Guid.
        /// </summary>
        public Guid ApplicationGuid { get { return _gdApp; } }
        /// <summary>
        /// Returns the project handle of the visualization.
        /// </summary>
        public int ProjectHandle { get { return _nProjectHandle; } }
        #endregion
    }
}
