/*
 * Builds the HTML pages shown for library documentation. One page shows a folder's or object's
 * documentation text. Another shows a POU signature with a table of its variables, and another a
 * property with its access mode. The last is a status page for the current documentation state.
 * Each BuildHtml overload fills a new LStringBuilder, closes it with AppendHtmlDocumentEnd and
 * returns the text, so no state carries over between calls.
 */
namespace PELTELOR.ElreVia.LibManEditor.Documentation
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;

	using PrecompileInterface = PELTELOR.ElreVia.Core.LanguageModel.ILMPreCompileService;
	using PrecompileSet = PELTELOR.ElreVia.Core.LanguageModel.ILMPreCompileSet;
	
	
	
	internal class HtmlBuilder
	{
		/// <summary>
		/// Opens a gray header cell of the variable table; each caller appends a column title and
		/// closes it with "&lt;/font&gt;&lt;/td&gt;".
		/// </summary>
		private const string SignatureCellFormat = "<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>";
		/// <summary>
		/// Opens a plain data cell for a variable row; AppendVariable appends the value and then
		/// "&lt;/font&gt;&lt;/td&gt;" after it.
		/// </summary>
		private const string VariableCellFormat  = "<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>";
			
		
		
		
		/// <summary>
		/// Pairs with AppendHtmlDocumentEnd, which closes the outer font, body and html tags in
		/// reverse order.
		/// </summary>
		private static void AppendHtmlDocumentBegin(LStringBuilder sb)
		{
			sb.AppendLine("<html>");
			sb.AppendLine("<head>");
			sb.AppendLine("<meta http-equiv='Content-Type' content='text/html; charset=UTF-8' />");
			sb.AppendLine("</head>");
			sb.AppendLine("<body>");
			sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");
		}
		
		private static void AppendHtmlDocumentEnd(LStringBuilder sb)
		{
			sb.AppendLine("</font>");
			sb.AppendLine("</body>");
			sb.AppendLine("</html>");
		}
		
		/// <summary>
		/// Writes a gray title paragraph, then the documentation text in its own paragraph. Folders
		/// get a localized folder title before the bold name, while other objects show only the
		/// bold name.
		/// </summary>
		internal string BuildHtml(IDocumentationProperty docuProperty, string stObjectName, bool bIsFolder)
		{
			LStringBuilder sb = new LStringBuilder();

			AppendHtmlDocumentBegin(sb);

			sb.AppendLine("<p style='background-color:rgb(224,224,224)'>");

			if(bIsFolder)
			{
				sb.AppendFormat("{0} <strong>{1}</strong>", APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FolderObjectTitle"), stObjectName);
			}
			else
			{
				sb.AppendFormat("<strong>{0}</strong>", stObjectName);				
			}

			sb.AppendLine("</p>");

			sb.AppendLine("<p>");
			// A null docuProperty gives an empty paragraph instead of an exception.
			sb.AppendLine(docuProperty != null ? docuProperty.Documentation : string.Empty);
			sb.AppendLine("</p>");

			AppendHtmlDocumentEnd(sb);
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Header line shows the POU type, visibility and name, then any base type and interfaces,
		/// then comments. The variable table follows only when hasType stays false.
		/// </summary>
		internal string BuildHtml(ISignature signature, Guid appGuid)
		{
			LStringBuilder sb = new LStringBuilder();
			
			AppendHtmlDocumentBegin(sb);
			
			sb.AppendLine("<p style='background-color:rgb(224,224,224)'>");
			sb.AppendFormat("{0} {1} <strong>{2}</strong>", Common.GetPOUTypeString(signature), Common.GetVisibilityString(signature), signature.OrgName);
			
			// show base type and implemented interfaces, if any
			AppendExtendsOrImplements(sb, signature as ISignature2);
			
			// With the CheckBounds flag and at least one entry in All, the first entry's type is
			// shown after a colon and the whole variable table is skipped.
			bool hasType = false;
			if(signature.GetFlag(SignatureFlag.CheckBounds) && signature.All.Length > 0)
			{
				sb.AppendFormat(" : {0}", signature.All[0].Type);
				hasType = true;
			}
			
			sb.AppendLine("</p>");
			
			// Comments go between the header paragraph and the table, so they appear even when the
			// table is skipped.
			AppendComments(signature, sb);
			
			if(!hasType)
			{
				sb.AppendLine("<p>");
				sb.AppendLine("<table style='border:1px solid rgb(0,0,0); border-collapse:collapse'>");
				sb.AppendLine("<tr>");
				// These six header cells must stay in the same order as the six cells that
				// AppendVariable writes: name, type, inherited from, address, initial value,
				// comment.
				sb.AppendLine(SignatureCellFormat + Strings.ColumnName      + "</font></td>");
				sb.AppendLine(SignatureCellFormat + Strings.ColumnType      + "</font></td>");
				
				sb.AppendLine(SignatureCellFormat + Strings.ColumnInheritedFrom + "</font></td>");
				
				sb.AppendLine(SignatureCellFormat + Strings.ColumnAddress   + "</font></td>");
				sb.AppendLine(SignatureCellFormat + Strings.ColumnInitial   + "</font></td>");
				sb.AppendLine(SignatureCellFormat + Strings.ColumnComment   + "</font></td>");
				sb.AppendLine("</tr>");

				PrecompileInterface preCompileService = APEnvironment.LMServiceProvider.PreCompileService;

				PrecompileSet precompileSet = preCompileService.GetPrecompileSetOfSignature(signature);

				IList<VariableInfo> allVariables;
				IList<VariableInfo> allInputs, allOutputs, allInOuts;
				// GetAllVariables also fills separate input, output and in-out lists; only the
				// combined allVariables list is used here.
				Common.GetAllVariables(precompileSet, signature, appGuid, out allInputs, out allOutputs, out allInOuts, out allVariables);
				
				// Rows follow the pin order from GraphicalLanguagePinOrdering. AppendVariable may
				// drop some entries, so the table can hold fewer rows than there are variables.
				foreach(VariableInfo vi in GraphicalLanguagePinOrdering.OrderVariables(signature, allVariables))
				{
					AppendVariable(signature, sb, vi);
				}

				sb.AppendLine("</table>");
				sb.AppendLine("</p>");
			}
			
			AppendHtmlDocumentEnd(sb);
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Builds the property header line with name, type and an access mode such as "(GET, SET)",
		/// followed by the property's comment when one exists.
		/// </summary>
		internal string BuildHtml(PropertyInfo propertyInfo)
		{
			LStringBuilder sb = new LStringBuilder();
			
			AppendHtmlDocumentBegin(sb);
			
			string getString = string.Empty;
			if(propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET))
			{
				getString = "GET " + Common.GetVisibilityString(propertyInfo.GetterVisibility);
				// Trim removes the trailing space when the visibility string is empty, so "GET "
				// becomes "GET".
				getString = getString.Trim();
			}
			
			string setString = string.Empty;
			if(propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
			{
				setString = "SET " + Common.GetVisibilityString(propertyInfo.SetterVisibility);
				setString = setString.Trim();
			}
			
			string accessModeString;
			// The access mode depends on which of the GET and SET attributes exist. With both, the
			// two parts are joined, giving "(GET, SET)" when both visibilities are empty. With
			// neither, the text in italics is empty.
			if(propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET) && propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
			{
				accessModeString = "(" + getString + ", " + setString + ")";
			}
			else if(propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET))
			{
				accessModeString = "(" + getString + ")";
			}
			else if(propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
			{
				accessModeString = "(" + setString + ")";
			}
			else
			{
				accessModeString = string.Empty;
			}
					

			sb.AppendLine("<p style='background-color:rgb(224,224,224)'>");
			sb.AppendFormat("PROPERTY <strong>{0}</strong>: {1} <em>{2}</em>", propertyInfo.Variable.OrgName, propertyInfo.Variable.Type, accessModeString);
			sb.AppendLine("</p>");
			
			// The paragraph is written only when one of the comment attributes exists.
			// DOCU__COMMENT wins over NORMAL__COMMENT when both are present.
			if(propertyInfo.Variable.HasAttribute("''DOCU__COMMENT") || propertyInfo.Variable.HasAttribute("''NORMAL__COMMENT"))
			{
				sb.AppendLine("<p>");
				if(propertyInfo.Variable.HasAttribute("''DOCU__COMMENT"))
				{
					sb.AppendLine(propertyInfo.Variable.GetAttributeValue("''DOCU__COMMENT"));
				}
				else if(propertyInfo.Variable.HasAttribute("''NORMAL__COMMENT"))
				{
					sb.AppendLine(propertyInfo.Variable.GetAttributeValue("''NORMAL__COMMENT"));
				}
				sb.AppendLine("</p>");
			}
			
			AppendHtmlDocumentEnd(sb);
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Writes its own opening tags, without the head section and charset meta of
		/// AppendHtmlDocumentBegin, but closes with the shared end helper.
		/// </summary>
		internal string BuildHtml(DocumentationInfoMode docInfoMode, string stAlternativeMessage, Version versionExisting)
		{
			LStringBuilder sb = new LStringBuilder();
			
			sb.AppendLine("<html>");
			sb.AppendLine("<body>");
			sb.AppendLine("<font face='Tahoma, Arial' size='-1'>");

			// Creating and Recreating share the blue italic message. versionExisting is used only
			// for UpdateImpossibleNewerLibrary and stAlternativeMessage only for CreationError.
			// Any other mode gives a page with an empty body.
			switch(docInfoMode)
			{
				case DocumentationInfoMode.Creating:
				case DocumentationInfoMode.Recreating:
					sb.AppendLine("<p style='color:blue'><i>");
					sb.AppendLine(Strings.LibraryDocumentationCreating);
					sb.AppendLine("</i></p>");
					break;
					
				case DocumentationInfoMode.NoDocumentation:
					sb.AppendLine("<p>");
					sb.AppendLine(Strings.LibraryDocumentationMissing);
					sb.AppendLine("</p>");
					break;

				case DocumentationInfoMode.UpdateImpossibleNewerLibrary:
					sb.AppendLine("<p>");
					sb.AppendLine(string.Format(Strings.UpdateImpossibleNewerLibrary, versionExisting));
					sb.AppendLine("</p>");
					break;
					
				case DocumentationInfoMode.CreationError:
					sb.AppendLine("<p>");
					sb.AppendLine(string.Format(Strings.LibraryDocumentationCannotShow, stAlternativeMessage));
					sb.AppendLine("</p>");
					break;
			}
			
			AppendHtmlDocumentEnd(sb);
			
			return sb.ToString();
		}
		
		
		
		private static void AppendVariable(ISignature signature, LStringBuilder sb, VariableInfo vi)
		{
			// These flags tell IsHiddenVariable which kinds of declarations to treat as hidden; a
			// variable it reports hidden gets no row.
			const GUIHidingFlags HideFlags = 
				GUIHidingFlags.EnumNames | GUIHidingFlags.EnumElements | 
				GUIHidingFlags.EnumIdx | GUIHidingFlags.EnumValue |
				GUIHidingFlags.InDisplay | GUIHidingFlags.OutDislpay | GUIHidingFlags.InOutDisplay | 
				GUIHidingFlags.InstalledLibDecls | GUIHidingFlags.EmbeddedLibDecls | GUIHidingFlags.ExtendedLocalVariables | 
				GUIHidingFlags.PropertyAccessors | GUIHidingFlags.IgnorePouName;
			
			if(VisibilityUtil.IsHiddenVariable(signature, vi.Variable, HideFlags))
			{
				return;
			}
			
			// Even a visible variable gets a row only if it carries one of these variable flags,
			// or the signature is a FunExtension or has VarConfig. Otherwise nothing is appended.
			if((vi.Variable.GetFlag(VarFlag.Global)				||
			   vi.Variable.GetFlag(VarFlag.GetAddress)			||
			   vi.Variable.GetFlag(VarFlag.OutParameter)		||
			   vi.Variable.GetFlag(VarFlag.InOutParameter)		||
			   vi.Variable.GetFlag(VarFlag.Enum)				||
			   vi.Variable.GetFlag(VarFlag.AUTOMATIC)			||
			   signature.POUType == Operator.FunExtension		||
			   signature.GetFlag(SignatureFlag.VarConfig))
			)
			{
				sb.AppendLine("<tr>");
				
				// The name cell is written inline in bold instead of through VariableCellFormat.
				sb.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><b>" + vi.Variable.OrgName + "</b></font></td>");
				
				string displayType = string.Empty;
				if(vi.DisplayType != null)
				{
					// For an enum display type, the enum's base type is shown in place of the full
					// enum description.
					IEnumType2 enumType = vi.DisplayType as IEnumType2;
					if(enumType != null)
					{
						displayType = enumType.BaseType.ToString(); // hide "ENUM xyz (Base#)"
					}
					else
					{
						displayType = vi.DisplayType.ToString(); // normal variable
					}
				}
				sb.AppendLine(VariableCellFormat + displayType + "</font></td>");
				
				string inheritedFrom = vi.InheritedFrom;
				sb.AppendLine(VariableCellFormat + inheritedFrom + "</font></td>");
				
				// A null address, initial value or comment becomes an empty cell, so every row
				// keeps all six cells in line with the header.
				string strAdrString = vi.Variable.Address != null ? vi.Variable.Address.ToString() : string.Empty;
				sb.AppendLine(VariableCellFormat + strAdrString + "</font></td>");
				
				string strInitialString = vi.Variable.Initial != null ? vi.Variable.Initial.ToString() : string.Empty;
				sb.AppendLine(VariableCellFormat + strInitialString + "</font></td>");
				
				string strCommentString = vi.Variable.Comment != null ? vi.Variable.Comment.ToString() : string.Empty;
				sb.AppendLine(VariableCellFormat + strCommentString + "</font></td>");
				
				sb.AppendLine("</tr>");
			}
		}
		
		/// <summary>
		/// Uses the same rule as the property page: a paragraph appears only if a comment attribute
		/// exists, and DOCU__COMMENT wins over NORMAL__COMMENT.
		/// </summary>
		private static void AppendComments(ISignature signature, LStringBuilder sb)
		{
			if(signature.HasAttribute("''DOCU__COMMENT") || signature.HasAttribute("''NORMAL__COMMENT"))
			{
				sb.AppendLine("<p>");
				if(signature.HasAttribute("''DOCU__COMMENT"))
				{
					sb.AppendLine(signature.GetAttributeValue("''DOCU__COMMENT"));
				}
				else if(signature.HasAttribute("''NORMAL__COMMENT"))
				{
					sb.AppendLine(signature.GetAttributeValue("''NORMAL__COMMENT"));
				}
				sb.AppendLine("</p>");
			}
		}
		
		/// <summary>
		/// signature2 is null when the signature does not implement ISignature2, and then nothing
		/// is written. For interfaces A and B the loop appends " IMPLEMENTS
		/// &lt;strong&gt;A&lt;/strong&gt;, &lt;strong&gt;B&lt;/strong&gt;". An empty array writes
		/// nothing.
		/// </summary>
		private static void AppendExtendsOrImplements(LStringBuilder sb, ISignature2 signature2)
		{
			if(signature2 == null)
				return;
			
			if(signature2.BaseExpression != null)
			{
				sb.AppendFormat(" EXTENDS <strong>{0}</strong>", signature2.BaseExpression); 
			}
			
			if(signature2.InterfaceExpressions != null)
			{
				for(int i=0; i<signature2.InterfaceExpressions.Length; i++)
				{
					if(i == 0)
					{
						sb.AppendFormat(" IMPLEMENTS <strong>{0}</strong>", signature2.InterfaceExpressions[i]); 
					}
					else
					{
						sb.AppendFormat(", <strong>{0}</strong>", signature2.InterfaceExpressions[i]);
					}
				}
			}
		}
	}
}
