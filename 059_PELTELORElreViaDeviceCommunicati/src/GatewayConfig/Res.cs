namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	using System.Reflection;

	/// <summary>
	///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
	/// </summary>
	// Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
	// -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
	// Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
	// (mit der /str-Option) erneut aus oder erstellen Sie Ihr VS-Projekt neu.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Res
	{

		/// <summary>
		/// Created on first use and then cached; the check is not locked, so two threads racing
		/// here can each build a manager, which only costs a duplicate instance.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// Null means every lookup falls back to the current thread's CurrentUICulture.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;

		/// <summary>
		/// The empty constructor exists only so the class can be instantiated; all members are
		/// static.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Res()
		{
		}

		/// <summary>
		///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					// The base name must match the embedded .resources name exactly; renaming the
					// namespace or the .resx file makes every GetString below return null.
					resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.Res", typeof(Res).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
		///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			// Setting this changes the language of every string in this class for all threads, not
			// only the caller's.
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Device is currently in use. Please close all applications and try again. sucht.
		/// </summary>
		internal static string ErrorDriverInUse
		{
			get
			{
				// GetString returns null when the key is missing from both the culture and the
				// neutral resources, so callers may get null rather than an exception.
				return ResourceManager.GetString("ErrorDriverInUse", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die A driver with such a name already exists. Please enter another name. sucht.
		/// </summary>
		internal static string ErrorDuplicateName
		{
			get
			{
				return ResourceManager.GetString("ErrorDuplicateName", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Invalid Gateway Configuration. Correct the configuration and try again. sucht.
		/// </summary>
		internal static string ErrorGatewayConfig
		{
			get
			{
				return ResourceManager.GetString("ErrorGatewayConfig", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Entered string contains invalid characters. sucht.
		/// </summary>
		internal static string ErrorInvalidCharacter
		{
			get
			{
				return ResourceManager.GetString("ErrorInvalidCharacter", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Invalid configuration data. Reset the configuration data and enter new values. sucht.
		/// </summary>
		internal static string ErrorInvalidConfigData
		{
			get
			{
				return ResourceManager.GetString("ErrorInvalidConfigData", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Invalid IP Address sucht.
		/// </summary>
		internal static string ErrorInvalidIP
		{
			get
			{
				return ResourceManager.GetString("ErrorInvalidIP", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Invalid value sucht.
		/// </summary>
		internal static string ErrorInvalidValue
		{
			get
			{
				return ResourceManager.GetString("ErrorInvalidValue", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Please enter a value sucht.
		/// </summary>
		internal static string ErrorPleaseEnterAValue
		{
			get
			{
				return ResourceManager.GetString("ErrorPleaseEnterAValue", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die The value is a reserved name. sucht.
		/// </summary>
		internal static string ErrorReservedName
		{
			get
			{
				return ResourceManager.GetString("ErrorReservedName", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die This setting contains an unresolved driver reference sucht.
		/// </summary>
		internal static string ErrorUnresolvedDriverRef
		{
			get
			{
				return ResourceManager.GetString("ErrorUnresolvedDriverRef", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die The value must be in the range {0} - {1} sucht.
		/// </summary>
		internal static string ErrorValueNotInRange
		{
			// The text holds two format slots, {0} for the lower bound and {1} for the upper;
			// Validator fills them with min and max in that order.
			get
			{
				return ResourceManager.GetString("ErrorValueNotInRange", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die The value is too high or too low sucht.
		/// </summary>
		internal static string ErrorValueOutOfRange
		{
			get
			{
				return ResourceManager.GetString("ErrorValueOutOfRange", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die An unexpected error has occured. Error code: sucht.
		/// </summary>
		internal static string ExceptionUnexpected
		{
			get
			{
				// The text ends with "Error code:" and no value, so callers are expected to append
				// the code themselves.
				return ResourceManager.GetString("ExceptionUnexpected", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die You have selected a &apos;{0}&apos; device. You can create a new route to this device now. Do you want to create a new route? sucht.
		/// </summary>
		internal static string InfoDefaultEthernetConfig
		{
			get
			{
				// The text holds one format slot, {0}, for the device name.
				return ResourceManager.GetString("InfoDefaultEthernetConfig", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Add sucht.
		/// </summary>
		internal static string MenuAdd
		{
			get
			{
				return ResourceManager.GetString("MenuAdd", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Delete sucht.
		/// </summary>
		internal static string MenuDelete
		{
			get
			{
				return ResourceManager.GetString("MenuDelete", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die New sucht.
		/// </summary>
		internal static string MenuNew
		{
			get
			{
				return ResourceManager.GetString("MenuNew", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die New Route sucht.
		/// </summary>
		internal static string MenuNewRouter
		{
			get
			{
				return ResourceManager.GetString("MenuNewRouter", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Remove sucht.
		/// </summary>
		internal static string MenuRemove
		{
			get
			{
				return ResourceManager.GetString("MenuRemove", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Set Main Network sucht.
		/// </summary>
		internal static string MenuSetMainNet
		{
			get
			{
				return ResourceManager.GetString("MenuSetMainNet", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Baud rate sucht.
		/// </summary>
		internal static string ParamBaudrate
		{
			get
			{
				return ResourceManager.GetString("ParamBaudrate", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Baud rate (kBit/s) sucht.
		/// </summary>
		internal static string ParamBaudrateKBit
		{
			get
			{
				return ResourceManager.GetString("ParamBaudrateKBit", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Block transfer sucht.
		/// </summary>
		internal static string ParamCCBlockTransfer
		{
			get
			{
				return ResourceManager.GetString("ParamCCBlockTransfer", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Cycle time sucht.
		/// </summary>
		internal static string ParamCCCycleTime
		{
			get
			{
				return ResourceManager.GetString("ParamCCCycleTime", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Maximum number of interfaces sucht.
		/// </summary>
		internal static string ParamCCMaxInterfaces
		{
			get
			{
				return ResourceManager.GetString("ParamCCMaxInterfaces", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Network ID sucht.
		/// </summary>
		internal static string ParamCCNetID
		{
			get
			{
				return ResourceManager.GetString("ParamCCNetID", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Node ID sucht.
		/// </summary>
		internal static string ParamCCNodeID
		{
			get
			{
				return ResourceManager.GetString("ParamCCNodeID", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Task priority sucht.
		/// </summary>
		internal static string ParamCCTaskPrio
		{
			get
			{
				return ResourceManager.GetString("ParamCCTaskPrio", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Configuration sucht.
		/// </summary>
		internal static string ParamConfig
		{
			get
			{
				return ResourceManager.GetString("ParamConfig", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Device ID sucht.
		/// </summary>
		internal static string ParamDeviceID
		{
			get
			{
				return ResourceManager.GetString("ParamDeviceID", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Device name sucht.
		/// </summary>
		internal static string ParamDeviceName
		{
			get
			{
				return ResourceManager.GetString("ParamDeviceName", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Duplex setting sucht.
		/// </summary>
		internal static string ParamDuplex
		{
			get
			{
				return ResourceManager.GetString("ParamDuplex", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Enable Auto-Addressing sucht.
		/// </summary>
		internal static string ParamEnableAutoAddressing
		{
			get
			{
				return ResourceManager.GetString("ParamEnableAutoAddressing", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Enable client sucht.
		/// </summary>
		internal static string ParamEnableClient
		{
			get
			{
				return ResourceManager.GetString("ParamEnableClient", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Use parallel requests sucht.
		/// </summary>
		internal static string ParamEnableParallelRouting
		{
			get
			{
				return ResourceManager.GetString("ParamEnableParallelRouting", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Enable server sucht.
		/// </summary>
		internal static string ParamEnableServer
		{
			get
			{
				return ResourceManager.GetString("ParamEnableServer", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die In sucht.
		/// </summary>
		internal static string ParamEndPointIn
		{
			get
			{
				return ResourceManager.GetString("ParamEndPointIn", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Out sucht.
		/// </summary>
		internal static string ParamEndPointout
		{
			get
			{
				return ResourceManager.GetString("ParamEndPointout", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Force network address sucht.
		/// </summary>
		internal static string ParamForcedAddress
		{
			get
			{
				return ResourceManager.GetString("ParamForcedAddress", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die General settings sucht.
		/// </summary>
		internal static string ParamGeneralSettings
		{
			get
			{
				return ResourceManager.GetString("ParamGeneralSettings", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Inactivity timeout sucht.
		/// </summary>
		internal static string ParamInactivityTimeout
		{
			get
			{
				return ResourceManager.GetString("ParamInactivityTimeout", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Interface sucht.
		/// </summary>
		internal static string ParamInterface
		{
			get
			{
				return ResourceManager.GetString("ParamInterface", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die IP address sucht.
		/// </summary>
		internal static string ParamIPAddress
		{
			get
			{
				return ResourceManager.GetString("ParamIPAddress", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Local access only sucht.
		/// </summary>
		internal static string ParamLocalAccessOnly
		{
			get
			{
				return ResourceManager.GetString("ParamLocalAccessOnly", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Local network address sucht.
		/// </summary>
		internal static string ParamLocalAddress
		{
			get
			{
				return ResourceManager.GetString("ParamLocalAddress", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Maximum number of routers sucht.
		/// </summary>
		internal static string ParamMaxRouters
		{
			get
			{
				return ResourceManager.GetString("ParamMaxRouters", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Miniport driver path sucht.
		/// </summary>
		internal static string ParamMiniportDriver
		{
			get
			{
				return ResourceManager.GetString("ParamMiniportDriver", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Name sucht.
		/// </summary>
		internal static string ParamName
		{
			get
			{
				return ResourceManager.GetString("ParamName", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Network mask sucht.
		/// </summary>
		internal static string ParamNetworkMask
		{
			get
			{
				return ResourceManager.GetString("ParamNetworkMask", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Create new port with index sucht.
		/// </summary>
		internal static string ParamNewPortIndex
		{
			get
			{
				return ResourceManager.GetString("ParamNewPortIndex", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Number of routers sucht.
		/// </summary>
		internal static string ParamNumRouters
		{
			get
			{
				return ResourceManager.GetString("ParamNumRouters", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Parity sucht.
		/// </summary>
		internal static string ParamParity
		{
			get
			{
				return ResourceManager.GetString("ParamParity", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Peer network address sucht.
		/// </summary>
		internal static string ParamPeerAddress
		{
			get
			{
				return ResourceManager.GetString("ParamPeerAddress", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Use physical mode sucht.
		/// </summary>
		internal static string ParamPhysicalMode
		{
			get
			{
				return ResourceManager.GetString("ParamPhysicalMode", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Port sucht.
		/// </summary>
		internal static string ParamPort
		{
			get
			{
				return ResourceManager.GetString("ParamPort", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Port index sucht.
		/// </summary>
		internal static string ParamPortIndex
		{
			get
			{
				return ResourceManager.GetString("ParamPortIndex", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die PPP address sucht.
		/// </summary>
		internal static string ParamPppAddress
		{
			get
			{
				return ResourceManager.GetString("ParamPppAddress", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die RTS/CTS handshaking sucht.
		/// </summary>
		internal static string ParamRtsToggleHandshaking
		{
			get
			{
				return ResourceManager.GetString("ParamRtsToggleHandshaking", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Serial port timeout sucht.
		/// </summary>
		internal static string ParamSerialPortTimeout
		{
			get
			{
				return ResourceManager.GetString("ParamSerialPortTimeout", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Setting sucht.
		/// </summary>
		internal static string ParamSetting
		{
			get
			{
				return ResourceManager.GetString("ParamSetting", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Sort available network adapters sucht.
		/// </summary>
		internal static string ParamSortAdaptersAtStartup
		{
			get
			{
				return ResourceManager.GetString("ParamSortAdaptersAtStartup", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Stop bits sucht.
		/// </summary>
		internal static string ParamStopbits
		{
			get
			{
				return ResourceManager.GetString("ParamStopbits", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die UDP bind options sucht.
		/// </summary>
		internal static string ParamUdpBindOptions
		{
			get
			{
				return ResourceManager.GetString("ParamUdpBindOptions", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Cycle time (ms) sucht.
		/// </summary>
		internal static string ParamUdpCycleTime
		{
			get
			{
				return ResourceManager.GetString("ParamUdpCycleTime", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Maximum number of UDP interfaces sucht.
		/// </summary>
		internal static string ParamUdpMaxInterfaces
		{
			get
			{
				return ResourceManager.GetString("ParamUdpMaxInterfaces", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Send global IP broadcast sucht.
		/// </summary>
		internal static string ParamUdpSendGlobalBroadcast
		{
			get
			{
				return ResourceManager.GetString("ParamUdpSendGlobalBroadcast", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die UDP packet sort options sucht.
		/// </summary>
		internal static string ParamUdpSortOptions
		{
			get
			{
				return ResourceManager.GetString("ParamUdpSortOptions", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Vendor ID sucht.
		/// </summary>
		internal static string ParamVendorID
		{
			get
			{
				return ResourceManager.GetString("ParamVendorID", resourceCulture);
			}
		}

		/// <summary>
		///   Sucht eine lokalisierte Zeichenfolge, die Please use only ASCII characters in text fields. sucht.
		/// </summary>
		internal static string PleaseUseAsciiOnly
		{
			get
			{
				return ResourceManager.GetString("PleaseUseAsciiOnly", resourceCulture);
			}
		}
	}
}
