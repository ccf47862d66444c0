/*
 * Holds path and file-name helpers and the online help entry point for the visual tools. Path
 * checks normalize through Uri, so file URIs and plain paths compare alike, and lowercase for
 * case-insensitive comparison. The help routine first honours OEM customization switches read from
 * the engine. It then asks an online help service, whose GUID OEM customization can override, for
 * help on the focused controls, falling back to the homepage.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualTools
{
  internal static class VisualToolsUtilities
  {
    internal static readonly Guid GUID_ONLINEHELPSERVICE = new Guid("{EF0330CE-5108-4f66-BA7A-100F9D4AF87D}");

    /// <summary>
    /// A string that Uri rejects, such as a relative path, comes back unchanged and not lowercased.
    /// </summary>
    private static string NormalizePath (string stPath, bool bCaseInsensitive)
    {
      try
      {
        Uri uri = new Uri(stPath);
        stPath = uri.IsFile ? uri.LocalPath : stPath;
        if (bCaseInsensitive)
          stPath = stPath.ToLowerInvariant();
        return stPath;
      }
      catch
      {
        return stPath;
      }
    }

    internal static bool IsRelativePathBelow (
      string parentFolderAbsolute,
      string childFolderToCheckAbsolute)
    {
      if (parentFolderAbsolute == null)
        throw new ArgumentNullException("parentFolderAbsolute");
      if (childFolderToCheckAbsolute == null)
        throw new ArgumentNullException("childFolderToCheckAbsolute");
      // Compares backslash-separated segments, so "C:\Data" is below "c:\data\x" and equal to
      // itself, but not above "C:\Database", since segment "data" differs from "database".
      string[] strArray1 = VisualToolsUtilities.NormalizePath(parentFolderAbsolute, true).Split('\\');
      string[] strArray2 = VisualToolsUtilities.NormalizePath(childFolderToCheckAbsolute, true).Split('\\');
      if (strArray1.Length > strArray2.Length)
        return false;
      for (int index = 0; index < strArray1.Length; ++index)
      {
        if (strArray1[index] != strArray2[index])
          return false;
      }
      return true;
    }

    internal static string PreventMultipleExtensions (string fileName, Regex r)
    {
      Match match = r.Match(fileName);
      if (match.Success && match.Groups.Count > 1)
      {
        // Keeps the first capture of group 1 and removes the others from last to first, so the
        // indexes of earlier captures stay valid while later text is cut.
        for (int index = match.Groups[1].Captures.Count - 1; index >= 1; --index)
          fileName = fileName.Remove(match.Groups[1].Captures[index].Index, match.Groups[1].Captures[index].Length);
      }
      return fileName;
    }

    internal static bool ContextSensitiveOnlineHelp()
    {
      // A true ContextSensitiveOnlineHelp flag returns true at once, without showing help.
      if (SystemInstances.Engine is IEngine3 && ((IEngine3) SystemInstances.Engine).OEMCustomization.HasValue("Frame", "ContextSensitiveOnlineHelp") && ((IEngine3) SystemInstances.Engine).OEMCustomization.GetBoolValue("Frame", "ContextSensitiveOnlineHelp"))
        return true;
      if (SystemInstances.Engine is IEngine3 && ((IEngine3) SystemInstances.Engine).OEMCustomization.HasValue("Frame", "ContextSensitiveOnlineHelp2"))
      {
        // ContextSensitiveOnlineHelp2 forces the result with 1 or 2; 0 and any other value fall
        // through to the help service.
        switch (((IEngine3) SystemInstances.Engine).OEMCustomization.GetIntValue("Frame", "ContextSensitiveOnlineHelp2"))
        {
          case 0:
            break;
          case 1:
            return true;
          case 2:
            return false;
        }
      }
      IOnlineHelpService onlineHelpService = VisualToolsUtilities.CreateOnlineHelpService();
      System.Diagnostics.Debug.Assert(onlineHelpService != null);
      // The first pass calls HasContextSensitiveHelp with false and the second with true, so a
      // control that matches in the first pass wins over one matching only in the second.
      for (int index = 0; index < 2; ++index)
      {
        foreach (Control control in UIHelper.GetFocusedUiElements<object>())
        {
          if (onlineHelpService.HasContextSensitiveHelp((object) control, index == 1))
          {
            onlineHelpService.ShowContextSensitiveHelp((object) control);
            return true;
          }
        }
      }
      // With no match the homepage is shown, and the result is still true.
      onlineHelpService.ShowHomepage();
      return true;
    }

    internal static IOnlineHelpService CreateOnlineHelpService()
    {
      Guid guid = VisualToolsUtilities.GUID_ONLINEHELPSERVICE;
      // OEM customization can replace the default online help service GUID.
      if (SystemInstances.Engine is IEngine3 && ((IEngine3) SystemInstances.Engine).OEMCustomization.HasValue("Frame", "OnlineHelpService"))
        guid = (Guid) ((IEngine3) SystemInstances.Engine).OEMCustomization.GetValue("Frame", "OnlineHelpService");
      return ComponentManager.Singleton.CreateInstance<IOnlineHelpService>(guid);
    }
  }
}
