/*
 * Builds one error text from the given message followed by the message of the exception and of
 * each inner exception, each ending in a line break, then trims both ends.
 */
using System;
using System.Text;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatOptDevices
{
    public static class Extensions
    {
        public static string GetFullErrorMessage(this Exception ex, string message)
        {
            StringBuilder builder = new StringBuilder(message);

            for (Exception current = ex; current != null; current = current.InnerException)
            {
                builder.AppendLine(current.Message);
            }

            return builder.ToString().Trim();
        }
    }
}
