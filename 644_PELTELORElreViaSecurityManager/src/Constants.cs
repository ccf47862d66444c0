using System;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.SecurityManager
{
  static class Constants
  {
    #region signing

    /// <summary>
    /// Represents the OID sha1RSA 1.2.840.113549.1.1.5 that is
    /// also known as "Sha1WithRSAEncryption".
    /// </summary>
    internal const string OID_SIGN_ALGORITHM_SHA1RSA = "1.2.840.113549.1.1.5";

    /// <summary>
    /// Represents the OID sha256RSA 1.2.840.113549.1.1.11 that is
    /// also known as "Sha256WithRSAEncryption"
    /// </summary>
    internal const string OID_SIGN_ALGORITHM_SHA256RSA = "1.2.840.113549.1.1.11";

    /// <summary>
    /// 1.3.6.1.5.5.7.3.1: Server Authentication
    /// </summary>
    internal const string KEY_USAGE_SERVER_AUTHENTICATION = "1.3.6.1.5.5.7.3.1";

    /// <summary>
    /// The object identifier (dotted) for signing time
    /// </summary>
    internal static readonly Oid OID_SIGNING_TIME = new Oid("1.2.840.113549.1.9.5");

    /// <summary>
    /// The OID of SHA1
    /// </summary>
    internal static readonly Oid OID_DIGEST_ALGORITHM_SHA1 = new Oid("1.3.14.3.2.26");

    /// <summary>
    /// The OID of SHA256 according to: http://www.alvestrand.no/objectid/2.16.840.1.101.3.4.2.1.html
    /// </summary>
    internal static readonly Oid OID_DIGEST_ALGORITHM_SHA256 = new Oid("2.16.840.1.101.3.4.2.1");

    /// <summary>
    /// Object identifier of AES with a 256-bit key, in the same dotted form as the OIDs above.
    /// </summary>
    internal static readonly Oid OID_ENCRYPTION_ALGORITHM_AES256 = new Oid("2.16.840.1.101.3.4.1.42");

    #endregion signing

    #region file handling

    /// <summary>
    /// File extension of a file that contains a pkcs#7 message
    /// </summary>
    internal const string FILE_EXTENSION_PKCS7 = ".p7s";
    /// <summary>
    /// File extension of a file whose content signature is stored in
    /// another file with the extension ".p7s".
    /// </summary>
    internal const string FILE_EXTENSION_SGN = ".sgn";

    #endregion file handling

    #region General constats

    /// <summary>
    /// Current maximum length of a profile name
    /// </summary>
    internal const int MAX_PROFILE_NAME_LENGTH = 100;

    #endregion General constats

    #region Mades v1 related constants

    /// <summary>
    /// Amount of bytes for the v1 header
    /// </summary>
    /// <remarks>
    /// Length in bytes of header structure of MADES version 1.
    /// 
    /// <code>
    /// <![CDATA[
    /// struct V1Head 
    /// {
    ///   WORD MagicCookie;         // 2 bytes: must be 0x1CAD
    ///   WORD Version;             // 2 bytes: must be 0x0001  !!! V1DLL expect unsigned int, which is 4 bytes long !!!
    ///   WORD DataLength;          // 2 bytes: Length of the Subject field
    ///   BYTE Hash[40];            // 40 bytes: Certificate Thumbprint
    ///   WORD Delimiter;           // 2 bytes: delimiter between content Hash and content Signature 
    ///   WORD SignatureLength;     // 2 bytes: must be 0x0100 
    /// };
    /// ]]>
    /// </code>
    /// </remarks>
    internal const int V1_HEADER_LENGTH = 12;

    /// <summary>
    /// Amount of bytes that are reserved for the subject in v1
    /// </summary>
    internal const int V1_SUBJECT_LENGTH = 302;

    /// <summary>
    /// Version number of MADES V1 signatures
    /// </summary>
    internal const int V1_VERSION = 1;

    /// <summary>
    /// Amount of bytes that are reserved for the certificate thumbprint in v1
    /// </summary>
    internal const int V1_THUMPRINT_LENGTH = 40;

    /// <summary>
    /// Amount of bytes that are reserved for the signature in v1
    /// </summary>
    internal const int V1_SIGNATURE_LENGTH = 256;

    /// <summary>
    /// Delimiter between hash and signature
    /// </summary>
    internal const string V1_DELIMITER = ";";
    #endregion

    #region XML node names and comments

    /// <summary>
    /// The signed-XML content depends on this exact text; changing it changes what is written into
    /// signed files.
    /// </summary>
    internal const string XML_COMMENT_SIGNED_CONTENT = "THIS XML HAS BEEN DIGITALLY SIGNED. DO NOT CHANGE THE CONTENT!";

    // Pieces of XML structure for PLCSignedXML

    internal const string XML_TAG_SIGNED_BY = "SignedBy";

    /// <summary>
    /// The tag names below define the signed XML layout, so renaming one changes the format that is
    /// produced.
    /// </summary>
    internal const string XML_TAG_COMMON_NAME = "CommonName";

    internal const string XML_TAG_SIGNING_TIME_UTC = "SigningTimeUtc";

    internal const string XML_TAG_SIGNING_CERTIFICATE = "Certificate";

    internal const string XML_TAG_SIGNATURE = "Signature";

    #endregion

    /// <summary>
    /// The store name has to match exactly for the same certificate store to be opened.
    /// </summary>
    internal const string STORE_CONTROLLER_CERTIFICATES = "Controller Certificates";

    internal const string CMD_PROPERTIES_TAB_ENCRYPTION = "EncryptionProperties";
    /// <summary>
    /// A fixed identity of the workspace object; it must not be changed.
    /// </summary>
    internal static readonly Guid GUID_WORKSPACE_OBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

    #region Certificate-based encryption related constants

    /// <summary>
    /// Guid.ToByteArray gives 16 bytes with the first three fields in little-endian order, so the
    /// byte order differs from the text form. Any change to the GUID changes the marker bytes.
    /// </summary>
    static internal readonly byte[] CERT_ENCRYPTION_MAGIC = new Guid("{101AA415-9A03-4F2D-8A39-5E1303921998}").ToByteArray();

    #endregion

    /// <summary>
    /// A fixed identity of the security editor; other code looks it up by this value.
    /// </summary>
    internal static readonly Guid GUID_SECURITY_EDITOR = new Guid("{BDBDF071-4E81-48af-83FF-76DF2D5D7156}");

    /// <summary>
    /// A fixed command identity for the properties command; it must stay the same.
    /// </summary>
    internal static readonly Guid CMD_PROPERTIES = new Guid("{748E63E2-68E6-4364-B7DC-8C09A4891A15}");
  }
}
