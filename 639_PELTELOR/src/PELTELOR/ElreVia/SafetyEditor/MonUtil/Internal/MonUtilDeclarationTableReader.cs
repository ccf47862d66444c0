/*
 * Reads the declaration table section through the shared SafetyCodeReader and turns its entries
 * into named, typed path items. ReadSection must run first to collect the raw entries.
 * CreateDeclarations then resolves names and types through the string and value table readers, and
 * only after that may Declarations be read, which debug builds assert.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyEditor.MonUtil.Internal
{
	#region class MonUtilDeclarationTableReader
	[ConditionalActivateMessages("AP.Safety")]
	internal class MonUtilDeclarationTableReader : AbstractMonUtilCodeSectionReader 
	{
		private bool _bCreateDeclarationsCalled;
		private bool _bReadSectionCalled;
		private List<MonUtilBinaryDeclaration> _binDeclarations = new List<MonUtilBinaryDeclaration>();
		private List<MonUtilBinaryPathItem> _declarations = new List<MonUtilBinaryPathItem>();
		
		#region methods
		internal MonUtilDeclarationTableReader (CodeFormat.SafetyCodeReader scr): base (scr)
		{
		}

		internal override void ReadSection()
		{
			ReadSectionTag(_3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatSectionTags.DeclarationTable2);
			// The entry count comes first; a zero or negative count leaves the table empty.
			int nNumberOfDeclarations = CodeReader.ReadInt32();
			for (int i = 0; i < nNumberOfDeclarations; i++)
			{
				MonUtilBinaryDeclaration binDeclaration = new MonUtilBinaryDeclaration();
				int nDeclCodeAndCommentRef;
				int nTypeOrInitAndNameRef;
				CodeReader.ReadDeclarationEntry(out nDeclCodeAndCommentRef, out nTypeOrInitAndNameRef);
				binDeclaration.DeclCodeAndCommentRef = nDeclCodeAndCommentRef;
				binDeclaration.TypeOrInitAndNameRef = nTypeOrInitAndNameRef;
				_binDeclarations.Add(binDeclaration);
			}
			// This flag is set only after every entry has been read, so an exception during
			// reading leaves it false.
			_bReadSectionCalled = true;
		}

		internal List<MonUtilBinaryPathItem> Declarations
		{
			get
			{
				Debug.Assert(_bCreateDeclarationsCalled);
				return _declarations;
			}
		}
		
		/// <summary>
		/// Sub-declarations and out-commented entries are skipped, but each path item keeps its
		/// original table index i. Each call appends to the list without clearing it.
		/// </summary>
		internal void CreateDeclarations(MonUtilStringTableReader mustr
			, MonUtilValueTableReader muvtr, string stObjectName)
		{
			Debug.Assert(_bReadSectionCalled);
			Debug.Assert(mustr != null);
			
			for (int i = 0; i < _binDeclarations.Count; i++)
			{
				MonUtilBinaryDeclaration binDeclaration = _binDeclarations[i];
				if (!binDeclaration.IsSubDeclaration)
				{
					string stName = mustr.GetString(binDeclaration.NameStringRef);
					// Every "$" stands for the object name, so "$_Out" with object "Obj" becomes
					// "Obj_Out".
					stName = stName.Replace("$", stObjectName);
					string stType;

					// Without a value table reader, the type falls back to the resolved name.
					if (null == muvtr)
					{
						stType = stName;
					}
					else
					{
						// The value-ref flag decides which table TypeOrInitRef indexes.
						if (binDeclaration.HasValueRef)
						{
							stType = muvtr.GetTypeOfValue(binDeclaration.TypeOrInitRef);
						}
						else
						{
							stType = mustr.GetString(binDeclaration.TypeOrInitRef);
						}
					}

					if (!binDeclaration.OutCommented)
					{
						_declarations.Add(new MonUtilBinaryPathItem(
							stName, stType, i));
					}
					else
					{
						CodeFormat.CodeFormatHelper.DoNothingButRespectCodingRules();
					}
				}
				else
				{
					CodeFormat.CodeFormatHelper.DoNothingButRespectCodingRules();
				}
			}
			_bCreateDeclarationsCalled = true;
		}
		#endregion

		#region properties and fields
		#endregion
	}
	#endregion
}
