/*
 * Reads single string values from named App.config sections and returns an empty string when the
 * section or key is absent. If reading throws, it shows an error box titled with the owning
 * program's caption and ends the process with exit code 2.
 */
using PELTELOR.ElreVia.Utilities;
using System;
using System.Configuration;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualTools
{
  internal class AppConfigAccess
  {
    public AppConfigAccess(ProgramBase programBase)
    {
      this.ProgramBase = programBase;
    }

      internal ProgramBase ProgramBase { get; }

    internal string GetConfigValue (string sectionName, string key)
    {
      try
      {
        // A missing section makes the 'as' cast yield null and a missing key makes the indexer
        // yield null, so both end as string.Empty and callers test for empty, not null.
        return (ConfigurationManager.GetSection(sectionName) as System.Collections.Specialized.NameValueCollection)?[key] ?? string.Empty;
      }
      catch (Exception ex)
      {
        MessageBox.Show(string.Format("Cannot read key '{0}' from section '{1}' in App.config file:\n\n{2}", (object) sectionName, (object) key, (object) ex.Message), this.ProgramBase.Caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        Environment.Exit(2);
      }
      return string.Empty;
    }
  }
}
