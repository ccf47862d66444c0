/*
 * Adds a Help-category command that shows the web satisfaction survey form through the WebSurvey
 * singleton. While WebSurvey reports the survey period as not over, the command is enabled and
 * visible outside context menus. Once the period is over it is both hidden and disabled, because
 * both properties read the flag on each access.
 */
using System;

using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin.Survey;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.Commands
{

    [PELTELOR.ElreVia.Core.Components.TypeGuid("{FE00A13E-DDB4-407E-A9D3-5813B35080A5}")]
    public class CommandWebSatisfactionSurvey : IStandardCommand
    {
        public string[] CreateBatchArguments()
        {
            // The command takes no batch arguments, so this array is empty.
            return new string[] { };
        }
        public void AddedToUI()
        {
        }

        public string[] BatchCommand => null;

        public Guid Category => HelpCommandCategoryGuid;

        private static readonly Guid HelpCommandCategoryGuid = new Guid("{ab91ad5b-a221-457b-b0a7-04dec62342cb}");
        public string Description => Resources.LanrovelSatisfactionSurvey;

        public bool Enabled => !WebSurvey.Instance.IsSurveyPeriodOver;

        public void ExecuteBatch(string[] arguments)
        {
            WebSurvey.Instance.ShowWebSurveyForm();
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && !WebSurvey.Instance.IsSurveyPeriodOver;
        }

        public Icon LargeIcon => null;

        public string Name => Resources.LanrovelSatisfactionSurvey;

        public void RemovedFromUI()
        {
        }

        public Icon SmallIcon => null;

        public string ToolTipText => Resources.LanrovelSatisfactionSurvey;
    }

}
