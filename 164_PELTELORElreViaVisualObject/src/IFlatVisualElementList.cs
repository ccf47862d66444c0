using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface auf die Liste aller flachen visuellen Elemente eines visuellen Objektes. Diese Liste
    /// enth獪t zus刧zlich das visuelle Stamm-Element, das in der IVisualElemList-Liste aller
    /// visuellen Elemente, auf die das IVisualObject verweist, nicht enthalten ist.
    /// Nach dem Aufruf der Methode Initialize des IVisualObject kann die erzeugte Liste zwischen
    /// um 刡erungen der visuellen Strukturdaten wiederverwentet werden.
    /// </summary>
    [ReleasedInterface("VisualObject", null, null)]
    public interface IFlatVisualElementList : System.Collections.Generic.IEnumerable<IVisualElem>
    {
        /// <summary>
        /// Die Instanziierung der flachen Liste erfolgt hier nach dem Muster der Fabrik, die 
        /// den Fabrikprodukt-Interfaces verborgen bleibt. Die Methode wird normalerweise vom
        /// IVisualObject aufgerufen.
        /// </summary>
        /// <param name="elemList">Aus der 此er diesem hervorgehenden Struktur IVisualObject.ElemList</param>
        void Initialize(IVisualElemList elemList);
        /// <summary>Die Anzahl der enthaltenen visuellen Elemente</summary>
        int Count { get;}
        /// <summary>
        /// Indexer auf das visuelle Element an Position iIndex
        /// </summary>
        /// <returns>Das visuelle Element an der Position iIndex</returns>
        /// <param name="iIndex">Position im Bereich [0; Count)</param>
        /// <exception cref="IndexOutOfRangeException">iIndex au騍halb des genannten Bereiches.</exception> 
        IVisualElem this[int iIndex]
        {
            // Valid indexes run from 0 to Count minus 1, and the list also holds the root element
            // that IVisualElemList leaves out. So for a visual object with four listed elements,
            // Count is 5. Initialize must have been called first.
            get;
        }
    }
}
