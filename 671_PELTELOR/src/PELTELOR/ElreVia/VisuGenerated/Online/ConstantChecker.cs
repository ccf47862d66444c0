namespace PELTELOR.ElreVia.VisuGenerated.Online
{
    using System;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisuGenerated.PluginAccess;

    #region constant checker class 

    /// <summary>
    /// Check whether we have a literal constant
    /// </summary>
    internal sealed class ConstantChecker
    {
        #region private constructors

        /// <summary>
        /// Prevent from instantiation.
        /// </summary>
        private ConstantChecker()
        {            
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Checks if a constant exists. If a constant exists the constant is parsed and stored in the <paramref name="obj"/>.
        /// </summary>
        /// <param name="stInstancePath">
        /// A constant to check
        /// </param>
        /// <param name="obj">
        /// If a constant exists, <paramref name="obj"/> contains the parsed constant 
        /// </param>
        /// <returns>
        /// The check result
        /// </returns>
        internal static bool IsConstant(string stInstancePath, out object obj)
        {
            // did not work so far for enums, so do not force correct style
            // just allow unspecified parsing here
            TypeClass tc = TypeClass.clUnspecified;
            // The out type class is discarded; only the parsed value is passed back.
            return IsConstant(stInstancePath, out obj, out tc);
        }

        /// <summary>
        /// Checks if a constant exists. If a constant exists the constant is parsed and stored in the <paramref name="obj"/> and <paramref name="typeClass"/>.
        /// </summary>
        /// <param name="stInstancePath">
        /// A constant to check
        /// </param>
        /// <param name="obj">
        /// If a constant exists, <paramref name="obj"/> contains the parsed constant 
        /// </param>
        /// <param name="typeClass">
        /// If a constant exists, <paramref name="typeClass"/> contains the type of the parsed constant 
        /// </param>
        /// <returns>
        /// The check result
        /// </returns>
        internal static bool IsConstant(string stInstancePath, out object obj, out TypeClass typeClass)
        {
            // Both outputs are reset before the checks, so a false result always leaves obj null
            // and typeClass clUnspecified.
            obj = null;
            typeClass = TypeClass.clUnspecified;

            bool bIsConst = false;

            // These are cheap text checks; only text that passes one of them is sent to the IEC
            // literal converter. A null path throws here and is not caught, since the try starts
            // below.
            if (IsPossibleIntegerConstant(stInstancePath) || 
                IsPossibleStringConstant(stInstancePath) || 
                IsPossibleTypedConstant(stInstancePath) || 
                IsPossibleFloatingPointConstant(stInstancePath) ||
                IsPossibleBooleanConstant(stInstancePath))
            {
                try
                {
                    // Any exception from the converter is caught below and gives false. A null
                    // result also counts as not constant.
                    _converterFromIEC.GetLiteralValue(stInstancePath, out obj, out typeClass);
                    bIsConst = obj != null;

                    // We must return the type for enumerator value so that they can be safely converted
                    if (bIsConst && typeClass == TypeClass.clEnumValue)
                    {
                        // For an enum value the type class is replaced by the class of the integer
                        // type that OnlineConstant derives, using the smallest type. For example a
                        // long 3 gives SINT's class. If no type is derived, clEnumValue is kept.
                        var onlineConstant = new OnlineConstant(obj, true);
                        if (onlineConstant.Type != null)
                        {
                            IType typ = onlineConstant.Type;
                            typeClass = typ.Class;
                        }
                    }
                }
                catch 
                {
                    bIsConst = false;
                }
            }

            return bIsConst;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Check whether we have a possible boolean literal constant
        /// </summary>
        /// <param name="stInstancePath">
        /// The string representation of the potential constant
        /// </param>
        /// <returns>
        /// True, if <paramref name="stInstancePath"/> cannot be a boolean constant.
        /// </returns>
        private static bool IsPossibleBooleanConstant(string stInstancePath)
        {
            // The comparison ignores case, so "TRUE" and "False" pass. Surrounding spaces do not.
            return stInstancePath.ToLowerInvariant().Equals("true") || stInstancePath.ToLowerInvariant().Equals("false");
        }

        /// <summary>
        /// Check whether we have a possible integer literal constant
        /// </summary>
        /// <param name="stInstancePath">
        /// The string representation of the potential constant.
        /// </param>
        /// <returns>
        /// True, if <paramref name="stInstancePath"/> cannot be an integer constant.
        /// </returns>
        private static bool IsPossibleIntegerConstant(string stInstancePath)
        {
            long lValue = 0;
            // Despite the doc comment, true means the text does parse as a long, so it may be an
            // integer constant.
            return Utilities.TryParseLong(stInstancePath, out lValue);
        }

        /// <summary>
        /// Check whether we have a possible floating point literal constant
        /// </summary>
        /// <param name="stInstancePath">
        /// The string representation of the potential constant.
        /// </param>
        /// <returns>
        /// True, if <paramref name="stInstancePath"/> cannot be a floating point constant.
        /// </returns>
        private static bool IsPossibleFloatingPointConstant(string stInstancePath)
        {
            double fValue = 0;
            return Utilities.TryParseDouble(stInstancePath, out fValue);
        }

        /// <summary>
        /// Check whether we have a possible string literal constant
        /// </summary>
        /// <param name="stInstancePath">
        /// The string representation of the potential constant.
        /// </param>
        /// <returns>
        /// True, if <paramref name="stInstancePath"/> cannot be a string constant.
        /// </returns>
        private static bool IsPossibleStringConstant(string stInstancePath)
        {
            // Only the opening quote is checked. The closing quote is left to the converter.
            return stInstancePath.StartsWith("'") || stInstancePath.StartsWith("\"");
        }

        /// <summary>
        /// Check whether we have a possible typed literal constant
        /// </summary>
        /// <param name="stInstancePath">
        /// The string representation of the potential constant.
        /// </param>
        /// <returns>
        /// True, if <paramref name="stInstancePath"/> cannot be a typed constant.
        /// </returns>
        private static bool IsPossibleTypedConstant(string stInstancePath)
        {
            // The '#' must come after at least one character, e.g. "INT#5" or "16#FF". A leading
            // '#' is rejected.
            return stInstancePath.IndexOf("#") > 0;
        }

        #endregion

        #region private members

        /// <summary>
        /// Converter for literal constants
        /// </summary>
        private static IConverterFromIEC _converterFromIEC = LanguageModelManagerAccess.ConverterFromIEC;
       
        #endregion
    }

    #endregion

    #region online constant

    /// <summary>
    /// An online constant
    /// </summary>
    [DebuggerDisplay("OnlineConstant: {_constantValue}")]
    internal sealed class OnlineConstant : IVisuOnlineVariable, IVisuOnlineVariableVarRef
    {
        /// <summary>
        /// Constant value
        /// </summary>
        private object _constantValue;

        /// <summary>
        /// Type of the constant
        /// </summary>
        private ICompiledType _type;

        /// <summary>
        /// Initializes a new instance of the OnlineConstant class.
        /// </summary>
        /// <param name="constantValue">Constant value</param>        
        internal OnlineConstant(object constantValue)
            : this(constantValue, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OnlineConstant class.
        /// </summary>
        /// <param name="constantValue">
        /// Constant value
        /// </param>
        /// <param name="bUseSmallestIntType">
        /// Should we use the smallest type that can hold the value
        /// </param>
        internal OnlineConstant(object constantValue, bool bUseSmallestIntType)
        {
            _constantValue = constantValue;
            // The type is fixed at construction. A value that is not a long, ulong, double, string
            // or bool leaves Type null.
            DeriveType(bUseSmallestIntType);
        }

        /// <summary>
        /// Derive constant type
        /// </summary>
        /// <param name="bUseSmallestIntType">
        /// Should we use the smallest type that can hold the value
        /// </param>
        private void DeriveType(bool bUseSmallestIntType)
        {
            if (_constantValue is long)
            {
                if (bUseSmallestIntType)
                {
                    long actualValue = (long)_constantValue;
                    // Each range test takes the first type that fits, e.g. 100 becomes SINT, 1000
                    // becomes INT, 100000 becomes DINT and 5000000000 becomes LINT.
                    if ((actualValue <= sbyte.MaxValue) && (actualValue >= sbyte.MinValue))
                    {
                        _type = TypeUtilities.SintType;
                    }
                    else if ((actualValue <= short.MaxValue) && (actualValue >= short.MinValue))
                    {
                        _type = TypeUtilities.IntType;
                    }
                    else if ((actualValue <= int.MaxValue) && (actualValue >= int.MinValue))
                    {
                        _type = TypeUtilities.DIntType;
                    }
                    else
                    {
                        _type = TypeUtilities.LIntType;
                    }
                }
                else
                {
                    // Without the smallest-type option every signed integer becomes LINT, whatever
                    // its size.
                    _type = TypeUtilities.LIntType;
                }

                return;
            }

            if (_constantValue is ulong)
            {
                if (bUseSmallestIntType)
                {
                    ulong actualValue = (ulong)_constantValue;
                    // The same steps for unsigned values: 200 becomes USINT, 60000 becomes UINT
                    // and 70000 becomes UDINT.
                    if (actualValue <= byte.MaxValue)
                    {
                        _type = TypeUtilities.USintType;
                    }
                    else if (actualValue <= ushort.MaxValue)
                    {
                        _type = TypeUtilities.UIntType;
                    }
                    else if (actualValue <= uint.MaxValue)
                    {
                        _type = TypeUtilities.UDIntType;
                    }
                    else
                    {
                        _type = TypeUtilities.ULIntType;
                    }
                }
                else
                {
                    _type = TypeUtilities.ULIntType;
                }

                return;
            }

            // Only double maps to a floating type. A float or decimal value gets no type.
            if (_constantValue is double)
            {
                _type = TypeUtilities.LRealType;
                return;
            }

            if (_constantValue is string)
            {
                _type = TypeUtilities.StringType;
                return;
            }

            if (_constantValue is bool)
            {
                _type = TypeUtilities.BoolType;
            }
        }

        #region IVisuOnlineVariable Members

        /// <summary>
        /// Is this variable considered "good", solely based on its type of connection (InstancePath/Literal)
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param> 
        /// <returns>
        /// This will always return true.
        /// </returns>
        public bool IsGood(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return true;
        }

        /// <summary>
        /// Current display state of this Constant
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// This will always return Undefined
        /// </returns>
        public PELTELOR.ElreVia.Core.Online.VarRefState GetState(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return PELTELOR.ElreVia.Core.Online.VarRefState.Undefined;
        }

        /// <summary>
        /// Return Constant Value.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Current value of the constant.
        /// </returns>
        public object GetValue(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return _constantValue;
        }

        /// <summary>
        /// Return Constant Value in double format.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Current value of the constant as double.
        /// </returns>
        public double GetValueAsDouble(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return Utilities.ConvertToDouble(GetValue(globalContext));
        }

        /// <summary>
        /// Return Constant Value in string format.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// String representation of the constant.
        /// </returns>
        public string GetValueAsString(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // Convert.ToString gives an empty string for a null constant, unlike InstancePath,
            // which throws.
            return Convert.ToString(GetValue(globalContext)); 
        }

        /// <summary>
        /// Return true. 
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// True.
        /// </returns>
        public bool Resume(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return true;
        }

        /// <summary>
        /// Release
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public void Release(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {            
        }
        
        /// <summary>
        /// Suspend Monitoring.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public void Suspend(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
        }

        /// <summary>
        /// Write Back a Constant
        /// </summary>
        /// <param name="obj">
        /// The value to be written.
        /// </param>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public void WriteValue(object obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
        }

        /// <summary>
        /// Write Back a Constant
        /// </summary>
        /// <param name="obj">
        /// The value to be written.
        /// </param>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public void WriteValueAsDouble(double obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
        }

        /// <summary>
        /// Write Back a Constant
        /// </summary>
        /// <param name="obj">
        /// The value to be written.
        /// </param>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        public void WriteValueAsString(string obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
        }

        /// <summary>
        /// Return Hashcode of the constant.
        /// </summary>
        /// <param name="globalContext">
        /// Parameter to override the default mechanism of the VisualElemtRepository to determin the application which is represented through this GlobalContext
        /// </param>
        /// <returns>
        /// Hash code of this constant value.
        /// </returns>
        public long GetChecksum(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {           
            // The hash of the value is used as the checksum, so it stays the same for the object's
            // lifetime. A null constant throws here.
            return _constantValue.GetHashCode();
        }

        /// <summary>
        /// Dispose variable
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #region IVisuOnlineVariableVarRef Members

        /// <summary>
        /// Gets the type of the constant.
        /// </summary>
        public ICompiledType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Returns the owning element, always returns null
        /// </summary>
        public IVisualElementIEC OwningElement
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the instance path of the constant, assumes tostring value for constant.
        /// </summary>
        public string InstancePath
        {
            // A null constant throws here. The text is ToString with the current culture, so a
            // double may not match its original literal text.
            get { return _constantValue.ToString(); }
        }

        #endregion
    }

    #endregion
}
