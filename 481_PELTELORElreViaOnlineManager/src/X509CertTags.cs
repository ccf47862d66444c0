using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// No underlying type is given for the tags enum below, so it is int, while the commands use
	/// ushort to match the 16-bit command field.
	/// </summary>
	enum X509CertCommands : ushort {
		SRV_X509_IMPORT_CERT				= 1,
		SRV_X509_EXPORT_CERT				= 2,
		SRV_X509_DELETE_CERT				= 3,
		SRV_X509_MOVE_CERT					= 4,
		/**
		 * List of trusted certificates for a use-case.
		 */
		SRV_X509_LIST_CERTS					= 5,
		/**
		 * Get list of supported use-cases.
		 */
		SRV_X509_LIST_USECASES				= 6,
		/**
		 * create a self-signed certificate and private key
		 */
		SRV_X509_CREATE_SELFSIGNED			= 7,

		/**
		 * create private key and certificate singning request
		 */
		SRV_X509_CREATE_REQUEST				= 8,

		/// <summary>
		/// GET_STATUS is used together with TAG_X509_STATUS_HANDLE to follow a create operation (7
		/// or 8) that is still running.
		/// </summary>
		SRV_X509_GET_STATUS					= 9,
		/// <summary>
		/// P12 import and export carry the key pair in TAG_X509_P12, and TAG_X509_P12_EXPORTABLE
		/// sets whether the key may be exported again.
		/// </summary>
		SRV_X509_IMPORT_P12					= 10,
		SRV_X509_EXPORT_P12					= 11
		
	}
	/**
	* Tags used by the X509Certs API.
	*
	* One should always ensure, that the value provided for the TAG_X509_TRUSTLEVEL and
	* TAG_X509_BACKEND tags is consistent and checked for right value assignment. To simplify
	* this task the Interface provides a special wrapper function that sets the value for these
	* two tags by a single enumeration value.
	* The tags and their meaning are given in the following table. This shall aid debugging
	* and allow for "hand-crafted" messages.
	* 
	* <table>
	* <tr><th>Tag name</th><th>Tag value </th><th>Presence</th><th>Comment</th></tr>
	* <tr><td>TAG_X509_TRUSTLEVEL</td><td>0 = appl </td><td>obligatory (at least one of them)</td><td>has precedence over dest_trustlevel</td></tr>
	* <tr><td>TAG_X509_TRUSTLEVEL</td><td>1 = user </td><td> " "</td><td></td></tr>
	* <tr><td>TAG_X509_TRUSTLEVEL</td><td>2 = system </td><td> " "</td><td>has precedence over dest_backend1st cert</td></tr>
	* <tr><td>TAG_X509_BACKEND</td><td>bit0 = fs </td><td> " "</td><td></td></tr>
	* <tr><td>TAG_X509_BACKEND</td><td>bit1 = runtime</td><td> " "</td><td></td></tr>
	* <tr><td>TAG_X509_BACKEND</td><td>bit2 = vault</td><td> " "</td><td></td></tr>
	* <tr><td>TAG_X509_THUMBPRINT</td><td></td><td></td><td>optional, to get a particular cert</td></tr>
	* <tr><td>TAG_X509_CERT</td><td></td><td></td><td></td></tr>
	* <tr><td>TAG_X509_CSR</td><td></td><td></td><td></td></tr>
	* <tr><td>TAG_X509_DEST_TRUSTLEVEL</td><td>0 = appl </td><td>obligatory (at least one of them)</td><td>has precedence over dest_trustlevel</td></tr>
	* <tr><td>TAG_X509_DEST_TRUSTLEVEL</td><td>1 = user </td><td> " "</td><td></td></tr>
	* <tr><td>TAG_X509_DEST_TRUSTLEVEL</td><td>2 = system </td><td> " "</td><td>has precedence over dest_backend1st cert</td></tr>
	* <tr><td>TAG_X509_DEST_BACKEND</td><td>bit0 = fs </td><td> " "</td><td></td></tr>
	* <tr><td>TAG_X509_DEST_BACKEND</td><td>bit1 = runtime</td><td> " "</td><td></td></tr>
	* <tr><td>TAG_X509_DEST_BACKEND</td><td>bit2 = vault</td><td> " "</td><td></td></tr>
	* <tr><td>TAG_X509_KEY_LENGTH</td><td>number of bits </td><td>obligatory </td><td>(2048)</td></tr>
	* <tr><td>TAG_X509_USECASE_NAME</td><td></td><td></td><td></td></tr>
	* <tr><td>TAG_X509_USECASE_DESC</td><td></td><td></td><td></td></tr>
	* </table>
	* 
	* There exists a (separate) name space for subject properties, with the following
	* identifiers.
	*
	* Tag name              Tag value              Present in                                            Comment
	* TAG_X509_SUBJECT_ID 1 = common name obligatory
	* TAG_X509_SUBJECT_ID 2 = country obligatory only valid for subject
	* TAG_X509_SUBJECT_ID 3 = state or province obligatory only valid for subject
	* TAG_X509_SUBJECT_ID 4 = locality optional only valid for subject
	* TAG_X509_SUBJECT_ID 5 = organization obligatory only valid for subject
	* TAG_X509_SUBJECT_ID 6 = organization unit optional only valid for subject
	* TAG_X509_SUBJECT_ID 7 = ipsec address optional
	* TAG_X509_SUBJECT_ID 8 = email optional
	* TAG_X509_ALT_NAME_EMAIL email obligatory
	* TAG_X509_ALT_NAME_DNSNAME dnsname optional
	* TAG_X509_ALT_NAME_URI uri optional
	* TAG_X509_ALT_NAME_IPADDRESS ipaddress optional
	* TAG_X509_ALT_NAME_REGISTEREDID registered_id optional
	* TAG_X509_KEYUSAGE a bit mask of the required key usages obligatory
	* TAG_X509_EXT_KEYUSAGE a bit mask of the extension key usages obligatory
	* <p>
	* For each use case there will be a set of components, one for each trustlevel.
	* The aim is to allow to export/import a certificate and/or key pair only if the
	* underlying PC is administrated by a Network/System/Host administrator or allocated
	* to the user, who wants to gain access.
	* <p>
	* There exists a name space to describe the use cases, or to be more precise, the
	* components of certificates. This is for documenation/informtational purposes 
	* and can by used by the client if so wished.
	* <p>
	* Tag name Tag value Present in Comment
	* TAG_X509_USECASE_COMPONENT component obligatory
	* TAG_X509_USECASE_X509_TRUSTLEVEL trustlevel optional
	* TAG_X509_USECASE_X509_BACKEND backend optional
	* <p>Some of the tags, which are in the space 0x400-0x5ff starting with TAG_X509_DELETE_PKEY,
	* are used only internally.
	*/
	enum X509CertTags: int {
		/** obligatory, 0=appl, 1=user, 2=system */
		TAG_X509_TRUSTLEVEL					= 0x0001,
				/** which backends to use, mask 0x07 64=appl, 130=user, 66=system */
		TAG_X509_BACKEND					= 0x0002,
		/** which use-case to use */
		TAG_X509_USECASE					= 0x0003,
		/** the thumbprint (sha1) of the (selected) certificate */
		TAG_X509_THUMBPRINT					= 0x0004,
		/** (encoded) certificate */
		TAG_X509_CERT						= 0x0005,
		/** (encoded) certificate signing request */
		TAG_X509_CSR						= 0x0006,
		/** obligatory (one of them), 0=appl, 1=user, 2=system */
		TAG_X509_DEST_TRUSTLEVEL			= 0x0007,
		/** destination backend(s) to use, mask 0x07 64=appl, 130=user, 66=system*/
		TAG_X509_DEST_BACKEND				= 0x0008,
		/** obligatory, the minimal length of the key-pair */
		TAG_X509_KEY_LENGTH					= 0x0009,
		/** name of the tag within its use-case */
		TAG_X509_USECASE_NAME				= 0x000A,
		/** description of the tag within its use-case */
		TAG_X509_USECASE_DESC				= 0x000B,
		/** described within AESSubjectTags */
		TAG_X509_SUBJECT_ID					= 0x000C,
		/** described within AESSubjectTags */
		TAG_X509_SUBJECT_VALUE				= 0x000D,
		/** email as alternative name */
		TAG_X509_ALT_NAME_EMAIL				= 0x000E,
		/** dns name as alternative name */
		TAG_X509_ALT_NAME_DNSNAME			= 0x000F,
		/** uri as alternative name */
		TAG_X509_ALT_NAME_URI				= 0x0010,
		/** ip address as alternative name */
		TAG_X509_ALT_NAME_IPADDRESS			= 0x0012,
		/** registered id as alternative name */
		TAG_X509_ALT_NAME_REGISTEREDID		= 0x0013,
		/** the required key usages given a bit mask */
		TAG_X509_KEYUSAGE					= 0x0014,
		/** the required extension key usages given a bit mask */
		TAG_X509_EXT_KEYUSAGE				= 0x0015,
		/** name of the trustlevel component or backend flag */
		TAG_X509_USECASE_COMPONENT			= 0x0016,
		/** true: delete the private key as well, after generating a csr */
		TAG_X509_DELETE_PKEY				= 0x0017,
		/** number of days the certificate is valid */
		TAG_X509_DAYS_VALID					= 0x0018,
		/** boolean indicating in the first place the content of the Certificate Enrollment Request */
		TAG_X509_GEN_SELF_SIGNED			= 0x0019,
		/** boolean indicating in the first place the content of the Certificate Enrollment Request */
		TAG_X509_GEN_CSR					= 0x001A,
		/** status open handle to the generation tool */
		TAG_X509_STATUS_HANDLE				= 0x001B,
		/** determining the current status operation 1 = create self-signed, 2 = create csr */
		TAG_X509_OPERATION					= 0x001C,
		/** a base64 encoded pkcs12 formatted stream of bytes */
		TAG_X509_P12						= 0x001D,
		/** import default = true, export default = false */
		TAG_X509_P12_EXPORTABLE				= 0x001E,

		/* error tag: must be set if something went wrong or status is incomplete! */
		TAG_X509_RESULT						= 0xff7f,

		/* The structure stored within a usecase */
		TAG_X509_USECASE_DETAILS			= 0x0081
	}
}
