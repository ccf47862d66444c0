/*
 * Contract for parameter hint help: it returns a parameter's hint as plain or RTF text, and offers
 * show, update and close calls alongside three events, two carrying HelpParmeterEventArgs and the
 * close event plain EventArgs.
 */
using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.HelpManager.Contracts.Services.ParameterHints
{
    [Service()]
    public interface IHelpManagerParameterHints
    {
        #region methods

        string GetText(IParameter parameter);
        string GetRtfText(IParameter parameter);

        void UpdateParameterHintHelp(IParameter parameter);
        void ShowParameterHintHelp(IParameter parameter);
        void CloseParameterHintHelp();
        #endregion

        #region events

        event EventHandler<HelpParmeterEventArgs> ShowParameterHelp;
        event EventHandler<HelpParmeterEventArgs> UpdateParameterHelp;
        event EventHandler<EventArgs> CloseParameterHelp;
        #endregion
    }
}
