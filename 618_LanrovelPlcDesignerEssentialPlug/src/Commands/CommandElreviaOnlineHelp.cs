/*
 * Registers a command in the help category that starts the online help homepage, choosing the
 * German site when the current UI language is German. The command takes no batch arguments, is
 * always enabled, has no icons, and uses the same resource text for its name, description and
 * tooltip.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Lanrovel.PlcDesigner.Essential.Plugin.Properties;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Commands
{
  [TypeGuid("{CFA198A9-C813-4F65-B995-2F57FB258E6D}")]
  internal class CommandElreviaOnlineHelp : IStandardCommand
  {
    private static readonly string[] BATCH_COMMAND = { "help", "Elrevia OnlineHelp" };

    private static readonly String ELREVIA_ONLINEHELP_HOMEPAGE_GER = "https://de.helpme-elrevia.com/";
    private static readonly String ELREVIA_ONLINEHELP_HOMEPAGE = "https://helpme-elrevia.com/";

    private static readonly Guid GUID_HELPCOMMANDCATEGORY = new Guid("{AB91AD5B-A221-457b-B0A7-04DEC62342CB}");

    public CommandElreviaOnlineHelp()
    {
    }

    public String[] CreateBatchArguments()
    {
      return new String[] { };
    }

    public void AddedToUI()
    {
    }

    public String[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    public Guid Category
    {
      get { return GUID_HELPCOMMANDCATEGORY; }
    }

    public String Description
    {
      get { return Resources.ElreviaOnlineHelp; }
    }

    public Boolean Enabled
    {
      get { return true; }
    }

    public void ExecuteBatch(String[] arguments)
    {
      // Only the two-letter language code is compared, so every German culture, such as de-DE,
      // de-AT or de-CH, gets the German homepage. Every other language gets the default one.
      Process.Start(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? ELREVIA_ONLINEHELP_HOMEPAGE_GER : ELREVIA_ONLINEHELP_HOMEPAGE);
    }

    public Boolean IsVisible(Boolean bContextMenu)
    {
      // The command is hidden in context menus and shown in every other place it is offered.
      if (bContextMenu)
      {
        return false;
      }

      return true;
    }

    public Icon LargeIcon
    {
      get { return null; }
    }

    public String Name
    {
      get { return Resources.ElreviaOnlineHelp; }
    }

    public void RemovedFromUI()
    {
    }

    public Icon SmallIcon
    {
      get { return null; }
    }

    public String ToolTipText
    {
      get { return Resources.ElreviaOnlineHelp; }
    }
  }
}
