using System;
using System.IO;

using ELREVIA.ProjectFormat.ProjectContext;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager.V3ProjectFormat {
	/// <summary>
	/// Stream based project context that carries a stream name and an optional profile.
	/// </summary>
	public class V3ProjectContext : StreamBasedProjectContext, IV3ProjectContext
	{
		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="V3ProjectContext"/> class.
		/// </summary>
		/// <param name="location">The location.</param>
		/// <param name="stream">The stream.</param>
		/// <param name="streamName">Name of the stream.</param>
		/// <param name="profile">The profile.</param>
		/// <param name="profileName">Name of the profile.</param>
		/// <exception cref="System.ArgumentNullException">
		/// streamName
		/// or
		/// profile
		/// or
		/// profileName
		/// </exception>
		public V3ProjectContext(Uri location, Stream stream, string streamName, Profile profile, string profileName)
            : base(stream, location)
        {
            // The Uri overload is the only one that rejects a null profile or profile name, so a
            // context built from a location always carries a complete profile. Base initialisation
            // runs before this check, so a null argument throws after the base constructor has
            // already taken the stream.
            StreamName = streamName ?? throw new ArgumentNullException(nameof(streamName));
            Profile = profile ?? throw new ArgumentNullException(nameof(profile));
            ProfileName = profileName ?? throw new ArgumentNullException(nameof(profileName));
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="V3ProjectContext"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="streamName">Name of the stream.</param>
        /// <param name="profile">The profile.</param>
        /// <param name="profileName">Name of the profile.</param>
        /// <exception cref="System.ArgumentNullException">streamName</exception>
        public V3ProjectContext(string path, Stream stream, string streamName, Profile profile, string profileName)
            : base(stream, path)
        {
            // The stream name is the one value every overload requires; null throws
            // ArgumentNullException, while an empty string is accepted.
            StreamName = streamName ?? throw new ArgumentNullException(nameof(streamName));
            // Profile and profile name are stored as given and may be null, independently of each
            // other; readers of Profile or ProfileName must handle null.
            Profile = profile;
            ProfileName = profileName;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="V3ProjectContext"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="streamName">Name of the stream.</param>
        /// <param name="profileInfo">The profile information.</param>
        /// <exception cref="System.ArgumentNullException">streamName</exception>
        public V3ProjectContext(string path, Stream stream, string streamName, IProfileInformation profileInfo)
            : base(stream, path)
        {
            StreamName = streamName ?? throw new ArgumentNullException(nameof(streamName));
            // A null profileInfo leaves both Profile and ProfileName null rather than throwing, so
            // this overload behaves like passing two nulls to the path overload.
            Profile = profileInfo?.Profile;
            ProfileName = profileInfo?.ProfileName;
        }
        #endregion

        /// <summary>
        /// Gets the name of the stream.
        /// </summary>
        public string StreamName { get; }

        /// <summary>
        /// Gets the profile.
        /// </summary>
        public Profile Profile { get; }

        /// <summary>
        /// Gets the name of the profile.
        /// </summary>
        public string ProfileName { get; }
    }
}
