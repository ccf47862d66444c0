/*
 * Checks two things. CertificateInfo must read a certificate's subject, issuer, thumbprint, expiry
 * and private key. The trust window's view model must show those values as rows and raise
 * PropertyChanged only when the trust choice really changes. Each test builds its own certificate
 * from the embedded PKCS#12 bundle, so no state passes between them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Lanrovel.Engineering.Certificates.Contracts;
using Lanrovel.Engineering.Certificates.Gui.ViewModels;
using Xunit;

public class CertificateTests
{
    // Self-signed "CN=Drive Server" certificate with its key (PKCS#12, empty password), made with
    // openssl, since Mono has no CertificateRequest to make one here.
    private const string Pfx =
        "MIIGPgIBAzCCBgQGCSqGSIb3DQEHAaCCBfUEggXxMIIF7TCCAscGCSqGSIb3DQEHBqCCArgwggK0AgEAMIICrQYJKoZIhvcNAQcB" +
        "MBwGCiqGSIb3DQEMAQMwDgQI2rxWnfNOUQUCAggAgIICgEDKSJIvgBoUGufPc/Q6dvvVYzGSzIdYCqHqNoqW5cn/wa05Q+VuGLzR" +
        "aC3QsdfldzhgYIPWjTeJnEpMp3u+dZLUJkmgikMy+1CkoUsyoHxYik6B6I4y//O7hrQDJE/rkGPy49Ny+Tl01/3BsZXNt2fC1UhD" +
        "hwOH5DE3IPxkno/09DyRk4hvuZkpbvZOQsc2or4GtF2hCl8I5SlzD3/iR1d+kXSZrxqgS0ejFL5eS/umjC+7rTNhfXYgTRX2Ll29" +
        "GZ2xeW38zwrAfoIGXr6+JvXrNgsQdpja4rgG6aTurqpnpnyb+9/Cy2PFdImILqltgVfxmvObf/2YLV0UVziV1X9ERy+5ZFURLpv+" +
        "SCJqJL8aRembGse5D34BBsYsmml6c+BGlZuFOlrJgC9cp9kUGi/PflvVW0qbe45I2Sm68+ijzrOTlOygiiC90vRg6+/PzVEgKloE" +
        "PsewAUUcYzrciyE24A+8TEjXdXjEHIXQiuzUhyF9vQ1wYhUZDrDzGjFM9Rvx26l79Ol9Jsb9vu1d4XOkO4Hcu9AZbxnNn7IzGl0e" +
        "NB407q1tuvtb/1jIb79k4hGxxjl7NfkN1VBxDOX/YZIpLmMeo2SLXcEi5vV4pqkfRvHXtksz/RgeVJbpTNTDIgylqBSX2xcq+Ypz" +
        "Xw7snkkpaQCsDiZQraPPDsZ3sUg403J9NAoSUxSCIPSrZH09h5zfP6wtIVlJmi+InfeL/3GkUzc/7QYcw+zazZau3PlBNle+aer2" +
        "qXx6JNzsZnoIcPX91XtqDYpcr4gSUBXlk4ZrHUOeuekwme180AuC+NJbJBIonEME6LmpRJdZ17qUedVdR70y3uBzqiaAo11WRsww" +
        "ggMeBgkqhkiG9w0BBwGgggMPBIIDCzCCAwcwggMDBgsqhkiG9w0BDAoBAqCCAqYwggKiMBwGCiqGSIb3DQEMAQMwDgQIHzyByWdk" +
        "zrYCAggABIICgP2VtfIhCrc7LkMxdhA/ntK9EC88FDZrSqIHmBH1kF4OXEzIDtLttpcojZFP757XuKLHKkYXllEbYW/tkvrdQ5v6" +
        "mXMTj5xZoRqNT+3F2sbhkOELT5N0g2t/LjUY4WiI3ShcaHpJSBXJNZpW8mZp45q4PTixnhDQad/qa7WDFnT0r4mutRdtDGNTbAou" +
        "mvmNJsGWAJEey8Tcr/xALtXttquqgfY20eNsuril2hd8n7vrUPjocjsm2bV7u6IJ1RfYG6CvZh13U9J3ObIWBNzAaVWIue+FHHo5" +
        "yRIBy4EZPiJvtREQQQEAlcL1hh589zq3wo4xeulHYQ7l6lJPC7qmpOe0t/FT2CXYeEvWzvSCFD6LquQaQghveHd+Q9TNewTnl9zh" +
        "w7iq/8l/sahgXqUWbQGVEdJojmlmVdqXoSrNPGPJNAsge3vKdUEaJNhjxiMhQhMr1SG9HyWS8vIMEg8Gx8VDFnsB3KUv7pxhAobb" +
        "S1QC0YtGnELIhnwsg7CeOTVcbQwsYiCv7CgRsrawFMHV2DsUL4SgHdSgumE0HY9TMQ65eVn9vV/AOujN4KOVxRssyr6jfWhiwmMO" +
        "3wNSjuLQwovQqQgEAcB5sa5eVpp4o6cissJposJ9t5KvvoQKic8sNmn+wSemwtx2NmiOAlroOkT1wFqvivtEvGHE8PTf24/Sc7du" +
        "/0Laz8+bhKzfmM8/l0ZTbbvJ02NLCKfGEY9fBgLBCjvOoM+EQdDAIKuUpjVhYtIeVG3UjdMOexy1S6GoTfUgjOH7ig9TVC3FYYaQ" +
        "/clibRfsP5HT+DKW482b25X0Q/dxK+Fq1xP56alJu9lDnqIc2dF8jAkMHU1xg+fRK18xSjAjBgkqhkiG9w0BCRQxFh4UAEQAcgBp" +
        "AHYAZQAgAGMAZQByAHQwIwYJKoZIhvcNAQkVMRYEFFQ4pOJVDAbJyG2VgPacKoJhjlKEMDEwITAJBgUrDgMCGgUABBRDrYnJLqo9" +
        "6luSuI7GEEinG9Q6QQQI4ykSnMdwBEwCAggA";

    /// <summary>
    /// Each call parses the bundle anew, so every test works on its own instance. The bundle
    /// carries the key, which is why HasPrivateKey is expected to be true. The Exportable flag
    /// marks that key as exportable.
    /// </summary>
    private static X509Certificate2 MakeCertificate() => new X509Certificate2(Convert.FromBase64String(Pfx), "", X509KeyStorageFlags.Exportable);

    [Fact]
    public void CertificateInfoReadsNamesDatesThumbprintAndKey()
    {
        var certificate = MakeCertificate();
        // This constructor takes a store named "My" along with the certificate. The info carries
        // that store, and its DisplayName is checked last.
        var info = new CertificateInfo(new CertificateStoreInfo("My"), certificate);

        // The certificate is self-signed, so subject and issuer give the same name. The expected
        // value is the bare common name, without the "CN=" prefix.
        Assert.Equal("Drive Server", info.IssuedFor);
        Assert.Equal("Drive Server", info.IssuedBy);
        // Thumbprint and expiry must come through unchanged from the X509Certificate2 they were
        // read from.
        Assert.Equal(certificate.Thumbprint, info.Thumbprint);
        Assert.Equal(certificate.NotAfter, info.ValidUntil);
        Assert.True(info.HasPrivateKey);
        Assert.Equal("My", info.StoreInfo.DisplayName);
    }

    [Fact]
    public void TrustWindowListsTheCertificateAndAnnouncesOnlyChangedChoices()
    {
        // Unlike the first test, this overload takes no store.
        var info = new CertificateInfo(MakeCertificate());
        var viewModel = new CertificateTrustWindowViewModel(info);
        var changed = new List<string>();
        ((INotifyPropertyChanged)viewModel).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

        var rows = viewModel.CertificateProperties.ToList();
        // The rows come in this fixed order, which is why index 4 is expected to hold the
        // thumbprint.
        Assert.Equal(new[] { "Issued for", "Issued by", "Valid from", "Valid until", "Thumbprint" }, rows.Select(r => r.Name));
        Assert.Equal(info.Thumbprint, rows[4].Value);
        // A null certificate info gives an empty list of rows rather than an exception.
        Assert.Empty(new CertificateTrustWindowViewModel(null).CertificateProperties);

        // The same choice is set twice, but the event list must hold one entry. The second
        // assignment changes nothing and so raises no PropertyChanged.
        viewModel.TrustSelection = TrustSelection.Trust;
        viewModel.TrustSelection = TrustSelection.Trust;
        Assert.Equal(new[] { "TrustSelection" }, changed);
    }
}
