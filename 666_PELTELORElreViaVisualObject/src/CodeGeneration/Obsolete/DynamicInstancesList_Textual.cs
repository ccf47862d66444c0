/*
 * Resolves a pointer type node to the IEC expression of its dynamic instance. It looks up the
 * node's pointer entry and then the entry's type. A type with more than one instance is addressed
 * as an array element, for example "T[2]". A single instance uses the plain name. Null is returned
 * whenever the node or a lookup result is null.
 */
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    class DynamicInstancesList_Textual : DynamicInstancesList_Base
    {
        internal DynamicInstancesList_Textual(CodeGenContext cgContext, ComplexElementInitialization_Base complexElementInit)
            : base(cgContext, complexElementInit)
        {
        }

        public string GetInstance(IPointerTypeNode node)
        {
            if (node == null)
                return null;

            PointerNodeEntry pn = _pointerNodes[node];
            if (pn == null)
                return null;

            TypeEntry typeEntry = _typeEntries[pn.type];
            if (typeEntry == null)
                return null;

            if (typeEntry.count > 1)
                return string.Format("{0}[{1}]", typeEntry.name, pn.index);
            else
                return typeEntry.name;
        }
    }
}
