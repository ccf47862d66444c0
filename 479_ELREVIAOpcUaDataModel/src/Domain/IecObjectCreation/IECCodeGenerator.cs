/*
 * Joins condition/action pairs into one IEC IF statement, opening the first branch with IF and
 * each later one with ELSIF.
 */
using System.Collections.Generic;
using System.Text;

namespace ELREVIA.OpcUaDataModel.Domain.IecObjectCreation
{
    internal static class IECCodeGenerator
    {
        public static string CreateIfStatementFromBranches(IEnumerable<(string Condition, string Actions)> branches)
        {
            StringBuilder builder = new StringBuilder();
            foreach ((string conditionText, string actions) in branches)
            {
                // The builder is empty only before the first branch, so its length decides the
                // keyword.
                if (builder.Length == 0)
                {
                    builder.Append("IF ");
                }
                else
                {
                    builder.Append("ELSIF ");
                }
                builder.Append(conditionText);
                builder.AppendLine(" THEN ");
                builder.AppendLine(actions);
            }

            // An empty sequence produces no END_IF, and the method returns an empty string.
            if (builder.Length > 0)
            {
                builder.AppendLine("END_IF");
            }

            return builder.ToString();
        }
    }
}
