/*
 * Carries a name, a certificate collection and a UTC time stamp, all settable, plus a read-only
 * flag for concurrent use.
 */
namespace ELREVIA.ProjectFormat.Engine
{
  using System;
  using System.Security.Cryptography.X509Certificates;
  using PELTELOR.ElreVia.Core.Components;

  [ReleasedInterface()]
  public interface IProjectVerificationInformation
  {
    string Name { get; set; }
    X509Certificate2Collection Certs { get; set; }
    DateTime TimeStampUtc { get; set; }

    bool IsConcurrentlyUsed { get; }
  }
}
