/*
 * Builds a warning section whose header, message and picture visibility are chosen by the caller
 * at construction and kept in read-only fields, so the same class can show different
 * security-related description warnings.
 */
using System.Windows.Forms;
using Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;

namespace Lanrovel.Gui.Information.WarningSections;

public class SecurityProblemDescriptionSection : IWarningSection
{
    private readonly string _header;
    private readonly string _warningMessage;
    private readonly bool _showPicture;

    public SecurityProblemDescriptionSection(string header, string message, bool showPicture)
    {
        _header = header;
        _warningMessage = message;
        _showPicture = showPicture;
    }

    public Control CreateSectionControl()
    {
        var section = new Section();
        section.SetHeader(_header);
        section.AddWarningMessage(_warningMessage);
        section.isPictureVisible = _showPicture;

        return new DeviceDescriptionWarningControl(section);
    }
}
