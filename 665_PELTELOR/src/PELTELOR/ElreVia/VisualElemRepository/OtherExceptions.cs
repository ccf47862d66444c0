/*
 * Defines the exceptions raised by the visual element repository for library placeholders, compile
 * errors, missing elements, type table entries, the runtime DLL, profiles, main libraries and
 * updates. Most derive from VisualElementRepositoryExceptionBase and pass a string or a causing
 * exception straight to it. Several derive directly from System.Exception, and all but one of
 * those override Message to build text from Strings resource patterns and fields set in the
 * constructor. Two classes fetch their pattern through the engine's resource manager, keyed by
 * their own runtime type name. No state is shared between the classes; each keeps only what its
 * constructor receives.
 */
using System;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    #region LibraryPlaceholdersNotResolvedException

    /// <summary>
    /// The unresolved placeholder text goes unchanged to the base exception's string constructor.
    /// </summary>
    [Serializable]
    public class LibraryPlaceholdersNotResolvedException : VisualElementRepositoryExceptionBase
    {
        public LibraryPlaceholdersNotResolvedException( string stLibPlaceholders )
        : base( stLibPlaceholders )
        {
        }
    }

    #endregion LibraryPlaceholdersNotResolvedException

    #region CompileErrorException

    /// <summary>
    /// Carries compile messages as a string array that can be read back through Messages.
    /// </summary>
    [Serializable]
    public class CompileErrorException : VisualElementRepositoryExceptionBase
    {
        /// <summary>
        /// Starts as an empty array, so Messages is never null whichever constructor ran.
        /// </summary>
        private string[] _messages = new string[0];

        public CompileErrorException()
        {
        }

        public CompileErrorException( string[] messages )
        {
            // A null argument keeps the empty array, so callers can iterate Messages without a
            // null check; a non-null array is stored by reference and not copied.
            if( messages != null )
                _messages = messages;
        }

        public string[] Messages
        {
            get { return _messages; }
        }

    }

    #endregion CompileErrorException

    #region VisualElementNotInstalledException

    /// <summary>Repository exception if a visualization element is not installed in a profile</summary>
	[Serializable]
	public class VisualElementNotInstalledException : VisualElementNotInstalledExceptionBase
	{
		#region ctors
		/// <summary>Creates the exception</summary>
		/// <param name="stType">type of the missing visualization element</param>
		public VisualElementNotInstalledException( string stType )
		{
            // The stored type name is what ElementType returns and what ExceptionMessage inserts
            // into its text.
            _stType = stType;
		}
		#endregion //ctors

        #region properties
		/// <summary>Returns the exception message, incl. the visualization element type</summary>
		protected override string ExceptionMessage
		{
			// The pattern is fetched from the Strings resources under this object's runtime type
			// name, so a subclass would look up its own key; ElementType is the only format
			// argument.
			get{ return string.Format( APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), GetType().Name ), ElementType );
			}
		}

		/// <summary>Returns the name of the visualization element type which should be installed but is not</summary>
		public override string ElementType
		{
			get{ return _stType; }
		}
		#endregion //properties

        #region private fields
        private string _stType;
        #endregion //private fields
	}
	#endregion //VisualElementNotInstalledException

	#region InvalidMainLibrariesException

    /// <summary>
    /// Keeps sign and entry in its own fields rather than in the base message; Message combines
    /// them on each read.
    /// </summary>
    [Serializable]
    public class InvalidTypeTableEntryException : System.Exception
    {
        #region ctors
        public InvalidTypeTableEntryException( string stSign, string stEntry )
        {
            _stSign  = stSign;
            _stEntry = stEntry;
        }
        #endregion //ctors

        #region properties
        public override string Message
        {
            get 
            {
                // The sign is format argument 0 and the entry is argument 1 of the invalid-entry
                // pattern.
                return string.Format( Strings.InvalidTypeTableEntryException, _stSign, _stEntry );
            }
        }
        #endregion //properties

        #region private fields
        private string _stSign;
        private string _stEntry;
        #endregion //private fields
    }

    /// <summary>
    /// Same shape as InvalidTypeTableEntryException but uses the duplicate-entry pattern, again
    /// with sign before entry.
    /// </summary>
    [Serializable]
    public class DuplicateTypeTableEntryException : System.Exception
    {
        #region ctors
        public DuplicateTypeTableEntryException( string stSign, string stEntry )
        {
            _stSign = stSign;
            _stEntry = stEntry;
        }
        #endregion //ctors

        #region properties
        public override string Message
        {
            get
            {
                return string.Format( Strings.DuplicateTypeTableEntryException, _stSign, _stEntry );
            }
        }
        #endregion //properties

        #region private fields
        private string _stSign;
        private string _stEntry;
        #endregion //private fields
    }

	#endregion

    #region RuntimeDLL not available exceptions

    [Serializable]
    public class InvalidRuntimeDllVersionException : System.Exception
    {
        #region ctors
        /// <summary>
        /// bWrongInterface selects which pattern Message uses; iVersion is the number inserted into
        /// that pattern.
        /// </summary>
        public InvalidRuntimeDllVersionException( bool bWrongInterface, int iVersion )
        {
            _bWrongInterfaceVersion = bWrongInterface;
            _iVersionNeeded         = iVersion;
        }
        #endregion //ctors

        #region properties
        public override string Message
        {
            get
            {
                // Example: (true, 3) formats the interface-version pattern with 3, while (false,
                // 3) falls through to the minor-version pattern with 3.
                if( _bWrongInterfaceVersion )
                    return string.Format( Strings.InvalidRuntimeDllInterfaceVersion_Pattern, _iVersionNeeded );

                return string.Format( Strings.TooLowRuntimeDllMinorVersion_Pattern, _iVersionNeeded );
            }
        }
        #endregion //properties

        #region private fields
        private bool _bWrongInterfaceVersion;
        private int  _iVersionNeeded;
        #endregion //private fields
    }

    /// <summary>
    /// Message is a fixed resource string, and the only constructor passes nothing to
    /// System.Exception.
    /// </summary>
    [Serializable]
    public class RuntimeDllNotAvailableException : System.Exception
    {
        #region properties
        public override string Message
        {
            get
            {
                return Strings.RuntimeDllNotAvailableException;
            }
        }
        #endregion //properties
        #region ctors
        public RuntimeDllNotAvailableException()
        {
        }

        #endregion //ctors
    }

    /// <summary>
    /// Like RuntimeDllNotAvailableException, its text comes only from a resource string.
    /// </summary>
    [Serializable]
    public class RuntimeConnectionTimeOutException : System.Exception
    {
        #region properties
        public override string Message
        {
            get
            {
                return Strings.RuntimeConnectionTimeOutException;
            }
        }
        #endregion //properties
        #region ctors
        public RuntimeConnectionTimeOutException()
        {
        }

        #endregion //ctors
    }

    [Serializable]
    public class VisuRuntimeStartupException : System.Exception
    {
        #region ctors
        /// <summary>
        /// Passes an empty message to System.Exception and keeps exBase as InnerException. exBase
        /// must be non-null because Message reads InnerException.Message, and Debug.Assert checks
        /// this only in debug builds.
        /// </summary>
        public VisuRuntimeStartupException( System.Exception exBase )
            : base( "", exBase )
        {
            Debug.Assert( exBase != null );
        }
        #endregion ctors
        #region override
        public override string Message
        {
            get
            {
                // The pattern is looked up by runtime type name, as in
                // VisualElementNotInstalledException, and receives the inner exception's message,
                // so the wrapped failure text appears inside this exception's text.
                return string.Format( APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), GetType().Name ), InnerException.Message );
            }
        }
        #endregion override
    }

    #endregion //RuntimeDLL not available exceptions

    #region Location independency/Profile System exceptions

    #region General exceptions
    /// <summary>
    /// These four classes carry no data and declare no constructor, so each has only the implicit
    /// parameterless one, which calls the base's parameterless constructor.
    /// </summary>
    [Serializable]
    public class NoPrimaryProjectException : VisualElementRepositoryExceptionBase
    {
    }
    [Serializable]
    public class NoActiveProfileException : VisualElementRepositoryExceptionBase
    {
    }
    [Serializable]
    public class ProfileNotLoadedException : VisualElementRepositoryExceptionBase
    {
    }
    [Serializable]
    public class NoProfileAvailableException : VisualElementRepositoryExceptionBase
    {
    }

    /// <summary>
    /// This class and the three update-attribute classes after it each offer two constructors: one
    /// wraps a causing exception and one takes a reason string, and both forward to the base
    /// unchanged.
    /// </summary>
    [Serializable]
    public class InvalidPluginVersionConstraintException : VisualElementRepositoryExceptionBase
    {
        public InvalidPluginVersionConstraintException( Exception exReason )
            : base( exReason )
        {
        }
        public InvalidPluginVersionConstraintException( string stReason )
            : base( stReason )
        {
        }
    }


    [Serializable]
    public class InvalidVisuUpdateAttributeException : VisualElementRepositoryExceptionBase
    {
        public InvalidVisuUpdateAttributeException( Exception exReason )
            : base( exReason )
        {
        }
        public InvalidVisuUpdateAttributeException( string stReason )
            : base( stReason )
        {
        }
    }

    [Serializable]
    public class InvalidVisuElementUpdateAttibuteException : VisualElementRepositoryExceptionBase
    {
        public InvalidVisuElementUpdateAttibuteException( Exception exReason )
            : base( exReason )
        {
        }
        public InvalidVisuElementUpdateAttibuteException( string stReason )
            : base( stReason )
        {
        }
    }

    [Serializable]
    public class AutomaticVisuUpdateFailedException : VisualElementRepositoryExceptionBase
    {
        public AutomaticVisuUpdateFailedException( Exception exReason )
            : base( exReason )
        {
        }
        public AutomaticVisuUpdateFailedException( string stReason )
            : base( stReason )
        {
        }
    }

    /// <summary>
    /// Unlike its neighbours, this derives from System.Exception, so stMsg becomes the standard
    /// Message directly.
    /// </summary>
    [Serializable]
    public class UpdaterInstanceNotCreatedException : Exception
    {
        public UpdaterInstanceNotCreatedException( string stMsg ) : base( stMsg ) { }
    }
    #endregion
    #region Profile management exceptions
    /// <summary>
    /// stParam is forwarded unchanged to the base string constructor.
    /// </summary>
    [Serializable]
    public class ProfileNameNotUniqueException : VisualElementRepositoryExceptionBase
    {
        public ProfileNameNotUniqueException( string stParam )
            : base( stParam )
        {
        }
    }

    /// <summary>
    /// Carries no data and has only the implicit parameterless constructor, like the general
    /// exceptions above.
    /// </summary>
    [Serializable]
    public class LegacyProfileReadonlyException : VisualElementRepositoryExceptionBase
    {
    }

    /// <summary>
    /// Only a causing-exception constructor exists, so this can be raised only by wrapping another
    /// exception.
    /// </summary>
    [Serializable]
    public class InvalidUpdateProviderGuid : VisualElementRepositoryExceptionBase
    {
        public InvalidUpdateProviderGuid( Exception exCausing )
            : base( exCausing )
        {
        }
    }
    [Serializable]
    public class ProfileNotFoundException : VisualElementRepositoryExceptionBase
    {
        public ProfileNotFoundException( string stParam )
            : base( stParam )
        {
        }
    }
    #endregion
    #region Library management exceptions
    /// <summary>
    /// Most of these main library exceptions forward one string to the base.
    /// MainLibraryNotDeterminedException takes no argument, and AmbigousMainLibrariesException
    /// joins two names.
    /// </summary>
    [Serializable]
    public class MainLibraryNotInstalledException : VisualElementRepositoryExceptionBase
    {
        public MainLibraryNotInstalledException( string stParam )
            : base( stParam )
        {
        }
    }

    [Serializable]
    public class MainLibraryNoPlaceholderReplacementsException : VisualElementRepositoryExceptionBase
    {
        public MainLibraryNoPlaceholderReplacementsException( string stParam )
            : base( stParam )
        {
        }
    }
    [Serializable]
    public class MainLibraryNotSetException : VisualElementRepositoryExceptionBase
    {
        public MainLibraryNotSetException( string stParam )
            : base( stParam )
        {
        }
    }
    [Serializable]
    public class MainLibraryNotDeterminedException : VisualElementRepositoryExceptionBase
    {
    }
    [Serializable]
    public class AmbigousMainLibrariesException : VisualElementRepositoryExceptionBase
    {
        /// <summary>
        /// Joins both library names with a comma and a space, so "LibA" and "LibB" become "LibA,
        /// LibB", and passes that single string to the base.
        /// </summary>
        public AmbigousMainLibrariesException( string stLib1, string stLib2 )
            : base( string.Format( "{0}, {1}", stLib1, stLib2 ) )
        {
        }
    }

    #endregion
    #region Special update things

    /// <summary>
    /// The profile name is forwarded unchanged to the base string constructor.
    /// </summary>
    [Serializable]
    public class ProfileNotValidDueToVersionConstraints : VisualElementRepositoryExceptionBase
    {
        public ProfileNotValidDueToVersionConstraints( string stProfileName )
            : base( stProfileName )
        {
        }
    }

    /// <summary>
    /// stReason is forwarded unchanged to the base string constructor.
    /// </summary>
    [Serializable]
    public class UpdateAnythingNecessaryException : VisualElementRepositoryExceptionBase
    {
        public UpdateAnythingNecessaryException( string stReason )
            : base( stReason )
        {
        }
    }

    /// <summary>
    /// Carries no data and has only the implicit parameterless constructor.
    /// </summary>
    [Serializable]
    public class ProfileOnlyWithNewerLibrariesException : VisualElementRepositoryExceptionBase
    {
    }

    #endregion
    #endregion


}
