using System;

namespace Lanrovel.Services.HelpManager.ParameterHints
{
    /// <summary>
    /// Service for the display of Inline hints and inline help &amp; turtorials in parameter tree
    /// </summary>
    public interface IHelpManagerParameterHints
    {

        /// <summary>
        /// Closes Parameter related hint balloon(s)
        /// </summary>
        void CloseParameterHintHelp();

        /// <summary>
        /// Occurs when Help-Screen for Parameter should be shown
        /// </summary>
        event EventHandler<HelpParmeterEventArgs> ShowParameterHelp;

        /// <summary>
        /// Occurs when Editorvalue is changed and so the help does 
        /// </summary>
        event EventHandler<HelpParmeterEventArgs> UpdateParameterHelp;


        /// <summary>
        /// Occurs when mouse is moved
        /// </summary>
        event EventHandler<EventArgs> CloseParameterHelp;
    }
}
