using ELREVIA.PLCopenXMLCommon;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// Small helper class that allows the static access to various helper methods
    /// </summary>
    static internal class NWLImportCommon
    {
        /// <summary>
        /// Determines whether the given graphics object block has the signature EN.
        /// </summary>
        /// <param name="gob">The graphics object base.</param>
        /// <returns>
        ///   <c>true</c> if the given graphics object block has the signature EN; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasSignatureEN(GraphicalObjectBase gob)
        {
            // A missing entry is read as null here, so absence means the enable input is the
            // built-in one.
            return (gob.AddData != null) && gob.AddData["http://www.3s-software.com/plcopenxml/signature_en"] != null;
        }

        /// <summary>
        /// Determines whether the given graphics object block has the signature ENO.
        /// </summary>
        /// <param name="gob">The graphics object base.</param>
        /// <returns>
        ///   <c>true</c> if the given graphics object block has the signature ENO; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasSignatureENO(GraphicalObjectBase gob)
        {
            return (gob.AddData != null) && gob.AddData["http://www.3s-software.com/plcopenxml/signature_eno"] != null;
        }

        /// <summary>
        /// Decides whether to add an EN demux (built-in enable) to <paramref name="ibtb"/> or not.
        /// </summary>
        /// <param name="ibtb">The ibtb of the given object</param>
        /// <param name="block">The block to import from.</param>
        /// <param name="inAndInOutVariables">The in and in out variables.</param>
        public static void MayBeAddEn(IBoxTreeBox8 ibtb, GraphicalObjectBase block, List<AbstractBoxVariable> inAndInOutVariables)
        {
            // Only a first input named EN, compared without case, can be the built-in enable;
            // otherwise En is left unchanged.
            if (inAndInOutVariables.Count > 0 && inAndInOutVariables[0].FormalParameter.Equals("EN", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // A second EN input means the signature declares one of its own, so the first is
                // taken as the built-in.
                if (inAndInOutVariables.Count(x => x.FormalParameter.Equals("EN", System.StringComparison.InvariantCultureIgnoreCase)) > 1)
                {
                    ibtb.En = true; // EN is probably an actual parameter name and not a built-in
                }
                else
                {
                    ibtb.En = !NWLImportCommon.HasSignatureEN(block);
                }
            }
        }
        
    /// <summary>
    /// Only adds a built-in Demux if no signature was exported or a second output variable with name ENO exists.
    /// </summary>
    /// <param name="ibtb">The ibtb.</param>
    /// <param name="block">The block.</param>
    /// <param name="outputVariables">The output variables.</param>
    public static bool MayBeAddEno(IBoxTreeBox8 ibtb, GraphicalObjectBase block, IList<BoxOutputVariable> outputVariables)
    {
        bool bAddEno = false;
        // Mirrors MayBeAddEn: the flag changes only when the first output is named ENO, and the
        // returned value matches what was assigned.
        if (outputVariables.Count > 0 && outputVariables[0].FormalParameter.Equals("ENO", System.StringComparison.InvariantCultureIgnoreCase))
        {
            if (outputVariables.Count(x => x.FormalParameter.Equals("ENO", System.StringComparison.InvariantCultureIgnoreCase)) > 1)
            {
                bAddEno = true; // probably the signature contains ENO and is not a built-in
            }
            else
            {
                bAddEno = !NWLImportCommon.HasSignatureENO(block);
            }
            ibtb.Eno = bAddEno;
        }
        return bAddEno;
    }	
    }
}
