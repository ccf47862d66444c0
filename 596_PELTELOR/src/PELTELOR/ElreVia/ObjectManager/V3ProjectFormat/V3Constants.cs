/*
 * Converts profile information between the IProfileInformation interface and the
 * ProfileInformation class, and holds fixed file extensions, reserved table names, sidecar names
 * and 16-byte magic values of the V3 project format. Both conversions pass null through as null.
 * Otherwise they copy the name and the profile into a new object of the other type.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.ProjectFormat.ProjectContext;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.ObjectManager.V3ProjectFormat
{
    class CmpMgrProfileInformation : IProfileInformation
    {
        /// <summary>
        /// Both constructors store the same two values; they differ only in parameter order.
        /// </summary>
        public CmpMgrProfileInformation(string profileName, Core.Components.Profile profile)
        {
            ProfileName = profileName;
            Profile = profile;
        }

        public CmpMgrProfileInformation(Core.Components.Profile profile, string profileName)
        {
            ProfileName = profileName;
            Profile = profile;
        }

        public string ProfileName { get; }
        public Core.Components.Profile Profile { get; }
    }

    static class ProfileInformationExtensions
    {
        public static IProfileInformation ToCompMgr(this ProfileInformation profileInformation)
        {
            if (profileInformation == null) return null;
            return new CmpMgrProfileInformation(profileInformation.Name, profileInformation.Profile);
        }

        public static ProfileInformation ToObjMgr(this IProfileInformation profileInformation)
        {
            if (profileInformation == null) return null;
            return new ProfileInformation(profileInformation.ProfileName, profileInformation.Profile);
        }

        public static IProfileInformation ExtractProfileInfo(this IV3ProjectContext context)
        {
            if (context == null) throw new System.ArgumentNullException(nameof(context));

            // A null context is rejected first with ArgumentNullException. The cast throws
            // InvalidCastException when the context does not implement
            // IProjectContextSupportsProfile.
            return new CmpMgrProfileInformation(((IProjectContextSupportsProfile)context).ProfileName, ((IProjectContextSupportsProfile)context).Profile);
        }
    }

    static class V3ProjectConstants
    {
        /// <summary>
        /// Extensions are given without a leading dot.
        /// </summary>
        internal const string EXT_OBJECT = "object";
        internal const string EXT_META = "meta";
        internal const string EXT_AUXILIARY = "auxiliary";
        internal const string EXT_DELETED = "deleted";
        internal const string EXT_TEMPOBJECT = "tempobject";
        internal const string EXT_TEMPMETA = "tempmeta";
        internal const string SHARED_DATA_STORAGE_STRING_TABLE = "__shared_data_storage_string_table__";
        internal const string SHARED_DATA_STORAGE_SCHEMA_TABLE = "__shared_data_storage_schema_table__";

        /// <summary>
        /// Each magic holds the 16 bytes that Guid.ToByteArray returns. The first three Guid fields
        /// come out little-endian, so the byte order differs from the written Guid text.
        /// </summary>
        internal static readonly byte[] ENCRYPTION_MAGIC = new Guid("{00A80513-758B-4e0b-9EDE-5AA029530F3A}").ToByteArray();
        internal static readonly byte[] DONGLE_MAGIC = new Guid("{A18D0139-2E39-4019-9AF6-5202425B6D87}").ToByteArray();
        internal static readonly byte[] CERT_ENCRYPTION_MAGIC = new Guid("{101AA415-9A03-4F2D-8A39-5E1303921998}").ToByteArray();
        internal static readonly byte[] CHECKSUM_MAGIC = new Guid("{33ED8923-BD14-4B93-8DA9-5D9108C53235}").ToByteArray();
        internal static readonly byte[] ARCHIVE_EMBEDDED_SIGNATURE_MAGIC = new Guid("{A7D5A610-EF6B-4DA0-B4DE-2C309FBC0BC5}").ToByteArray();
        
        /// <summary>
        /// Sidecar file names; the two exclude entries begin with a dot, unlike the extensions
        /// above.
        /// </summary>
        internal const string SIDECAR_ARCHIVE_PRJ = "Archive.prj";
        internal const string SIDECAR_EXCLUDE_PROJECT = ".project";
        internal const string SIDECAR_EXCLUDE_PROJECTARCHIVE = ".projectarchive";
    }
}
