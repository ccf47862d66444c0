using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    /// <summary>
    /// Object which wraps a PELTELOR.ElreVia.Core.Plugin.Messages.Message object
    /// </summary>
    [ReleasedInterface]
    public interface IScriptMessage {
        /// <summary>
        /// Project of the message.
        /// </summary>
        IExtendedObject<IScriptProject> project {
            // Project the message belongs to.
            get;
        }
        
	    /// <summary>
	    /// Object the message points to; it may be absent for project-level messages.
	    /// </summary>
	    IExtendedObject<IScriptObject> @object {
            get;
        }

        /// <summary>
        /// Location inside the object, read together with position_offset and length.
        /// </summary>
        long position {
            get;
        }

        /// <summary>
        /// Readable form of position.
        /// </summary>
        string position_text {
            get;
        }

        /// <summary>
        /// Offset added to position.
        /// </summary>
        short position_offset {
            get;
        }

        /// <summary>
        /// Length of the marked span.
        /// </summary>
        short length {
            get;
        }
        /// <summary>
        /// Log text as shown in message window.
        /// </summary>
        string text {
            get;
        }

        /// <summary>
        /// Severity level of the message.
        /// </summary>
        Severity severity {
            get;
        }

        /// <summary>
        /// Color of log text.
        /// </summary>
        Color FontColor  {
            // Color of the message text.
            get;
        }
        
        /// <summary>
        /// Check this before calling call_details_handler.
        /// </summary>
        bool has_details_handler
        {
            get;
        }
        
        /// <summary>
        /// Show the message in detail.
        /// </summary>
        void call_details_handler();

        /// <summary>
        /// Icon (16x16 pixels,16 bit) shown in the message window.
        /// </summary>
        System.Drawing.Icon icon {
            // 16x16 icon shown next to the message.
            get;
        }
        
        /// <summary>
        /// Null when the message has no number.
        /// </summary>
        uint? number {
            get;
        }

        /// <summary>
        /// Shown ahead of number in the message window.
        /// </summary>
        string prefix{
            get;
        }
    }
}
