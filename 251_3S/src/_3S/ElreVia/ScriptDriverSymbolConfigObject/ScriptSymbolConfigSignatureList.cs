/*
 * Script-facing collection of either data-type signatures or top-level signatures, filled once by
 * UpdateSignatures in the constructor. Without the compiler it holds only the configured
 * (selected) signatures. With the compiler it holds every available signature; configured ones are
 * merged into the available signature with the same fully qualified name, and unmatched configured
 * ones are appended. Public members check IsValid, which asks the config object via
 * CheckSameObject. SetInvalid passes invalidation down to each signature and drops the list, after
 * which every accessor throws.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject
{
	class ScriptSymbolConfigSignatureList : ScriptSymbolConfigObjectRelatedObject<ScriptSymbolConfigObject>,
        IScriptSymbolConfigSignatureCollection, IEnumerable<IScriptSymbolConfigSignature>
	{
		/// <summary>
		/// Chooses between merging configured signatures into the compiler's available list and
		/// holding only the configured ones.
		/// </summary>
		bool _fromCompiler;
		bool	_areDataTypes;
		LList<ScriptSymbolConfigSignature>	  _signs;
        /// <summary>
        /// True only while UpdateSignatures runs. During that time IsValid answers true without
        /// calling CheckSameObject, because reading a new signature's full_qualified_name at the
        /// knownSigns step goes through this list's IsValid.
        /// </summary>
        bool _bUpdating;

		public ScriptSymbolConfigSignatureList(ScriptSymbolConfigObject symbolConfig,
			bool bFromCompiler, bool bAreDataTypes, bool bCompile)
			:base(symbolConfig)
		{
			_fromCompiler = bFromCompiler;
			_areDataTypes = bAreDataTypes;
			UpdateSignatures(bCompile);
		}

		#region IScriptSymbolConfigSignatureCollection Members

		/// <summary>
		/// Matches with C# string ==, which is ordinal and case-sensitive, unlike the
		/// case-insensitive project lookup in the helper; the first match in list order wins.
		/// </summary>
		public IScriptSymbolConfigSignature this[string full_qualified_name]
		{
			get 
			{
                if (IsValid)
                {
                    return _signs.Find(delegate(ScriptSymbolConfigSignature sign)
                                        {
                                            return sign.full_qualified_name == full_qualified_name;
                                        });
                }
                throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			
			}
		}

		public IScriptSymbolConfigSignature this[int index]
		{
			get 
			{
                if (IsValid)
				{
					return _signs[index];
				}
				throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			}
		}

		public int __len__()
		{
			if (IsValid)
			{
				return _signs.Count;
			}
			throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
			
		}

        public IEnumerator<IScriptSymbolConfigSignature> GetEnumerator()
		{
			if (IsValid)
			{                
                return _signs.GetEnumerator();
            }
			throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
		}

        IEnumerator IEnumerable.GetEnumerator()
        {
            if (IsValid)
            {
                return _signs.GetEnumerator();
            }
			throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);
        }

		/// <summary>
		/// Omitting library_id, or passing an empty one, matches only signatures that have no
		/// library id. Otherwise both name and library id must be equal, case-sensitive.
		/// </summary>
		public IScriptSymbolConfigSignature find(string name, string library_id = null)
		{
			if (IsValid)
			{
                if (string.IsNullOrEmpty(library_id))
                {
                    return _signs.Find(delegate(ScriptSymbolConfigSignature sign)
                                       {
                                           return sign.name == name && string.IsNullOrEmpty(sign.library_id);
                                       });                    
                }
                return _signs.Find(delegate(ScriptSymbolConfigSignature sign)
                                    {
                                        return sign.name == name && sign.library_id == library_id;
                                    });
			}
			throw new ScriptSymbolConfigInvalidObjectException(Strings.SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid);		
		}
		
		#endregion
		
		/// <summary>
		/// Invalidates each signature before dropping the list, so wrappers already handed out also
		/// start throwing; the null check makes repeated calls harmless.
		/// </summary>
		internal void SetInvalid()
		{
			if (_signs != null)
			{
				foreach(ScriptSymbolConfigSignature signature in _signs)
				{
					signature.SetInvalid();	
				}
				_signs = null;
			}
		}
		
		/// <summary>
		/// Reads from the config object's readable view. Data-type mode uses SelectedTypes and the
		/// available data-type signatures; otherwise it uses SelectedSignatures and the top-level
		/// signatures. The available list is fetched only when built from the compiler, with
		/// bCompile passed through.
		/// </summary>
		private void UpdateSignatures (bool bCompile)
		{
            _bUpdating = true;
            try
            {
                ISymbolConfigObject11 readable = SymbolConfig.GetReadable();
                IList<ISymbolConfigSignature> selected;
                IList<ISymbolConfigCompilerSignature> available = null;
                ICompileContext17 compiler;

                if (_areDataTypes)
                {
                    selected = readable.SelectedTypes;
                    if (_fromCompiler)
                    {
                        available = readable.GetAvailableDatatypeSignatures(bCompile, out compiler);
                    }
                }
                else
                {
                    selected = readable.SelectedSignatures;
                    if (_fromCompiler)
                    {
                        available = readable.GetAvailableTopLevelSignatures(bCompile, out compiler);
                    }
                }
                if (_fromCompiler)
                {
                    // When both lists are empty, no dictionary is built, so the project search and
                    // any precompile-context load are skipped.
                    if (available.Count > 0 || selected.Count > 0)
                    {
						IDictionary<string, LibrarySymbolInfo> lib2NS = ScriptSymbolConfigSignatureHelper.CreateNamespaceDict(readable, selected, available);
                        // Keyed by fully qualified name, so each configured signature is matched
                        // against the available ones with one lookup.
                        LDictionary<string, ScriptSymbolConfigSignature> knownSigns = 
                            new LDictionary<string, ScriptSymbolConfigSignature>(available.Count);                        
                        _signs = new LList<ScriptSymbolConfigSignature>(available.Count);
						string stFullQualifiedName;
                        string[] aNamespace;
                        ScriptSymbolConfigSignature sign;
						foreach (ISymbolConfigCompilerSignature signInfo in available)
                        {
							ScriptSymbolConfigSignature sc_sign = new ScriptSymbolConfigSignature(this, signInfo, lib2NS);
                            knownSigns.Add(sc_sign.full_qualified_name, sc_sign);
                            _signs.Add(sc_sign);
                        }
                        // The resulting order is: all available signatures in compiler order, then
                        // configured signatures that matched none, in configured order.
                        foreach (ISymbolConfigSignature signInfo in selected)
                        {
							stFullQualifiedName = ScriptSymbolConfigSignatureHelper.GetFullQualifiedName(signInfo, lib2NS, out aNamespace);
                            // Matching uses the same fully qualified name computation and the same
                            // lib2NS as the available signatures, so names agree when the library
                            // ids map to the same namespace.
                            if (knownSigns.TryGetValue(stFullQualifiedName, out sign))
                            {
                                sign.ApplyConfiguredSignature(signInfo);
                            }
                            else
                            {
                                // Uses the second constructor with the name and namespace just
                                // computed, and marks the signature as coming from the configured
                                // object.
                                ScriptSymbolConfigSignature newSign =
                                    new ScriptSymbolConfigSignature(this, signInfo, stFullQualifiedName, aNamespace);
                                _signs.Add(newSign);
                            }
                        }
                    }
					else
					{
						_signs = new LList<ScriptSymbolConfigSignature>(0);
					}
                }
                else
                {
					// Here available is null, so the dictionary covers only the libraries of the
					// configured signatures.
					IDictionary<string, LibrarySymbolInfo> lib2NS = ScriptSymbolConfigSignatureHelper.CreateNamespaceDict(readable, selected, available);
					_signs = new LList<ScriptSymbolConfigSignature>(selected.Count);
                    foreach (ISymbolConfigSignature sc_signInfo in selected)
                    {
						_signs.Add(new ScriptSymbolConfigSignature(this, sc_signInfo, lib2NS));
                    }
                }
            }
            finally
            {
                // Resets the flag even when reading the configuration throws; _signs may then
                // still be null, and IsValid reports the list as invalid.
                _bUpdating = false;
            }
		}

		internal bool FromCompiler
		{
			get { return _fromCompiler; }
		}

		internal bool AreDataTypes
		{
			get {return _areDataTypes;}
		}

		internal void Remove(ScriptSymbolConfigSignature signature)
		{
			_signs.Remove(signature);
		}

		#region ScriptSymbolConfigObjectRelatedObject Members

        internal override ScriptSymbolConfigObject SymbolConfig
		{
			get 
			{
			return _parent;	
			}
		}
		
		#endregion

        /// <summary>
        /// Outside an update, the list is valid only while _signs is set. CheckSameObject on the
        /// config object is consulted before the answer, and the null test is repeated after it.
        /// </summary>
        internal bool IsValid
        {
            get
            {
                if (_bUpdating)
                {
                    return true;
                }
                if (_signs == null)
                {
                    return false;
                }
                SymbolConfig.CheckSameObject();
                return _signs != null;
            }
        }
	}
}
