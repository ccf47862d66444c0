using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace Lanrovel.PlcDesigner.ComponentDirectory.Plugin
{
    /// <summary>   
    /// Class for the compiler messages.
    /// </summary>
    [TypeGuid("{BF2E7B34-D7A4-4430-8005-BB2E3CBC5F29}")]
    public class CompilerMessage : IMessage
    {
        /// <summary>   
        /// Store the message text value.
        /// </summary>
        private readonly string stMessage;

        /// <summary>   
        /// Store the message severity (information, warning or error).
        /// </summary>
        private readonly Severity severity;

        /// <summary>   
        /// Store the message object.
        /// </summary>
        private readonly Guid objectGuid = Guid.Empty;

        /// <summary>   
        /// Initializes a new instance of the <see cref="CompilerMessage"/> class.
        /// </summary>
        /// 
        /// <param name="stMessage"> Specifies the message text. </param>
        /// <param name="severity"> Specifies the message severity (information, warning or error). </param>
        public CompilerMessage(string stMessage, Severity severity)
        {
            // Without an object GUID the message keeps Guid.Empty and is not tied to a project
            // object.
            this.stMessage = stMessage;
            this.severity = severity;
        }

        /// <summary>   
        /// Initializes a new instance of the <see cref="CompilerMessage"/> class.
        /// </summary>
        /// 
        /// <param name="stMessage"> Specifies the message text. </param>
        /// <param name="severity"> Specifies the message severity (information, warning or error). </param>
        /// <param name="objectGuid"> Specifies the message object. </param>
        public CompilerMessage(string stMessage, Severity severity, Guid objectGuid)
        {
            // The GUID is kept so the message can point at the object it concerns.
            this.stMessage = stMessage;
            this.severity = severity;
            this.objectGuid = objectGuid;
        }

        /// <summary>   
        /// Gets the project handle 
        /// </summary>
        ///
        /// <value> -1  </value>
        public int ProjectHandle => -1;

        /// <summary>   
        /// Gets the object guid.
        /// </summary>
        ///
        /// <value> The object guid.  </value>
        public Guid ObjectGuid => this.objectGuid;
        /// <summary>   
        /// Gets the message position in the code area.
        /// </summary>
        ///
        /// <value> 0  </value>
        public long Position => 0;

        /// <summary>   
        /// Gets the message position offset in the error line.
        /// </summary>
        ///
        /// <value> 0  </value>
        public short PositionOffset => 0;

        /// <summary>   
        /// Gets the message text length.
        /// </summary>
        ///
        /// <value>0</value>
        public short Length => 0;

        /// <summary>   
        /// Gets the message text.
        /// </summary>
        ///
        /// <value> The stored message text.  </value>
        public string Text => this.stMessage;

        /// <summary>   
        /// Gets the message severity.
        /// </summary>
        ///
        /// <value><see cref="Severity.Information"/>, <see cref="Severity.Warning"/> or <see cref="Severity.Error"/>.</value>
        public Severity Severity => this.severity;
    }
}
