/*
 * Reads certificate data from a signing block placed directly before a ZIP archive's central
 * directory. ExtractCertificate locates the central directory through the end-of-central-directory
 * record, checks the signing block magic just in front of it, and then walks the block's chunks.
 * Each chunk is an 8-byte size-and-type header followed by its payload. The steps share the
 * caller's stream position, so their order matters, and failed checks return null.
 */
using System.Security.Cryptography.X509Certificates;

namespace Deployment.Repository.Package;

/// <summary>
/// Used to extract two things of the package:
/// The certificate and/or the tsa certificate
/// Note: to extract the signature path of the zip, we use ELREVIA.AuthZipArchive.AuthenticodeArchiveExtensions.GetAuthenticodeSignatureAccessFeature
/// </summary>
public static class CertificateExtractor
{
    /// <summary>
    /// Counted from just after the four-byte record signature: skipping 12 bytes lands on byte 16
    /// of the end-of-central-directory record, where ZIP stores the central directory's start
    /// offset.
    /// </summary>
    private const int OffsetCentralDirPositionInEndOfCentralDir = 12;
    private const uint ChunkTypeVersion = 0xF43E1A4A;
    private const uint ChunkTypeCertificate = 0x246234BD;
    private const uint ChunkTypeTsaTimestamp = 0xF36DF940;
    private const uint ChunkTypeTsaCertificate = 0x42F302AB;
    private const uint ChunkTypeEndMarker = 0xDE2BE4B4;
    private const ushort SigningBlockVersion = 1;
    private const int SizeofLength = 4;
    private static readonly byte[] CentralDirMagic = { 0x50, 0x4b, 0x01, 0x02 };
    private static readonly byte[] EndOfCentralDirMagic = { 0x50, 0x4b, 0x05, 0x06 };
    private static readonly byte[] SigningBlockMagic = System.Text.Encoding.ASCII.GetBytes("CCL SigBlock 859");

    /// <summary>
    /// Gives a result only after reaching the end marker chunk with at least one of certificate,
    /// timestamp or timestamp certificate read; a version chunk other than 1 gives null.
    /// </summary>
    public static Metadata.CertificateInfo? ExtractCertificate(Stream stream)
    {
        var success = FindCentralDirectory(stream, out var centralDirOffset);
        if (!success)
            return null;
        if (!SeekToStartOfSigningBlock(stream, centralDirOffset))
            return null;

        var endOfSigningBlock = false;
        var certificateInfo = new Metadata.CertificateInfo();
        while (!endOfSigningBlock)
        {
            // Fewer than eight bytes left means no full chunk header can follow, so a block
            // without an end marker returns null here.
            if (stream.Length - stream.Position < 2 * SizeofLength)
                return null;
            ReadNextChunkHeader(stream, out var chunkSize, out var chunkType);
            // Rejects negative sizes and payloads longer than the rest of the stream before any
            // buffer is allocated.
            if (chunkSize < 0 || chunkSize > stream.Length - stream.Position)
                return null;
            switch (chunkType)
            {
                // Only the first two bytes of this chunk are read and compared with
                // SigningBlockVersion.
                case ChunkTypeVersion:
                    var version = new byte[2];
                    stream.Read(version, 0, version.Length);
                    var versionNumber = BitConverter.ToUInt16(version);
                    if (versionNumber != SigningBlockVersion)
                        return null;
                    break;
                case ChunkTypeCertificate:
                    var certificate = new byte[chunkSize];
                    stream.Read(certificate, 0, chunkSize);
                    certificateInfo.Certificate = certificate;
                    break;
                case ChunkTypeTsaTimestamp:
                    var tsaTimestamp = new byte[chunkSize];
                    stream.Read(tsaTimestamp, 0, chunkSize);
                    certificateInfo.TsaTimestamp = tsaTimestamp;
                    break;
                case ChunkTypeTsaCertificate:
                    var tsaCertificate = new byte[chunkSize];
                    stream.Read(tsaCertificate, 0, chunkSize);
                    certificateInfo.TsaCertificate = tsaCertificate;
                    break;
                // Its payload is skipped; this chunk is the only way the loop finishes without
                // returning null.
                case ChunkTypeEndMarker:
                    stream.Seek(chunkSize, SeekOrigin.Current);
                    endOfSigningBlock = true;
                    break;
                // Other chunk types are skipped by their declared size.
                default:
                    stream.Seek(chunkSize, SeekOrigin.Current);
                    break;
            }
        }

        // True when any of the three fields was set.
        if ((certificateInfo.Certificate ?? certificateInfo.TsaTimestamp) != null || certificateInfo.TsaCertificate != null)
            return certificateInfo;

        return null;
    }

