/*
 * Serializable object pairing a name with a Profile. The name is stored directly, while the
 * profile is stored only as the byte array behind ProfileData. That array is written with
 * BinaryFormatter and the legacy binder, and read back with BinaryProfileFormatter.
 */
using System.Runtime.Serialization.Formatters.Binary;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
    [TypeGuid("{365D0EF4-DB97-4d9b-86BD-4D9CA2C92EEF}")]
    [StorageVersion("3.4.0.0")]
    public class ProfileInformation : GenericObject2
    {
		[DefaultSerialization("Name")]
		[StorageVersion("3.4.0.0")]
		string _stName;
        /// <summary>
        /// Carries no serialization attribute, so it is saved and loaded only through ProfileData.
        /// </summary>
        Profile _profile;

		/// <summary>
		/// Leaves both fields null; loading fills them from the serialized name and the ProfileData
		/// setter.
		/// </summary>
		public ProfileInformation() { }
        public ProfileInformation(string stName, Profile profile)
        {
            _stName = stName;
            _profile = profile;
        }

        public string Name { get { return _stName; } }
        public Profile Profile { get { return _profile; } }

        [DefaultSerialization("Profile")]
        [StorageVersion("3.4.0.0")]
        byte[] ProfileData
        {
            get
            {
                using (ChunkedMemoryStream stream = new ChunkedMemoryStream())
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Binder = new LegacyELREVIASerializationBinder();
                    formatter.Serialize(stream, _profile);
                    // ToArray copies the bytes out before the using block disposes the stream.
                    return stream.ToArray();
                }
            }
            set
            {
                using (ChunkedMemoryStream stream = new ChunkedMemoryStream(value))
                {
                    BinaryProfileFormatter formatter = new BinaryProfileFormatter();
                    _profile = (Profile)formatter.Deserialize(stream);
                }
            }
        }
    }
}
