using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElemRepository;

/// <summary>
/// Contains translation routines for translation of element names into the current language
/// </summary>
namespace PELTELOR.ElreVia.VisualEditor
{
	#region ElementTranslationHelper

	/// <summary>
	/// Helper class for getting localization information of visual elements
	/// </summary>
	static internal class ElementTranslationHelper
	{
        /// <summary>
        /// Convenience overload for callers that need only the display text; the canonical name is
        /// discarded.
        /// </summary>
        static public string GetLocalizedSubElementName(IVisualElementIdentification elemIdent, int iIndex)
        {
            string stSubElementName;
            return GetLocalizedSubElementName(elemIdent, iIndex, out stSubElementName);
        }

        /// <summary>
        /// Returns the translated name of the sub element.
        /// </summary>
        /// <param name="elemIdent">the information about the element type</param>
        /// <param name="iIndex">the index of the sube element within the element</param>
        /// <param name="stCanonicalName">the non accurated element name. Used for reference counter display in repository</param>
        /// <returns>Translated name for a sub element of the visu element</returns>
        static public string GetLocalizedSubElementName(IVisualElementIdentification elemIdent, int iIndex, out string stCanonicalName)
        {
            if (elemIdent == null)
            {
                throw new ArgumentNullException("elemIdent");
            }

            // Checked in debug builds only; in release an index past the end throws
            // IndexOutOfRangeException on the array access below.
            System.Diagnostics.Debug.Assert(iIndex < elemIdent.SubElementTypes.Length);

            // The return value and the out parameter both start as the raw sub element type name.
            string stCanonicalElemName = stCanonicalName = elemIdent.SubElementTypes[iIndex];
            string stLocalizedName;

            // The out value takes the table text when the raw name is a key, e.g. "VISU_ST_CIRCLE"
            // becomes "Ellipse". Unknown names keep the raw name.
            if (s_dictEnum2Name.TryGetValue(stCanonicalName, out stLocalizedName))
            {
                // translate common element types
                stCanonicalName = stLocalizedName;
            }

            // Without IVisualElementIdentification6 the raw type name is returned even when the
            // table has a text for it.
            IVisualElementIdentification6 elemIdent6 = elemIdent as IVisualElementIdentification6;
            if (elemIdent6 != null)
            {
                System.Diagnostics.Debug.Assert(iIndex < elemIdent6.LocalizedSubElementTypes.Length);

                stLocalizedName = elemIdent6.LocalizedSubElementTypes[iIndex];

                // A localized text equal to the raw type name counts as untranslated, so the table
                // text is returned instead. For example, "VISU_PT_POLYLINE" returns "Polyline".
                if (stLocalizedName != stCanonicalElemName)
                {
                    // return the translated name
                    stCanonicalElemName = stLocalizedName;
                }
                else
                {
                    // return the name from the command's table
                    stCanonicalElemName = stCanonicalName;
                }
            }
            return stCanonicalElemName;
        }

        /// <summary>
        /// Convenience overload for callers that need only the display text.
        /// </summary>
        static public string GetLocalizedElementName(IVisualElementIdentification elemIdent)
        {
            string stCanonicalName;
            return GetLocalizedElementName(elemIdent, out stCanonicalName);
        }
		/// <summary>
		/// Returns the translated name of the visu element.
		/// </summary>
		/// <param name="elemIdent">the information about the element type</param>
		/// <param name="stCanonicalName">the non translated element name</param>
		/// <returns>Translated name of the visu element</returns>
        static public string GetLocalizedElementName(IVisualElementIdentification elemIdent, out string stCanonicalName)
		{
			if (elemIdent == null)
			{
				throw new ArgumentNullException("elemIdent");
			}

            IVisualElementIdentification6 elemIdent6 = elemIdent as IVisualElementIdentification6;

            // The out parameter always gets Name. The return value is replaced by LocalizedName
            // for IVisualElementIdentification6, and that value is not checked for null or empty.
            string stCanonicalElemName = stCanonicalName = elemIdent.Name;

            // translate into the local language
            if (elemIdent6 != null)
            {
                stCanonicalElemName = elemIdent6.LocalizedName;
            }
            return stCanonicalElemName;
		}
       
        #region Mapping of common element type names to the localized true type names

        /// <summary>
        /// Mapping of common visu element type names into its localized text.
        /// </summary>
        /// <remarks>
        /// As long as not all visu element properties provided a localized element type names these texts will be taken.
        /// The key string is the canonical type name which is in general the command name. It consists of the command
        /// source filename and the command name itself.
        /// </remarks>
        static private Dictionary<string, string> s_dictEnum2Name;
		
        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each key may appear only once or the type
        /// initializer fails. Keys are compared case-sensitively.
        /// </summary>
        static ElementTranslationHelper()
        {
            s_dictEnum2Name = new Dictionary<string, string>();

            s_dictEnum2Name.Add("VISU_ST_RECTANGLE", "Rectangle");
            s_dictEnum2Name.Add("VISU_ST_ROUNDRECT", "Rounded Rectangle");
            s_dictEnum2Name.Add("VISU_ST_CIRCLE", "Ellipse");
            s_dictEnum2Name.Add("VISU_PT_POLYGON", "Polygon");
            s_dictEnum2Name.Add("VISU_PT_POLYLINE", "Polyline");
            s_dictEnum2Name.Add("VISU_PT_POLYBEZIERS", "Curve");
        }
        #endregion
	}

	#endregion

}
