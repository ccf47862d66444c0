/*
 * Pairs an editor visualization element with the IEC implementation that runs it and with its
 * position or ID among the top-level elements. The description tree and the input configuration
 * are read from the editor element on first access and cached. CreateCopy gives a new instance
 * sharing the same element, implementation and position but starting with empty caches.
 */
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement
{
    /// <summary>
    /// Represents a visualization element with associated visualization elements.
    /// </summary>
    internal class VisualElement : IVisualisationElement
    {
        /// <summary>
        /// The IEC intepretable implementation.
        /// </summary>
        private IVisualElementIEC _visualElementIEC;

        /// <summary>
        /// Set only by the public constructor and by CreateCopy.
        /// </summary>
        private IVisualElem _visualElem;

        private IInputConfiguration _inputConfiguration;

        private ITypeNodeTree _descriptionTree;

        /// <summary>
        /// <para>Zero-based position in case no top visu is instantiated.</para>
        /// <para>Id in case of integrated technological functions, i.e. 1:N association to visu code.</para>
        /// </summary>
        private int _iTopLevelPositionOrID;

        internal VisualElement(IVisualElem visualElem)
        {
            _visualElem = visualElem;
        }

        /// <summary>
        /// Used only by CreateCopy, which fills the fields itself.
        /// </summary>
        private VisualElement()
        {
        }

        public IVisualElementIEC VisualElementIEC
        {
            get
            {
                return _visualElementIEC;
            }
            set
            {
                _visualElementIEC = value;
            }
        }

        public IVisualElem VisualElem
        {
            get
            {
                return _visualElem;
            }
        }

        public int TopLevelPosition
        {
            get
            {
                return _iTopLevelPositionOrID;
            }
            set
            {
                _iTopLevelPositionOrID = value;
            }
        }

        public IInputConfiguration InputConfiguration
        {
            get
            {
                // Elements implementing IVisualElem4 build the configuration from the description
                // tree, loaded through DescriptionTree first; other elements supply their own. A
                // null result is not cached and is asked for again on the next read.
                if (_inputConfiguration == null)
                {
                    IVisualElem4 visualElem4 = _visualElem as IVisualElem4;
                    if (visualElem4 != null)
                    {
                        _inputConfiguration = visualElem4.GetInputConfiguration(DescriptionTree);
                    }
                    else
                    {
                        _inputConfiguration = _visualElem.InputConfiguration;
                    }
                }

                return _inputConfiguration;
            }
        }



        internal ITypeNodeTree DescriptionTree
        {
            get
            {
                // A null tree is not cached, so the element is asked again on the next read.
                if (_descriptionTree == null)
                {
                    _descriptionTree = _visualElem.DescriptionTree;
                }

                return _descriptionTree;
            }
        }

        /// <summary>
        /// Create a copy of thois instance.
        /// </summary>
        internal VisualElement CreateCopy()
        {
            // The object initializer can set the private fields because it runs inside the class.
            // The caches start null and are rebuilt lazily on the copy, and copying a
            // HierarchicalVisualElement this way leaves out its nested elements.
            VisualElement copy = new VisualElement()
            {
                _visualElem = this._visualElem,
                _visualElementIEC = this._visualElementIEC,
                _iTopLevelPositionOrID = this._iTopLevelPositionOrID
            };

            return copy;
        }
    }
}
