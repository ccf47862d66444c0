#region Using

using System;
using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    /// <summary>
    /// Values are single bits so they can be combined with bitwise OR; None (0) means no prompt
    /// handling at all, and new members need an unused bit.
    /// </summary>
    [Flags]
    public enum PromptHandling {
        /// <summary>
        /// Prompt shouldn't be handled, ie. shouldn't be forwarded, logged, etc. to an output window. 
        /// </summary>
        [ReleasedEnumMember]
        None = 0x0,
        /// <summary>
        /// Provides the functionality of the property <seealso cref="ISimpleScriptEngine2.PromptsList"/>
        /// to notify programmer of progress while executing a script, delegates to the internal
        /// instance of Python's system property stdout.;
        /// </summary>
        [ReleasedEnumMember]
        ForwardSimplePrompts = 0x1,
        /// <summary>
        /// Logs the prompts to the current application's message window.
        /// </summary>
        [ReleasedEnumMember]
        LogSimplePrompts = 0x2,
        /// <summary>
        /// Enables the Python function "print" to output to the prompt area without further
        /// need of flushing.
        /// </summary>
        [ReleasedEnumMember]
        EnableTextPrompts = 0x4,
        /// <summary>
        /// Separate bit from the simple and text prompt flags, so script prompt processing can be
        /// switched on or off independently of them.
        /// </summary>
        [ReleasedEnumMember]
        ProcessScriptPrompts = 0x8,
        /// <summary>
        /// Renders the message keys within the message window if a message catalog is used.
        /// </summary>
        [ReleasedEnumMember]
        LogMessageKeys = 0x10,
    }

    /// <summary>
    /// Member values are implicit and sequential from none = 0, so inserting or reordering members
    /// renumbers every member after it.
    /// </summary>
    [VersionHint("3.5.12.10")]
    public enum SpecialPouType {
        [ReleasedEnumMember]
        none = 0,
        [ReleasedEnumMember]
        check_bounds,
        [ReleasedEnumMember]
        check_pointer,
        [ReleasedEnumMember]
        check_range_unsigned,
        [ReleasedEnumMember]
        check_range_signed,
        [ReleasedEnumMember]
        check_div_real_64,
        [ReleasedEnumMember]
        check_div_real_32,
        [ReleasedEnumMember]
        check_div_int_64,
        [ReleasedEnumMember]
        check_div_int_32,
        [ReleasedEnumMember]
        check_l_range_unsigned,
        [ReleasedEnumMember]
        check_l_range_signed,
    }
}
