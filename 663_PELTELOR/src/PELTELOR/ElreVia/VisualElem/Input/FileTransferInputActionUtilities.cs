/*
 * Helpers shared by the transfer providers: one classifies a name expression as a string literal,
 * and the other decides whether the additional init and get code applies.
 */
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElem.Input
{
    /// <summary>
    /// Utilityklasse mit Hilfsmethoden
    /// </summary>
    internal static class FileTransferInputActionUtilities
    {
        /// <summary>
        /// Only the leading quote is checked, and a null expression throws.
        /// </summary>
        internal static bool IsStringLiteral(string expression)
        {
            return expression.StartsWith("'");
        }

        /// <summary>
        /// Only VisuToPlc passes; a null element is then accepted, and otherwise the TypeName must
        /// be one of the five listed element types.
        /// </summary>
        internal static bool IsAdditionalConditionOK(TransferDirection direction, IVisualElem elem)
        {
            bool isAdditionalConditionOK = true;
            if (!(direction == TransferDirection.VisuToPlc)) { isAdditionalConditionOK = false; }
            if ((isAdditionalConditionOK && elem != null) &&
                !elem.TypeName.Equals("VisuFbElemButton") &&
                !elem.TypeName.Equals("VisuFbElemImage") &&
                !elem.TypeName.Equals("VisuFbElemPolygon") &&
                !elem.TypeName.Equals("VisuFbElemSimple") &&
                !elem.TypeName.Equals("VisuFbElemInvisibleInput"))
            {
                isAdditionalConditionOK = false;
            }
            return isAdditionalConditionOK;
        }
    }
}
