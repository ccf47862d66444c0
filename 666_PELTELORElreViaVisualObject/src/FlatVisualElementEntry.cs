using System;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// FlatVisualElementEntry enthält neben dem IVisualElem aus der Liste auch die Listeninformationen für einen Eintrag
	/// </summary>
	public class FlatVisualElementEntry
	{
		private PELTELOR.ElreVia.VisualElem.IVisualElem _element;
		private PELTELOR.ElreVia.VisualElem.IVisualElem _optContainer;
		private int _iElemListIndex;
        private int _iElemListIndexNested;

        #region Advanced workflows

        /// <summary>
        /// Index über alle Elemente (im Gegensatz zu _iElemListIndex), -1 wenn nicht gesetzt
        /// </summary>
        private int _iElemListIndexZeroBasedAll = -1;

		#endregion

		/// <summary>
		/// The container is given only for elements nested in a group; top-level elements have
		/// null.
		/// </summary>
		public FlatVisualElementEntry(PELTELOR.ElreVia.VisualElem.IVisualElem elem, PELTELOR.ElreVia.VisualElem.IVisualElem5 optContainer, int iElemListIndex, int iElemListIndexNested)
		{
			if (elem == null)
				throw new ArgumentNullException("elem");

			_element = elem;
			_optContainer = optContainer;
			// Index of the top-level element in the original list; nested elements share their
			// group's index.
			_iElemListIndex = iElemListIndex;
            // Position inside the direct group; 0 for top-level elements.
            _iElemListIndexNested = iElemListIndexNested;
		}

		public PELTELOR.ElreVia.VisualElem.IVisualElem Element
		{
			get { return _element; }
		}

		public PELTELOR.ElreVia.VisualElem.IVisualElem ContainerElement
		{
			get { return _optContainer;  }
		}

		public int ElementIndex
		{
			get { return _iElemListIndex;  }
		}

		public int ElementIndexNested
		{
			get { return _iElemListIndexNested; }
		}

		/// <summary>
		/// Index über alle Elemente (im Gegensatz zu _iElemListIndex), -1 wenn nicht gesetzt
		/// </summary>
		public int ElementIndexAll
		{
			get
			{
				return _iElemListIndexZeroBasedAll;
			}

			set
			{
				this._iElemListIndexZeroBasedAll = value;
			}
		}

        /// <summary>
        /// Data structure to hold the index in the visualiuation and
        /// but it can override this with an ID, which could simplify the visu-task-code.
        /// </summary>
		public VisualElemIndexOrID ElementIndexOrID
		{
			// Precedence, lowest to highest: list index, then ElementIndexAll if set, then the
			// element id when it implements IVisualElem6; _iElemIndex never takes the id.
			get
            {
                VisualElemIndexOrID ret = new VisualElemIndexOrID();

                ret._iElemIndex = this._iElemListIndex;
                int iFoundListIndex = this._iElemListIndex;
				
				if (this._iElemListIndexZeroBasedAll != -1)
				{
					//if set, it overwrides the list index
					iFoundListIndex = this._iElemListIndexZeroBasedAll;
                    ret._iElemIndex = this._iElemListIndexZeroBasedAll;
				}
				
				if (this._element != null)
				{
					// the id of the element overrides the index
					if (this._element is PELTELOR.ElreVia.VisualElem.IVisualElem6)
						iFoundListIndex = ((PELTELOR.ElreVia.VisualElem.IVisualElem6) this._element).Id;
				}

                ret._iElemIndexOrID = iFoundListIndex;

                return ret;
            }
		}
	}
}
