/*
 * Three const message texts about unexpected monitoring expressions, tags and errors in forcing
 * and force-list reading; const values are built into each use site at compile time.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;


namespace PELTELOR.ElreVia.OnlineManager
{
  internal static class ForcingExceptionTexts {
    public const string UNEXPECTED_MONITORING_EXPRESSION = "Unexpected kind of Monitoring Expression to be updated by forcing service";
    public const string UNEXPECTED_ERROR_FORCELIST = "Unexpected error in force list reading";
    public const string UNEXPTECTED_TAG = "Unexpected tag in force list monitoring";
  };



}