    /// <summary>
    /// Search for the end-of-central-directory record
    /// </summary>
    /// <remarks>
    /// See https://en.wikipedia.org/wiki/ZIP_(file_format)#End_of_central_directory_record_(EOCD)
    /// </remarks>
    private static bool FindCentralDirectory(Stream stream, out long centralDirOffset)
    {
        // The record is 22 bytes plus a comment of up to 2^16 bytes, and the search range is
        // capped at the stream length. For an archive without a comment the record starts 22 bytes
        // before the end, so the scan tries offsets 4, 5 and so on, and matches at 22.
        var maxEndRecordSize = 22 + Convert.ToInt32(Math.Pow(2, 16));
        maxEndRecordSize = (int)Math.Min(maxEndRecordSize, stream.Length);
        var offset = 4; // Offset where we start: the length of the magic
        var magic = new byte[EndOfCentralDirMagic.Length];
        do
        {
            // Go backwards from the file end
            stream.Seek(-offset, SeekOrigin.End);

            // Read the header
            if (stream.Read(magic, 0, magic.Length) != EndOfCentralDirMagic.Length)
                break;
            // A match counts only if the offset stored in the record points at a central directory
            // signature; otherwise the scan moves one byte further back.
            if (magic.SequenceEqual(EndOfCentralDirMagic)) // check, if we have the start of the end-of-central-dir-record
            {
                // Read and check the central dir marker
                try
                {
                    // Skip remaining part of end-of-central-dir-record
                    stream.Seek(OffsetCentralDirPositionInEndOfCentralDir, SeekOrigin.Current);
                    stream.Read(magic, 0, 4);
                    var storedCentralDirOffset = BitConverter.ToUInt32(magic, 0);
                    stream.Seek(storedCentralDirOffset, SeekOrigin.Begin);
                    stream.Read(magic, 0, 4);
                    if (magic.SequenceEqual(CentralDirMagic))
                    {
                        centralDirOffset = storedCentralDirOffset;
                        return true;
                    }
                }
                catch
                {
                    // Seek throws an exception, if the offset is negative. No point to continue.
                }
            }

            offset++;
        } while (offset <= maxEndRecordSize);

        centralDirOffset = -1;
        return false;
    }

    /// <summary>
    /// Reading backwards from the central directory, expects the 16-byte magic, then a four-byte
    /// block length L, then L bytes of chunks, with four more bytes before them. Example: central
    /// directory at 1000, magic at 984, length at 980, L = 100, so sigBlockOffset = 876 and the
    /// stream is left at 880, the first chunk header.
    /// </summary>
    private static bool SeekToStartOfSigningBlock(Stream stream, long centralDirOffset)
    {
        var magic = new byte[SigningBlockMagic.Length];
        var magicOffset = centralDirOffset - SigningBlockMagic.Length;
        stream.Seek(magicOffset, SeekOrigin.Begin);
        stream.Read(magic, 0, SigningBlockMagic.Length);
        if(SigningBlockMagic.SequenceEqual(magic)==false)
            return false; // The bytes before the central dir are not "CCL SigBlock 859"

        magicOffset -= sizeof(UInt32);
        stream.Seek(magicOffset, SeekOrigin.Begin);
        stream.Read(magic, 0, sizeof(UInt32));
        var sigBlockLength = BitConverter.ToUInt32(magic);
        if (sigBlockLength <= 0)
            return false;

        var sigBlockOffset = magicOffset - sigBlockLength - SizeofLength;
        stream.Seek(sigBlockOffset + SizeofLength, SeekOrigin.Begin);
        return true;
    }

    /// <summary>
    /// Reads the signed size and then the type, both in BitConverter's platform byte order, and
    /// leaves the stream at the start of the payload.
    /// </summary>
    private static void ReadNextChunkHeader(Stream stream, out int chunkSize, out uint chunkType)
    {
        var magic = new byte[4];
        stream.Read(magic, 0, magic.Length);
        chunkSize = BitConverter.ToInt32(magic, 0);
        stream.Read(magic, 0, magic.Length);
        chunkType = BitConverter.ToUInt32(magic, 0);
    }
}
