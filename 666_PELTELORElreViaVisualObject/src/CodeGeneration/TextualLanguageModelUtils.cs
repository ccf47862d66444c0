using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using Drawing = System.Drawing;

using static PELTELOR.ElreVia.VisualObject.CodeGeneration.Attributes;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	public static class TextualLanguageModelUtils
	{
		/// <summary>
		/// Writes the language model data for the given global var list.
		/// </summary>
		/// <param name="writer">The writer to write the data to.</param>
		/// <param name="guid">The Guid of the global var list.</param>
		/// <param name="stListName">The name of the global var list.</param>
		/// <param name="dh">The declaration helper.</param>
		/// <param name="stMessageGuid">The message Guid. Can be <b>null</b>, then there will be no message generated.</param>
		/// <param name="stGlobalInitSlot">The requested init slot. Can be <b>null</b> or empty, then no global init slot value will be generated.</param>
		/// <param name="flags">The signature flags of the global var list.</param>
		[Obsolete("DeclarationHelper as a parameter is deprecated. Use WriteGlobalVarList(XmlWriter, Guid, string, string, string, string, VisuSignatureFlag, bool) instead; If dh==null, the ATTRIBUTE NO_ANALYSIS-><c>Common.ATTRIBUTE_NO_ANALYSIS_ON</c> pragma is generated.", false)]
		internal static void WriteGlobalVarList(XmlWriter writer, Guid guid, string stListName, DeclarationHelper dh, string stMessageGuid, string stGlobalInitSlot, VisuSignatureFlag flags)
		{
			string stDecl=null;
			if (dh!=null)
				stDecl=dh.GenerateST();

			if (string.IsNullOrEmpty(stDecl))
			{
				stDecl="VAR_GLOBAL"+"\n"+";"+"\n"+"END_VAR";
			}
			
			if (CompilerVersions.GE_V35_13)
			{
				stDecl="{attribute 'no-analysis'}"+"\r\n"+stDecl;
			}
			
			WriteGlobalVarList(writer, guid, stListName, stDecl, stMessageGuid, stGlobalInitSlot, flags, false);
		}
		
		internal static void WriteGlobalVarList(XmlWriter writer, Guid guid, string stListName, string stDeclaration, string stMessageGuid, string stGlobalInitSlot, VisuSignatureFlag flags, bool inhibitOnlineChange)
		{
			if (writer==null)
				throw new ArgumentNullException("writer");
			
			if (string.IsNullOrEmpty(stDeclaration))
			{
				stDeclaration="VAR_GLOBAL"+"\n"+";"+"\n"+"END_VAR";
			}

			writer.WriteStartElement("global-interface");
			writer.WriteAttributeString("id", guid.ToString());
			writer.WriteAttributeString("name", stListName);
			if (inhibitOnlineChange)
			{
				writer.WriteAttributeString("inhibit-online-change", System.Xml.XmlConvert.ToString(true));
			}
			writer.WriteStartElement("interface");
			
			//Init-Slot als 1.Zeile
			if (stGlobalInitSlot!=null && stGlobalInitSlot.Length>0)
				writer.WriteString(string.Format("{{attribute 'global_init_slot' := '{0}'}}",stGlobalInitSlot));
			
			SignatureFlag sigFlags=0;
			if ((flags & VisuSignatureFlag.LinkAlways) != 0)
			{
				sigFlags |= SignatureFlag.ForceFullLink;
			}
			if ((flags & VisuSignatureFlag.Generated) !=0)
			{
				sigFlags |= SignatureFlag.Generated;
			}
			if ((flags & VisuSignatureFlag.SuperGlobal) !=0)
			{
				sigFlags |= SignatureFlag.SuperGlobal;
			}
			if (sigFlags!=0)
			{
				writer.WriteString(string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, (long)sigFlags));
			}
			if ((flags & VisuSignatureFlag.CheckEvenIfSuperGlobal)!=0)
			{
				writer.WriteString(string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_CHECKSUPERGLOBAL));
			}
			
			if (CompilerVersions.GE_V35_6)
			{
				writer.WriteString(string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_EXPLICIT_INIT_EXIT_HANDLING, Constants.VisuGeneratedExplicitInitExitKeyCmpVerDependent));
			}
				
			if (stMessageGuid!=null)
				writer.WriteString(stMessageGuid);
			
			writer.WriteString(stDeclaration);
			writer.WriteEndElement(); // interface
			writer.WriteEndElement(); // global-interface
		}

		public static void GeneratePouLanguagemodel(
			XmlWriter xmlwriter,
			string stName,
			Guid gdPou,
			string stDecl,
			string stImpl,
			string stMessageGuid)
		{
#if DEBUG
			if (stName==null)
				throw new ArgumentNullException("stName");
			if (gdPou==Guid.Empty)
				throw new ArgumentNullException("gdPou");
			if (stDecl == null)
				throw new ArgumentNullException("stDecl");
#endif

			xmlwriter.WriteStartElement("pou");
			xmlwriter.WriteAttributeString("id", System.Xml.XmlConvert.ToString(gdPou));
			xmlwriter.WriteAttributeString("name", stName);
			
			// slot: declaration
			xmlwriter.WriteStartElement("interface");

			// message guid
			xmlwriter.WriteString(stMessageGuid);

			xmlwriter.WriteString(stDecl);
			xmlwriter.WriteEndElement();

			GenerateLanguageModelBody(xmlwriter, stMessageGuid, stImpl);
			xmlwriter.WriteEndElement();
		}

		public static void GenerateMethodLanguageModel(
			XmlWriter xmlwriter,
			string stName,
			Guid gdPou,
			Guid gdMethod,
			string stDecl,
			string stImpl,
			string stMessageGuid,
			bool bInhibitOnlineChange)
		{
#if DEBUG
			if (stName==null)
				throw new ArgumentNullException("stName");
			if (gdPou==Guid.Empty)
				throw new ArgumentNullException("gdPou");
			if (gdMethod==Guid.Empty)
				throw new ArgumentNullException("gdMethod");
			if (stDecl == null)
				throw new ArgumentNullException("stDecl");
#endif

			xmlwriter.WriteStartElement("method");
			xmlwriter.WriteAttributeString("id", System.Xml.XmlConvert.ToString(gdMethod));
			xmlwriter.WriteAttributeString("pou-id", System.Xml.XmlConvert.ToString(gdPou));
			xmlwriter.WriteAttributeString("name", stName);

			// slot: declaration
			xmlwriter.WriteStartElement("interface");

			// message guid
			xmlwriter.WriteString(stMessageGuid);

			xmlwriter.WriteString(stDecl);
			xmlwriter.WriteEndElement();

			GenerateLanguageModelBody(xmlwriter, stMessageGuid, stImpl);
			xmlwriter.WriteEndElement();
		}
		
		internal static void CreateDutForDialog(XmlWriter writer, string visuObjName, Guid dialogDutGuid, VisualizationInterfaceInfo itfInfo)
		{
			Debug.Assert(visuObjName != null, "visuObjName != null");
			string dutName = visuObjName + Common.DIALOG_DUT_EXTENSION;
			writer.WriteStartElement("data-type");
			writer.WriteAttributeString("id", XmlConvert.ToString(dialogDutGuid));
			writer.WriteAttributeString("name", dutName);

			System.Text.StringBuilder strInterface = new System.Text.StringBuilder(100 + itfInfo.Variables.Length * 100);
			strInterface.AppendFormat("{{implicit on}}\r\nTYPE {0}:\r\nSTRUCT\r\n", dutName);
			foreach (VarInfo vari in itfInfo.Variables)
			{
				if (vari.vartype!=Operator.TYPEAPP)
					strInterface.AppendFormat("{0}\r\n", vari.GetDeclaration());
			}
			strInterface.Append("END_STRUCT\r\n");
			strInterface.Append("END_TYPE\r\n" + "{implicit off}\r\n");

			writer.WriteElementString("interface", strInterface.ToString());
			writer.WriteEndElement();	// data-type
		}

		/// <summary>
		/// Checks for required profile of the given POU. Reports an error if there is no profile information or if the required profile is more restrictive than the device profiles.
		/// </summary>
		/// <param name="stPouName">Name of the POU.</param>
		/// <param name="lNecessaryProfileId">Necessary profile id, should be at least 0. In case of a smaller value it defaults to 0.</param>
		/// <returns>An error code text or <see cref="string.Empty"/> if no error is detected.</returns>
		public static string GetProfileCompatibilityError(string stPouName, long lNecessaryProfileId)
		{
			if (stPouName==null)
				throw new ArgumentNullException("stPouName");
			
			if (CompilerVersions.LT_V33)
				return string.Empty;

			if (lNecessaryProfileId<0)
				lNecessaryProfileId=0;

			var devicePouProfileCheckStatement = GeneratedVisuAttributes.GetProfileCompatibilityAttribute(lNecessaryProfileId);
			return string.Format(
				"{{IF NOT hasattribute(pou:{0}, '{1}') AND hasattribute(pou:{0}, '{2}') AND NOT defined(VISU_PROFILECOMPATIBILITY_IGNORE) AND NOT defined(VISU_PROFILECOMPATIBILITY_IGNORE_{3}) }}\r\n" +
				"\t{{error '{4}' show_compile}}\r\n" +
				"{{END_IF}}\r\n", new object[]{
					stPouName,
					devicePouProfileCheckStatement,
                    "visuattr_hasprofilecompatibility",
                    stPouName.Replace('.','_'), //Die Punkte müssen durch Unterstriche ersetzt werden, ansonsten wird der Define nicht gefunden.
            Strings.VisuProfileMismatch_Error});
		}

        internal static string GetStyleEntryNotExistingWarning(INamedStyleObject nso)
        {
            Debug.Assert(nso!=null, "nso != null");

            string stMessage=string.Format(Strings.StyleValueNotDefined_Warning, nso.CanonicalName);
            if (CompilerVersions.GE_V35_7)
                return string.Format("{{IF NOT defined(CheckAllPoolObjects)}} {{warning '{0}' show_compile}} {{END_IF}}", stMessage); // enables to suppress warning when checking whole pool (compiling styles pool)
            return string.Format("{{warning '{0}' show_compile}}", stMessage);
        }

		/// <summary>
		/// Generates ST code for a font color assignemnt.
		/// </summary>
		/// <param name="stFontAccess">The font access.</param>
	    /// <param name="objColor">The color.</param>
	    /// <param name="bAddWarning">Whether to add a warning if a named style value is not available.</param>
		/// <param name="bWarningRequired">Whether a warning will be added.</param>
		/// <returns></returns>
	    private static string GenerateFontColorAssignment(string stFontAccess, object objColor, bool bAddWarning, out bool bWarningRequired)
		{
			INamedStyleColor color = objColor as INamedStyleColor;
		    if (color!=null)
		    {
		        string stColorConstIdentifier=StylesNamedObjectsHelper.GetNamedObjectIdentifier(color.CanonicalName, true);
				string stColorExpr=stColorConstIdentifier;
				
				bWarningRequired=true;
				if (CompilerVersions.GE_V35_6)
				{
					if (color.OriginalColor.A<0xFF) 
					{
						uint mask=0;
						mask=color.OriginalColor.A;
						mask<<=24;
						mask|=0x00FFFFFF;
						stColorExpr=string.Format("{0} AND {1}", mask.ToString(), stColorConstIdentifier);
					}
					//For the element-"Button", "Meter" or "Potentiometer" a special stype "FontColor" or "LabelfontColor" will be used in their texts. 
					//For this output the failback value is used if the style value is not defined and no warning output.
					if (color.CanonicalName=="Element-Meter-LabelFontColor"  || color.CanonicalName=="Element-Potentiometer-LabelFontColor" || color.CanonicalName=="Element-Button-FontColor")
					{
						bAddWarning=false;
						bWarningRequired=false;
					}
				}
				

		        string stColor=color.FallbackValue.ToString();
				string stWarning=string.Empty;
				if (bAddWarning)
                {
                    stWarning = GetStyleEntryNotExistingWarning(color);
                }

		        return string.Format("\r\n" +
                    "{{IF defined(variable:{0})}}\r\n" +
                    "\t{1}.Color := {4};\r\n" +
                    "{{ELSE}}\r\n" +
                    "    {2}\r\n" +
                    "\t{1}.Color := {3};\r\n" +
                    "{{END_IF}}\r\n",
                    stColorConstIdentifier,	// 0
                    stFontAccess,	// 1
                    stWarning,	// 2
                    stColor,	// 3
                    stColorExpr);	// 4
            }
		    Debug.Assert(objColor is Drawing.Color, "color is System.Drawing.Color");
		    var col = (Drawing.Color) objColor;
		    bWarningRequired = false;
		    return string.Format("{0}.Color := {1};", stFontAccess, (uint)col.ToArgb());
        }

        /// <summary>
        /// Generates ST code for font description initialization, if font substitution is used. Otherwise generates ST code for a font color assignment.
        /// </summary>
        /// <param name="fontDesc">Font description.</param>
        /// <param name="stCurAccess">Access Path to font.</param>
        /// <returns>ST code. Should be inserted into the 'init' pous.</returns>
        private static string GenerateFontDescriptionInitializationHelp(IFontDescription fontDesc, string stCurAccess)
        {
            Debug.Assert(fontDesc != null, "fontDesc != null");
            Debug.Assert(stCurAccess != null, "stCurAccess != null");
            return string.Format("{0}.Name := '{1}';"+"\r\n"+
                                 "{0}.Height := {2};" + "\r\n" +
                                 "{0}.Flags := {3};" + "\r\n",
                                 stCurAccess, fontDesc.Name, fontDesc.Size, Utilities.ConvertFontStyle(fontDesc));
        }

        /// <summary>
        /// Determines if a font description will be generated in GenerateFontDescriptionInitializationIf(). Useful to implicitly only call ApplicationController.GenerateFontDescriptionInitializationIf() once per pou.
        /// </summary>
        /// <param name="stn">The structured type node.</param>
        /// <param name="context">The code generation context.</param>
        /// <returns>Whether a font description will be generated in GenerateFontDescriptionInitializationIf().</returns>
        internal static bool HaveToGenerateFontDescription(IStructuredTypeNode stn, CodeGenContext context)
        {
            IFontDescription fontDesc;
            return HaveToGenerateFontDescription(stn, context, out fontDesc);
        }

        /// <summary>
        /// Determines if a font description will be generated in GenerateFontDescriptionInitializationIf(). Useful to implicitly only call ApplicationController.GenerateFontDescriptionInitializationIf() once per pou.
        /// </summary>
        /// <param name="stn">The structured type node.</param>
        /// <param name="context">The code generation context.</param>
		/// <param name="fontDesc">The font description.</param>
        /// <returns>Whether a font description will be generated in GenerateFontDescriptionInitializationIf().</returns>
		private static bool HaveToGenerateFontDescription(IStructuredTypeNode stn, CodeGenContext context, out IFontDescription fontDesc)
        {
            Debug.Assert(stn != null, "stn != null");
            Debug.Assert(context != null, "context != null");

            fontDesc = null;
            IStructuredTypeNodeHasValue stnHasValue = stn as IStructuredTypeNodeHasValue;
            if (stnHasValue == null)
                return false;

            object val = stnHasValue.Value;
            IConstantWithOptionalExpression constExpr = null;
            IConstantWithOptionalExpression cwoe = val as IConstantWithOptionalExpression;
            if (cwoe != null && string.IsNullOrEmpty(cwoe.Expression))
            {
                constExpr = cwoe;
                val = constExpr.Constant;
            }

            ArrayList arrList = val as ArrayList;
            if (arrList == null)
                return false;

            if (arrList.Count < 1)
                return false;

			fontDesc = arrList[0] as IFontDescription;
            if (fontDesc == null)
            {
                fontDesc = VisuUtilities.StructuredTypeFontDescription.FillFontDescription(stn, APEnvironment.CreateFontDescription);
            }
            if (fontDesc == null)
                return false;

            if (!Utilities.NodeHasAttribute(stn, CommonAttributes.EditorType, context.LanguageModelVersionCombined, "EditorType") ||
                ((ITypeNode)stn).Attributes.GetAttributeValue("EditorType") != "Font")
            {
                if (constExpr == null)
                    return false;
            }

			return true;
		}

		/// <summary>
		/// Generates ST code for a font color assignemnt.
		/// </summary>
		/// <param name="stn">The type node of the font description.</param>
		/// <param name="context">The code generation context.</param>
		/// <param name="stCurAccess">The font access.</param>
		/// <returns></returns>
		internal static string GenerateFontDescriptionInitializationIf(IStructuredTypeNode stn, CodeGenContext context, string stCurAccess)
		{
            List<string> styleEntryNames;
		    return GenerateFontDescriptionInitializationIf(stn, context, stCurAccess, out styleEntryNames);
		}

        internal static string GenerateFontDescriptionInitializationIf(IStructuredTypeNode stn, CodeGenContext context, string stCurAccess, out List<string> styleEntryNames)
		{
			Debug.Assert(stn != null, "stn != null");
			Debug.Assert(context != null, "context != null");
			Debug.Assert(stCurAccess != null, "stCurAccess != null");

		    styleEntryNames = null;
			IFontDescription fontDesc;
			bool bHaveToGenerateFontDescription=HaveToGenerateFontDescription(stn, context, out fontDesc);
			if (!bHaveToGenerateFontDescription)
				return null;

			INamedStyleFont namedFont=fontDesc as INamedStyleFont;
			if (namedFont!=null)
			{
				string fontUsed = StylesNamedObjectsHelper.GetNamedObjectIdentifier(namedFont.CanonicalName, true);
                string warning = GetStyleEntryNotExistingWarning(namedFont);
			    bool bWarningRequired;
                string stFontColor;
                if (CompilerVersions.GE_V35_8)
                {
                    stFontColor = GenerateFontColorAssignment(stCurAccess, namedFont.FontColor, false, out bWarningRequired);
                } else {
					stFontColor = GenerateFontColorAssignment(stCurAccess, namedFont.FontColor, true, out bWarningRequired);
                }
                string stFontDefault = GenerateFontDescriptionInitializationHelp((IFontDescription)namedFont.FallbackValue, stCurAccess);
                if (CompilerVersions.GE_V35_8)
                {
                    styleEntryNames = new List<string>();
                    styleEntryNames.Add(namedFont.CanonicalName);
					INamedStyleColor col = namedFont.FontColor as INamedStyleColor;
                    if (col!=null && bWarningRequired)
                    {
                        styleEntryNames.Add(col.CanonicalName);
                    }
                    warning = string.Empty;
                }
				string stImplicitOn="{implicit on}"+Environment.NewLine; 
				string stImplicitOff="{implicit off}"+Environment.NewLine;
				if (CompilerVersions.GE_V35_12)
				{
					stImplicitOn=string.Empty;
					stImplicitOff=string.Empty;
					if (context.CheckImplicitOnPragmaNeeded())
						stImplicitOn="{implicit on}"+Environment.NewLine;
					if (context.CheckImplicitOffPragmaNeeded())
						stImplicitOff="{implicit off}"+Environment.NewLine;
				}
				
			    return string.Format(
			        "{0}" + "\r\n" +
			        "{{IF defined(variable:{1})}}" + "\r\n" +
			        "\t{2} := {1};" + "\r\n" +
			        "{{ELSE}}" + "\r\n" +
			        "\t{3}" + "\r\n" + // warning
			        "\t{4}" + "\r\n" + // default assignment
			        "{{END_IF}}" + "\r\n" +
					"{5}" + "\r\n" +
					"{6}",
					stImplicitOn,	// 0
					fontUsed,	// 1
					stCurAccess,	// 2
					warning,	// 3
					stFontDefault,	// 4
					stFontColor,	// 5
					stImplicitOff);	// 6
					
			}
            string stFF=GenerateFontDescriptionInitializationHelp(fontDesc, stCurAccess);
			bool bWarningFColorRequired;
			string stFColor=GenerateFontColorAssignment(stCurAccess, fontDesc.Color, true, out bWarningFColorRequired);
			
			string stImplicitFOn=string.Empty;
			string stImplicitFOff=string.Empty;
			if (CompilerVersions.GE_V35)
			{
				stImplicitFOn="{implicit on}"+Environment.NewLine; 
				stImplicitFOff="{implicit off}"+Environment.NewLine;
				if (CompilerVersions.GE_V35_12)
				{
					stImplicitFOn=string.Empty;
					stImplicitFOff=string.Empty;
					if (context.CheckImplicitOnPragmaNeeded())
						stImplicitFOn="{implicit on}"+Environment.NewLine;
					if (context.CheckImplicitOffPragmaNeeded())
						stImplicitFOff="{implicit off}"+Environment.NewLine;
				}								
			}
			System.Text.StringBuilder strBuild=new System.Text.StringBuilder();
			strBuild.Append(stImplicitFOn);
			strBuild.Append(stFF);
			strBuild.Append(stFColor);
			strBuild.Append(stImplicitFOff);
			return strBuild.ToString(); 
		}

		private static void GenerateLanguageModelBody(
			XmlWriter xmlwriter,
			string stMessageGuid,
			string stImpl)
		{
			if (stMessageGuid==null)
				stMessageGuid = string.Empty;
			if (stImpl==null)
				stImpl = ";";

			xmlwriter.WriteStartElement("body");
			xmlwriter.WriteString(stMessageGuid);
			xmlwriter.WriteString(stImpl);
			xmlwriter.WriteEndElement();
		}
	}
}
