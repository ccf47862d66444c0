/*
 * Gives access to the compiler message category in the message storage and creates
 * LanrovelCompilerMessage instances from a text and a severity, optionally tied to an object GUID.
 */
using PELTELOR.ElreVia.Core.Messages;
using Lanrovel.PlcDesigner.Common;
using System.Linq;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// Finds the compiler message category and builds compiler messages of type
    /// LanrovelCompilerMessage.
    /// </summary>
    class LanrovelUtilitiesMessages : Lanrovel.PlcDesigner.Utilities.Contracts.ILanrovelUtilitiesMessages
    {
        private const string CompileMsgCategory = "CompilerMessageCategory";
        #region ILanrovelUtilitiesMessages Members

        public IMessageCategory GetMessageCompilerCategory()
        {
            // Matches by substring of the runtime type's full name, not by a type check. The first
            // matching category in storage order wins, and null comes back when none matches.
            return APEnvironment.MessageStorage.Categories.FirstOrDefault(msgCategory => msgCategory.GetType().FullName.Contains(CompileMsgCategory));
        }

        public IMessage CreateCompilerMessage(string stMessage, Severity severity)
        {
            return new LanrovelCompilerMessage(stMessage, severity);
        }

        public IMessage CreateCompilerMessage(string stMessage, Severity severity, System.Guid objectGuid)
        {
            return new LanrovelCompilerMessage(stMessage, severity, objectGuid);
        }

        #endregion
    }
}
