/*
 * Plain data holder pairing a display label with a string value for one certificate detail row.
 */
namespace Lanrovel.Engineering.Certificates.Gui.ViewModels
{
    public class CertificateProperty
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
