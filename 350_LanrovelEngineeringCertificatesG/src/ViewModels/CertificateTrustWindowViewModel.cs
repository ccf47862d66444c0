/*
 * Exposes one certificate's details and the user's trust choice to a trust dialog through data
 * binding. The constructor stores a CertificateInfo that is only read afterwards.
 * CertificateProperties turns it into labelled rows on each read. TrustSelection is the only
 * mutable state and raises change notification so bound controls stay in step. The TrustSelection
 * enum lists the choices, with extra names that alias the same value.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.Certificates.Contracts;
using Lanrovel.Engineering.WpfInfrastructure;

namespace Lanrovel.Engineering.Certificates.Gui.ViewModels
{
    public class CertificateTrustWindowViewModel : BindableObject
    {
        private readonly CertificateInfo certificateInfo;
        private TrustSelection trustSelection;

        public CertificateTrustWindowViewModel(CertificateInfo certificateInfo)
        {
            this.certificateInfo = certificateInfo;
        }

        public IEnumerable<CertificateProperty> CertificateProperties
        {
            get
            {
                // A null certificate yields an empty list rather than null, so a bound list simply
                // shows no rows.
                if (this.certificateInfo != null)
                {
                    // A new list is built on every read, always in this order: issued for, issued
                    // by, the two validity dates, then the thumbprint.
                    return new List<CertificateProperty>
                    {
                        new CertificateProperty
                        {
                            Name = "Issued for",
                            Value = certificateInfo.IssuedFor
                        },
                        new CertificateProperty
                        {
                            Name = "Issued by",
                            Value = certificateInfo.IssuedBy
                        },
                        new CertificateProperty
                        {
                            Name = "Valid from",
                            Value = certificateInfo.ValidFrom.ToString(CultureSettings.RegionalSettings)
                        },
                        new CertificateProperty
                        {
                            Name = "Valid until",
                            Value = certificateInfo.ValidUntil.ToString(CultureSettings.RegionalSettings)
                        },
                        new CertificateProperty
                        {
                            Name = "Thumbprint",
                            Value = certificateInfo.Thumbprint
                        }
                    };
                }

                return new List<CertificateProperty>();
            }
        }

        public TrustSelection TrustSelection
        {
            get => trustSelection;
            set
            {
                // Equal values return without notifying; Trust, TrustPermanently and Yes are the
                // same value, so switching between them raises nothing.
                if (value == trustSelection)
                    return;

                trustSelection = value;
                // This string must match the property name exactly, or bindings to TrustSelection
                // will not refresh.
                OnPropertyChanged("TrustSelection");
            }
        }
    }

    public enum TrustSelection
    {
        DoNotTrust,
        /// <summary>
        /// TrustPermanently and Yes below share this value, so Enum.ToString on it may return any
        /// of the three names.
        /// </summary>
        Trust,

        // The name the firmware loader (604) uses.
        TrustPermanently = Trust,

        // The name the identification list (130) uses.
        Yes = Trust
    }
}
