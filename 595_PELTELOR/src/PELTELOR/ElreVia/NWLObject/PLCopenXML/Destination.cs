/*
 * Pairs a graphical object with an input index; the constructor sets both once, and they cannot
 * change afterward.
 */
using ELREVIA.PLCopenXMLCommon;
using System;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    class Destination
    {
        public GraphicalObjectBase Object { get; }
        public Int32 InputIndex { get; }

        /// <summary>
        /// Stores both arguments as given, with no null or range check.
        /// </summary>
        public Destination(GraphicalObjectBase gob, Int32 inputIndex)
        {
            this.Object = gob;
            this.InputIndex = inputIndex;
        }
    }
}
