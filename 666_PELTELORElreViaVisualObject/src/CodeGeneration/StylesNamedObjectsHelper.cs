// StylesNamedObjectsHelper.cs

using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.VisualStyles;
using LM = PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Provides the identifiers of the named style objects
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{22CFBB41-EC0E-487C-A366-0BAE5150E673}")]
    public class StylesNamedObjectsHelperImpl : IStylesNamedObjectsHelper
    {
        public StylesNamedObjectsHelperImpl()
        {
        }

        /// <summary>
        /// Delegates to the static helper so both overloads build the same identifier.
        /// </summary>
        public string GetNamedObjectIdentifier(string stName, bool bQualified)
        {
            return StylesNamedObjectsHelper.GetNamedObjectIdentifier(stName, bQualified);
        }

        /// <summary>
        /// Always builds the unqualified identifier first. When qualified, it wraps that identifier
        /// in a component access on the GVLName variable, giving the expression form of
        /// "Visu__NamedStyles.&lt;identifier&gt;". Otherwise it returns a plain variable
        /// expression.
        /// </summary>
        public LM.IExpression2 GetNamedObjectIdentifier(LM.ILanguageModelBuilder lmbuilder, LM.IExprementPosition pos, string stName, bool bQualified)
        {
            LM.IExpression2 expr = null;
            string stIdentifier = StylesNamedObjectsHelper.GetNamedObjectIdentifier(stName, false);
            if (bQualified)
            {
                expr = lmbuilder.CreateCompoAccessExpression(pos, (LM.IExpression)lmbuilder.CreateVariableExpression(pos, StylesNamedObjectsHelper.GVLName), lmbuilder.CreateVariableExpression(pos, stIdentifier));
            }
            else
            {
                expr = lmbuilder.CreateVariableExpression(pos, stIdentifier);
            }
            return expr;
        }
    }

    internal static partial class StylesNamedObjectsHelper
    {
        private const string NamedObjectPrefix = "g__VisuStyle__NamedObject__";
        /// <summary>
        /// The qualifying prefix in GetNamedObjectIdentifier repeats this name with a dot appended,
        /// so the two must change together.
        /// </summary>
        internal const string GVLName = "Visu__NamedStyles";

        /// <summary>
        /// Example: stName "Blue" with bQualified true gives
        /// "Visu__NamedStyles.g__VisuStyle__NamedObject__" followed by EscapeIdent("Blue", false).
        /// A null or empty name is caught only by the debug assert, and a null one then throws at
        /// stName.Length.
        /// </summary>
        internal static string GetNamedObjectIdentifier(string stName, bool bQualified)
        {
            Debug.Assert(!string.IsNullOrEmpty(stName), "!string.IsNullOrEmpty(stName)");

            // The capacity is only an initial size; the builder grows as the prefixes are
            // appended.
            StringBuilder sb = new StringBuilder(stName.Length);
            if (bQualified)
            {
                sb.Append("Visu__NamedStyles.");
            }
            sb.Append(NamedObjectPrefix);
            sb.Append(Utilities.EscapeIdent(stName, false));
            return sb.ToString();
        }
    }
}
