/*
 * Holds certificate data exchanged with a PLC. A certificate subclass carries an extra byte-array
 * PLC thumbprint, and a scenario class is a property bag. The scenario's byte thumbprint and
 * key-usage extension list can only be set through its internal update methods and are read-only
 * from outside.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using System.Collections.Generic;
using System.Resources;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	public class X509CustomCertificate2 : X509Certificate2, IX509CustomCertificate
	{
		byte[] _byPlcThumbprint;
		/// <summary>
		/// Returns the stored array itself, not a copy, so changes to its elements are visible
		/// here.
		/// </summary>
		public byte[] AccessPlcThumbprint()
		{
			return _byPlcThumbprint;
		}
		public void UpdatePlcThumbprint(byte[] byPlcThumbprint)
		{
			this._byPlcThumbprint = byPlcThumbprint;
		}
	}

	public class OnlineX509Scenario : IOnlineX509Scenario
	{
		public string Component { get; set; }
		public string Description{ get; set; } 
		public string DnsName{ get; set; }
		public string Email{ get; set; }
		public uint ID{ get;  set;}
		public string IpAddress{ get; set;}
		public X509KeyUsageFlags KeyUsages { get; set; }
		
		byte[] _byThumbprint;
		IList<string> _extensions;
		
		public string Name{ get; set;}
		public string RegisteredOidName { get; set; }
		/// <summary>
		/// state and State are separate auto-properties; setting one leaves the other unchanged.
		/// </summary>
		public OnlineX509CertStates state { get; set; }
		public Oid Subject { get; set; }
		public string SubjectReadableName { get; set; }
		public string Uri { get; set; }
		public OnlineX509CertStates State  { get; set; }
		
		public OnlineX509TrustLevel TrustLevel{ get; set; }

		/// <summary>
		/// Separate from the byte-array thumbprint returned by AccessPlcThumbprint; the two are
		/// never synchronised here.
		/// </summary>
		public string PlcThumbprint {get; set;}
		
		/// <summary>
		/// Null until UpdateKeyUsageExtensions has been called.
		/// </summary>
		public IList<string> KeyUsageExtensions { get { return this._extensions; } }
		
		public byte[] AccessPlcThumbprint()
		{
			return _byThumbprint;
		}

		internal void UpdateKeyUsageExtensions(IList<string> extensions)
		{
			this._extensions = extensions;
		}
		
		internal void UpdatePlcThumbprint(byte[] byThumbprint)
		{
			this._byThumbprint = byThumbprint;
		}
	}
}
