/*
 * Exposes HTML5 element signing to scripts by passing an Html5Control's Ident to a signing service
 * obtained from APEnvironment on each call; Verify discards the returned signature info.
 */
namespace PELTELOR.ElreVia.ScriptDriverVisualization
{
  using PELTELOR.ElreVia.VisualElemRepository;

#pragma warning disable 1591

  public class VisualElementSigning
  {
    public void Sign(Html5Control html5Control, string stThumbprint, string stTimestampingServerURL = null)
    {
      APEnvironment.CreateVisualElementSigning().SignHtml5Control(html5Control.Ident, stThumbprint, stTimestampingServerURL);
    }

    public VerificationResult Verify(Html5Control html5Control)
    {
      ISignatureInfo info;
      return APEnvironment.CreateVisualElementSigning().VerifyHtml5Control(html5Control.Ident, out info);
    }
  }
#pragma warning restore 1591
}
