/*
 * Adapts an editor supplied by a factory (action, method, POU, property accessor or transition)
 * into an IEditor that also answers generic interface calls and find-and-replace. ObjectGuid,
 * ProjectHandle and the object getters are passed to the wrapped editor. Reload, SetObject and
 * Save go to the IEC text editor set by Initialize, and they throw ApplicationException before
 * that call. Event methods forward to an optional base provider obtained from APEnvironment at
 * construction. The one generic function, UndoableReplace, takes XML arguments and reaches the
 * text editor either directly or through that editor's own generic function interface.
 */
using System;
using System.Diagnostics;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.STEditor
{
    class STEditor : IEditor, IGenericInterfaceExtensionProvider, IEditorBasedFindReplace
    {
        /// <summary>
        /// The wrapped editor is fixed here. The text editor arrives later through Initialize,
        /// because the factories first initialize the text editor with this object.
        /// </summary>
        public STEditor(IEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");
            _editor = editor;

            // This may be null. In that case RaiseEvent, AttachToEvent and DetachFromEvent throw
            // NotImplementedException instead of forwarding.
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl ();
        }

        /// <summary>
        /// Call this after the text editor has been initialized with this STEditor. A second call
        /// replaces the stored text editor.
        /// </summary>
        public void Initialize(IECTextEditor.IIECTextEditor textEditor)
        {
            if (textEditor == null)
                throw new ArgumentNullException("textEditor");
            _textEditor = textEditor;
        }

        #region IEditor Members

        public IMetaObject GetObjectToRead()
        {
            Debug.Assert(_editor != null);
            return _editor.GetObjectToRead();
        }

        /// <summary>
        /// The same initialization guard is used by SetObject and Save, and all three act only on
        /// the text editor, not on the wrapped editor.
        /// </summary>
        public void Reload()
        {
            if (_textEditor == null)
                throw new ApplicationException ("This editor has not been initialized yet.");
            _textEditor.Reload();
        }

        public Guid ObjectGuid
        {
            get
            {
                Debug.Assert(_editor != null);
                return _editor.ObjectGuid;
            }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            if (_textEditor == null)
                throw new ApplicationException("This editor has not been initialized yet.");
            _textEditor.SetObject(nProjectHandle, objectGuid);
        }

        public int ProjectHandle
        {
            get
            {
                Debug.Assert(_editor != null);
                return _editor.ProjectHandle;
            }
        }

        public void Save(bool bCommit)
        {
            if (_textEditor == null)
                throw new ApplicationException("This editor has not been initialized yet.");
            _textEditor.Save(bCommit);
        }

        public IMetaObject GetObjectToModify()
        {
            Debug.Assert(_editor != null);
            return _editor.GetObjectToModify();
        }
        #endregion

        #region IGenericInterfaceExtensionProvider Members

        /// <summary>
        /// Forwards to the base provider chosen at construction. Without one, all three event
        /// methods fail the same way.
        /// </summary>
        public void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns true only for the exact, case-sensitive name UndoableReplace. A null name
        /// throws, and any other string returns false.
        /// </summary>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (stFunction == FUNCTION_UndoableReplace)
                return true;
            return false;
        }

        /// <summary>
        /// Both arguments are required. An unknown function name still returns a document, holding
        /// only an empty Output element.
        /// </summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");
            var ret = new XmlDocument ();
            ret.AppendChild (ret.CreateElement ("Output"));

            if (stFunction == FUNCTION_UndoableReplace)
            {
                // Reads the three child elements of the input root by name, the same layout
                // UndoableReplace builds for its outgoing call. A missing element makes the
                // indexer return null, so the InnerText access throws. Numbers are parsed with the
                // current culture.
                long position = long.Parse (functionData.DocumentElement ["nPosition"].InnerText);
                int length = int.Parse (functionData.DocumentElement ["nLength"].InnerText);
                string replacement = functionData.DocumentElement ["stReplacement"].InnerText;
                // XmlConvert writes the bool in lowercase. For example, nPosition 10, nLength 3
                // and stReplacement abc yield Output true when a route in UndoableReplace
                // succeeded.
                ret.DocumentElement.InnerText = XmlConvert.ToString (UndoableReplace (position, length, replacement));
            }

            return ret;
        }

        #endregion

        #region IEditorBasedFindReplace interface implementation

        /// <summary>
        /// Tries two routes in turn and returns true at the first one that reports success. Without
        /// a text editor, or if neither route succeeds, it returns false.
        /// </summary>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            if (_textEditor != null)
            {
                // call pou editor itself
                var findReplacePou = _textEditor as IEditorBasedFindReplace;
                if (findReplacePou != null)
                {
                    // A false result here does not end the attempt; the generic route below is
                    // still tried.
                    if (findReplacePou.UndoableReplace(nPosition, nLength, stReplacement))
                        return true;
                }

                // call widget
                var callFunctionPou = _textEditor as IGenericInterfaceExtensionProvider;
                if (callFunctionPou != null)
                {
                    // The second route is used only if the text editor advertises the same
                    // function name.
                    if (callFunctionPou.IsFunctionAvailable(FUNCTION_UndoableReplace))
                    {
                        // Builds an Input root with nPosition, nLength and stReplacement children,
                        // the layout CallFunction on this class reads. Numbers are written with
                        // ToString in the current culture.
                        var functionData = new XmlDocument ();
                        functionData.AppendChild (functionData.CreateElement ("Input"));
                        functionData.DocumentElement.AppendChild (
                            functionData.CreateElement ("nPosition"));
                        functionData.DocumentElement ["nPosition"].InnerText =
                            nPosition.ToString ();
                        functionData.DocumentElement.AppendChild (
                            functionData.CreateElement ("nLength"));
                        functionData.DocumentElement ["nLength"].InnerText = nLength.ToString ();
                        functionData.DocumentElement.AppendChild (
                            functionData.CreateElement ("stReplacement"));
                        functionData.DocumentElement ["stReplacement"].InnerText = stReplacement;

                        var outputData = callFunctionPou.CallFunction (FUNCTION_UndoableReplace,
                                                                       functionData);
                        // A null result counts as failure. Otherwise the output root text must
                        // parse as a bool: true or false in any letter case, else bool.Parse
                        // throws FormatException.
                        if (outputData != null &&
                            bool.Parse (outputData.DocumentElement.InnerText))
                            return true;
                    }
                }
            }
            return false;
        }

        #endregion


        /// <summary>
        /// This one name is shared by IsFunctionAvailable, CallFunction and the outgoing call in
        /// UndoableReplace.
        /// </summary>
        private const string FUNCTION_UndoableReplace = "UndoableReplace";

        private readonly IEditor _editor;
        /// <summary>
        /// Not readonly, because Initialize sets it after construction; null means the editor has
        /// not been initialized yet.
        /// </summary>
        private IECTextEditor.IIECTextEditor _textEditor;
        private readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
    }
}
