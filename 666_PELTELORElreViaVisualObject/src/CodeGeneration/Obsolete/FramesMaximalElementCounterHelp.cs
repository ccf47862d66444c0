using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    /// <summary>
    /// Helper class to calculate the maximal elements needed for an xml frame within an element.
    /// </summary>
    internal class FramesMaximalElementCounterHelp
    {
        /// <summary>
        /// Variable where the maximal elements are stored.
        /// </summary>
        private string _stVarName;

        /// <summary>
        /// All frames for which elements max must be calculated
        /// </summary>
        private Dictionary<IVisualElem, int > _dictCalculatedFrames = new Dictionary<IVisualElem, int>();

        #region public interface

        public FramesMaximalElementCounterHelp(string stBaseVarName)
        {
            if (stBaseVarName == null)
                throw new ArgumentNullException("stBaseVarName");

            _stVarName = stBaseVarName;
        }

        /// <summary>
        /// Registers a frame to be part of the maximal element count calculation.
        /// </summary>
        /// <param name="elem">Frame to be registered.</param>
        public void AddElement(IVisualElem elem)
        {
            // Non-frames are ignored. Each frame gets the next array index (0, 1, 2, ...); adding
            // the same frame twice throws, because Dictionary.Add rejects duplicate keys.
            if (elem.IsFrame)
                _dictCalculatedFrames.Add(elem, _dictCalculatedFrames.Count);
        }

        /// <summary>
        /// Returns the initialization code (assignment statements for maximal element count variable.
        /// </summary>
        public string GetInitializationCode(ILibraryIdentifiers idents, ElementInstanceNameHelper_Textual instanceNames)
        {
            // Inverts the map so frames are emitted in the order they were registered, matching
            // the indices handed out by GetMaxElementCount.
            Dictionary<int, IVisualElem> indexToFrame = new Dictionary<int, IVisualElem>();
            foreach (KeyValuePair<IVisualElem, int> pair in _dictCalculatedFrames)
                indexToFrame.Add(pair.Value, pair.Key);

            // Rough capacity guess of about 30 characters per generated line.
            StringBuilder sb = new StringBuilder(30 * _dictCalculatedFrames.Count);
            for (int i = 0; i < _dictCalculatedFrames.Count; ++i)
            {
                string instName = instanceNames.GetArrayInstanceName(indexToFrame[i].InstanceName);
                // For example, with a variable name "maxElems", frame index 2 and instance name
                // "inst": maxElems[2] := DWORD_TO_INT(<getMaxElements>(inst));
                sb.AppendLine(String.Format ("{0}[{1}] := DWORD_TO_INT({2}({3}));", _stVarName, i, idents.Visu_FctGetMaximalElements, instName));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the Max Element Count to be used for the given element. If the element is no frame, or this
        /// element is not registered as a frame, 1 will be returned.
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public string GetMaxElementCount(IVisualElem elem)
        {
            int iFrameCount;
            if (_dictCalculatedFrames.TryGetValue(elem, out iFrameCount))
                return string.Format("{0}[{1}]", _stVarName, iFrameCount);

            // Unregistered elements fall back to the literal "1", not to a variable reference.
            return "1";
        }

        /// <summary>
        /// Returns wether there are any max element counter variables to be initialized.
        /// </summary>
        /// <returns></returns>
        public bool Necessary()
        {
            return _dictCalculatedFrames.Count > 0;
        }

        #endregion

        #region GetDeclaration

        internal VarInfo GetDeclaration()
        {
            VarInfo vi = VarInfo.Create();
            vi.vartype = Operator.VAR;
            // Sized to the registered frame count; with no frames this produces ARRAY[0..-1], so
            // callers check Necessary first.
            vi.type = string.Format("ARRAY[0..{0}] OF INT", _dictCalculatedFrames.Count - 1);
            vi.name = _stVarName;
            return vi;
        }

        #endregion
    }
    
}
