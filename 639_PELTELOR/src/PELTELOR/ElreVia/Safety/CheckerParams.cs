/*
 * Holds the checker's settings: four integer limits with defaults, and five on/off warning
 * switches packed as bits into the public WarningFlags word. Each Warn* property and
 * WarningsAsErrors reads or toggles exactly one bit of that word, so the field and the properties
 * always agree. The copy constructor rebuilds a new instance from any ICheckerParams through these
 * same properties.
 */
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety
{
  /// <summary>
	/// Checker parameters, implements the ICheckerParams interface
	/// </summary>
	public class CheckerParams : ICheckerParams
	{
    #region Constants
    private const int DEFAULT_SIGNIFICANT = 20;
    private const int DEFAULT_MAXUSERDECL = 50;
    private const int DEFAULT_MAXNETWORKS = 50;
    private const int DEFAULT_MAXCALLS = 20;
    // Disable SourceCodeRule "VariableNamesShouldNotBeTooShort"
    // It makes no sense in this context
#pragma warning disable 7136
    private const uint DEFAULT_WARN = (WARN_OBJ_COMMENT | WARN_OBJ_USEAGE | WARN_VAR_USEAGE | WARN_OUTCOMMENTED);
    /// <summary>
    /// Each warning mask is a distinct bit, so DEFAULT_WARN combines them as 1|2|4|8 = 15: a new
    /// instance warns on all four kinds and leaves warnings-as-errors off.
    /// </summary>
    private const uint WARN_OBJ_COMMENT=1; // Define Warning-Mask for Missing Object-Comment
    private const uint WARN_OBJ_USEAGE=2;  // Define Warning-Mask for Object-Useage
    private const uint WARN_VAR_USEAGE=4;  // Define Warning-Mask for Variable-Useage
    private const uint WARN_OUTCOMMENTED=8;// Define Warning-Mask for Out-Commented Code
    /// <summary>
    /// Uses the top bit, 0x80000000, so it never overlaps the low warning bits.
    /// </summary>
    private const uint WARN_AS_ERRORS=0x80000000;  // Define Warning-Mask for Warnings as Errors
#pragma warning restore 7136
    #endregion

    #region Member-Variables
    private uint _uTgtExecVersion = 0;  // the targetexecuting safety-version

    /// <summary>
    /// The Warn* properties below are views onto this word, so writing the field directly changes
    /// what they report.
    /// </summary>
    [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		public uint WarningFlags = DEFAULT_WARN; // contains info about warnings to be created configuration and workmode depending

		private int _nMaxNumSignificantCharacters = DEFAULT_SIGNIFICANT;
		private int _nMaxNumUserDeclarations = DEFAULT_MAXUSERDECL;
		private int _nMaxNumNetworks = DEFAULT_MAXNETWORKS;
		private int _nMaxNumCalls = DEFAULT_MAXCALLS;
		#endregion

		public CheckerParams()
		{
		}

		/// <summary>
		/// Copies through the setters, so the new WarningFlags is rebuilt bit by bit from cp's five
		/// booleans, not copied as a raw word. A null cp throws NullReferenceException on the first
		/// member access.
		/// </summary>
		public CheckerParams(ICheckerParams cp)
		{
			_uTgtExecVersion = cp.TgtExecVersion;
			WarnMissingObjectComments = cp.WarnMissingObjectComments;
			WarnObjectUseage = cp.WarnObjectUseage;
			WarnVarOrLabelUseage = cp.WarnVarOrLabelUseage;
			WarnOutCommented = cp.WarnOutCommented;
			WarningsAsErrors = cp.WarningsAsErrors;
			MaxNumSignificantCharacters = cp.MaxNumSignificantCharacters;
			MaxNumUserDeclarations = cp.MaxNumUserDeclarations;
			MaxNumNetworks = cp.MaxNumNetworks;
			MaxNumCalls = cp.MaxNumCalls;
		}
		#region ICheckerParams Members

    /// <summary>
    /// Accempannying-Version of Safety > 4... Just for telling which interpretation of X-pi should be used
    /// </summary>
    public uint TgtExecVersion
    {
      get{ return _uTgtExecVersion;}
      set {_uTgtExecVersion = value;}
    }

    public bool WarnMissingObjectComments 
		{
			get
			{
				// Non-zero after masking means the bit is set.
				return ((WarningFlags & WARN_OBJ_COMMENT) != 0);
			}
			set
			{
				// Sets or clears only this bit. For example, with WarningFlags 15 and value false,
				// the result is 15 & ~1 = 14.
				if (value)
					WarningFlags |= WARN_OBJ_COMMENT;
				else
					WarningFlags &= ~WARN_OBJ_COMMENT;
			}
		}

		public bool WarnObjectUseage 
		{
			get
			{
				return ((WarningFlags & WARN_OBJ_USEAGE) != 0);
			}
			set
			{
				if (value)
					WarningFlags |= WARN_OBJ_USEAGE;
				else
					WarningFlags &= ~WARN_OBJ_USEAGE;
			}
		}

		public bool WarnVarOrLabelUseage 
		{
			get
			{
				return ((WarningFlags & WARN_VAR_USEAGE) != 0);
			}
			set
			{
				if (value)
					WarningFlags |= WARN_VAR_USEAGE;
				else
					WarningFlags &= ~WARN_VAR_USEAGE;
			}
		}

		public bool WarnOutCommented 
		{
			get
			{
				return ((WarningFlags & WARN_OUTCOMMENTED) != 0);
			}
			set
			{
				if (value)
					WarningFlags |= WARN_OUTCOMMENTED;
				else
					WarningFlags &= ~WARN_OUTCOMMENTED;
			}
		}

    public bool WarningsAsErrors 
    {
      get
      {
        // Uses the top bit. The setter clears it with ~0x80000000 = 0x7FFFFFFF.
        return ((WarningFlags & WARN_AS_ERRORS) != 0);
      }
      set
      {
        if (value)
          WarningFlags |= WARN_AS_ERRORS;
        else
          WarningFlags &= ~WARN_AS_ERRORS;
      }
    }


		/// <summary>
		/// None of the limits are range-checked, so any int, including zero or a negative value, is
		/// stored as given.
		/// </summary>
		public int MaxNumSignificantCharacters
		{
			get{ return _nMaxNumSignificantCharacters; }
			set{ _nMaxNumSignificantCharacters = value; }
		}

		public int MaxNumUserDeclarations
		{
			get{ return _nMaxNumUserDeclarations; }
			set{_nMaxNumUserDeclarations = value;}
		}

		public int MaxNumNetworks
		{
			get{ return _nMaxNumNetworks; }
			set{ _nMaxNumNetworks = value; }
		}

		public int MaxNumCalls
		{
			get{ return _nMaxNumCalls; }
			set{ _nMaxNumCalls = value; }
		}
		#endregion
	}
}
