/*
 * Contract for a step that is given a StringBuilder and reports whether the first token was
 * replaced.
 */
using System.Text;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation.Placeholder
{
    interface ITokenProcessing
    {
        void Perform(StringBuilder sb, out bool bFirstTokenReplaced);
    }
}
