/*
 * Models library version references and a library built from a project source. ExactVersion stores
 * a major.minor version with optional build and revision parts, where -1 marks an absent part, and
 * turns it into text or a System.Version. NewestVersion is a wildcard pattern in which -1 also
 * marks an unset part, and its Evaluate picks the highest matching version from a collection.
 * SameAsContainerVersion only prints "=". VirtualManagedLibrary reads the library manager and
 * project info roots of a project source, builds a temporary path from the title, version and
 * company, records its dependency names, and later opens that path as a read-only library project.
 */
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class ExactVersion : AbstractVersion, IExactVersion
	{
		#region construction

		/// <summary>
		/// Build and Revision start at -1, meaning absent; ToString and ToVersion rely on that
		/// marker to decide how many parts to emit.
		/// </summary>
		public ExactVersion( int nMajor, int nMinor )
		{
			if( nMajor < 0 )
				throw new ArgumentOutOfRangeException( "nMajor" );

			if( nMinor < 0 )
				throw new ArgumentOutOfRangeException( "nMinor" );

			this.Major = nMajor;
			this.Minor = nMinor;

			this.Build = -1;
			this.Revision = -1;
		}

		/// <summary>
		/// Each longer constructor chains to the shorter one, so every part is checked for a
		/// negative value before it is stored.
		/// </summary>
		public ExactVersion( int nMajor, int nMinor, int nBuild )
			: this( nMajor, nMinor )
		{
			if( nBuild < 0 )
				throw new ArgumentOutOfRangeException( "nBuild" );

			this.Build = nBuild;
		}

		public ExactVersion( int nMajor, int nMinor, int nBuild, int nRevision )
			: this( nMajor, nMinor, nBuild )
		{
			if( nRevision < 0 )
				throw new ArgumentOutOfRangeException( "nRevision" );

			this.Revision = nRevision;
		}

		#endregion

		#region public members

		public readonly int Major;
		public readonly int Minor;
		public readonly int Build;
		public readonly int Revision;

        #endregion

        #region ILibraryVersion implementation

        public override string ToString()
		{
			string retString = string.Format( "{0}.{1}", this.Major, this.Minor );

			// Revision is printed only when Build is present, so ExactVersion(3,5,2) gives "3.5.2"
			// and ExactVersion(3,5) gives "3.5".
			if( this.Build >= 0 )
			{
				retString += string.Format( ".{0}", this.Build );

				if( this.Revision >= 0 )
					retString += string.Format( ".{0}", this.Revision );
			}
			return retString;
		}

		#endregion

		#region public methods

		public Version ToVersion()
		{
			// Picks the Version constructor that matches the parts that are set, so absent parts
			// stay undefined in the Version instead of becoming 0.
			if( this.Revision < 0 )
				if( this.Build < 0 )
					return new Version( this.Major, this.Minor );
				else
					return new Version( this.Major, this.Minor, this.Build );
			else
				return new Version( this.Major, this.Minor, this.Build, this.Revision );
		}

		#endregion

	}

	internal class NewestVersion : AbstractVersion, INewestVersion
	{
		#region construction

		/// <summary>
		/// With every part at -1 the pattern prints "*" and matches any version; each longer
		/// constructor fixes one more leading part.
		/// </summary>
		public NewestVersion()
		{
			this.Major = -1;
			this.Minor = -1;
			this.Build = -1;
		}

		public NewestVersion( int nMajor )
			: this()
		{
			if( nMajor < 0 )
				throw new ArgumentOutOfRangeException( "nMajor" );

			this.Major = nMajor;
		}

		public NewestVersion( int nMajor, int nMinor )
			: this( nMajor )
		{
			if( nMinor < 0 )
				throw new ArgumentOutOfRangeException( "nMinor" );

			this.Minor = nMinor;
		}

		public NewestVersion( int nMajor, int nMinor, int nBuild )
			: this( nMajor, nMinor )
		{
			if( nBuild < 0 )
				throw new ArgumentOutOfRangeException( "nBuild" );

			this.Build = nBuild;
		}

		#endregion

		#region public members

		public readonly int Major;
		public readonly int Minor;
		public readonly int Build;

		#endregion

		#region ILibraryVersion implementation

		/// <summary>
		/// The "*" follows the last fixed part, so NewestVersion(3,5) gives "3.5.*".
		/// </summary>
		public override string ToString()
		{
			if( this.Major < 0 )
				return "*";

			if( this.Minor < 0 )
				return string.Format( "{0}.*", this.Major );

			if( this.Build < 0 )
				return string.Format( "{0}.{1}.*", this.Major, this.Minor );

			return string.Format( "{0}.{1}.{2}.*", this.Major, this.Minor, this.Build );
		}

		#endregion

		#region INewestVersion implementation

		/// <summary>
		/// Returns null for an empty collection or when nothing matches; among equal versions the
		/// first one found is kept because the comparison is strict. For example, pattern 3.* over
		/// {3.1, 3.4.2, 4.0} yields 3.4.2.
		/// </summary>
		public Version Evaluate( ICollection<Version> versions )
		{
			if( versions == null )
				throw new ArgumentNullException( "versions" );

			Version newest = null;
			foreach( Version version in versions )
				if( this.Matches( version ) )
					if( newest == null || version > newest )
						newest = version;

			return newest;
		}

		/// <summary>
		/// Compares only the leading parts the pattern fixes; Revision is never compared.
		/// </summary>
		private bool Matches( Version version )
		{
			System.Diagnostics.Debug.Assert( version != null );

			if( this.Major < 0 )
				return true;

			if( this.Minor < 0 )
				return version.Major == this.Major;

			if( this.Build < 0 )
				return version.Major == this.Major && version.Minor == this.Minor;

			return version.Major == this.Major && version.Minor == this.Minor && version.Build == this.Build;
		}

		#endregion

	}

	internal class SameAsContainerVersion : AbstractVersion
	{
		#region construction

		public SameAsContainerVersion() : base() {}

		#endregion

		#region ILibraryVersion implementation

		public override string ToString ()
		{
			return "=";
		}

		#endregion

	}

	public class VirtualManagedLibrary : ManagedLibrary, IVirtualManagedLibrary
	{
		/// <summary>
		/// Both roots are needed: the project info supplies the identity and path, and the library
		/// manager supplies the dependency names.
		/// </summary>
		public VirtualManagedLibrary( IProjectSource source )
		{
			ILibManObject libManObject = null;
			IProjectInfoObject projInfoObject = null;
			// The scan ends as soon as both roots are found, so later roots of the same types are
			// ignored.
			foreach( IProjectSourceNode root in source.RootObjects )
			{
				if( typeof( ILibManObject ).IsAssignableFrom( root.ObjectType ) )
					libManObject = root.GetObject() as ILibManObject;
				else if( typeof( IProjectInfoObject ).IsAssignableFrom( root.ObjectType ) )
					projInfoObject = root.GetObject() as IProjectInfoObject;
				if( libManObject != null && projInfoObject != null )
					break;
			}
			System.Diagnostics.Debug.Assert( libManObject != null && projInfoObject != null );
			// Also guards release builds, where the assertion above is not evaluated; the
			// exception carries no parameter name.
			if( libManObject == null || projInfoObject == null )
				throw new ArgumentNullException();

			string title = projInfoObject.GetValue( "Title" ) as string;
			string company = projInfoObject.GetValue( "Company" ) as string;
			string version = projInfoObject.GetValue( "Version" ).ToString();
			string concat = title + ", " + version + " (" + company + ")";

			// A name-based GUID makes the same title, version and company always map to the same
			// temporary folder, below which the path adds title, version and company folders and
			// the file Temp.library.
			Guid guid = GuidHelper.CreateNameBasedGuid( s_VirtualLibNamespace, concat, GuidHelper.UUIDVersion.Version5 );
			this.Path = System.IO.Path.Combine( APEnvironment.Engine.TemporaryFileService.GetTempFolder( 
				guid.ToString() ), Common.MakeValidIdentifier( title ), Common.MakeValidIdentifier( version ), Common.MakeValidIdentifier( company ), "Temp.library" );

			List<string> dependencies = new List<string>();
			// Stores only the name of each item the library manager enumerates, in enumeration
			// order.
			foreach( ILibManItem dependency in libManObject )
				dependencies.Add( dependency.Name );

			_projectInfo = projInfoObject;
			_dependencies = dependencies.ToArray();

			this.ProjectSource = source;
		}

		private IProjectSource ProjectSource { get; }

		/// <summary>
		/// Creates a new project on every call, using the directory and file name of Path, and
		/// marks it as a library that provides a language model and is read-only.
		/// </summary>
		public PELTELOR.ElreVia.Core.IProject GetProject()
		{
			PELTELOR.ElreVia.Core.IProjects5 projects = (PELTELOR.ElreVia.Core.IProjects5)APEnvironment.Engine.Projects;
			PELTELOR.ElreVia.Core.IProject project = projects.CreateProject( System.IO.Path.GetDirectoryName( this.Path ), System.IO.Path.GetFileName( this.Path ),
				APEnvironment.ProfileName, APEnvironment.Profile, this.ProjectSource,
				new Guid[] { PELTELOR.ElreVia.Core.ProjectAttributes.Library.Guid, PELTELOR.ElreVia.Core.ProjectAttributes.ProvidesLanguageModel, PELTELOR.ElreVia.Core.ProjectAttributes.ReadOnly } );
			return project;
		}

		/// <summary>
		/// Namespace for the name-based GUIDs; changing it moves every virtual library to a
		/// different temporary folder.
		/// </summary>
		static readonly Guid s_VirtualLibNamespace = new Guid("{D4C62C06-4645-45A1-AA71-46732FC7CFF9}");

    }

}
