using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
  /// <summary>
  /// Treats one controller variable as a parameter by reusing the function-block template with a
  /// single-entry variable map.
  /// </summary>
  internal class LanrovelParamVar
    : LanrovelParamTemplate
  {
    public ushort Index { get; private set; }

    public LanrovelParamVar (ICompileContext compileContext, ISignature signature, IVariable variable)
      : base (compileContext, signature, null)
    {
      // The base receives null for its variables, so this dictionary holds only the given
      // variable, keyed by its name.
      this.allVariablesOfFB = new Dictionary<string, IVariable> {{variable.Name, variable}};
    }

    #region Fehlerkapselung

    /// <summary>
    /// Führt die Prüfung auf die Attribute durch, welche nicht in der Meta-Daten Datei definiert sind.
    /// </summary>
    /// <param name="attributeName">In der LXD-Datei vorhanden Attribut-Bezeichnung</param>
    /// <param name="strValue">Wert des Attributes als String</param>
    /// <param name="nvp">Das Attribut als NameValue-Paar</param>
    /// <param name="errorMessage">Ausgabe der gefundenen Fehlermeldung</param>
    /// <returns>Prüfung bestanden</returns>
    protected override bool CheckOtherAttributes (string attributeName, string strValue, LxdGeneratorHelpFunctions.NameValuePair nvp, ref string errorMessage)
    {
      if (attributeName == "INDEX")
      {
        ushort indexNew;
        // The value must parse as an unsigned 16-bit number (0 to 65535); negatives, overflow and
        // non-numeric text fail.
        if (ushort.TryParse (strValue, out indexNew))
          Index = indexNew;
        else
        {
          errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage (nvp, ResourceLxd.LxdErrorParseValue);
          return false;
        }

        return true;
      }
      // Attributes other than INDEX pass unchecked here.
      return true;
    }

    #endregion
  }
}
