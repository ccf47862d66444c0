/*
 * Adds a suffix to navigator labels of text list enumeration objects. The navigator asks for a
 * rendering callback, and the returned Callback reads the object's declaration snippet and scans
 * its tokens up to the first colon. If a left parenthesis follows somewhere after that colon, it
 * appends " (ENUM)" to the label text passed by reference.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.NavigatorControl.NavigatorControlObjects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TextList
{
	[TypeGuid("{5F24D095-D0AE-4CC6-87BA-FC9F8E1F5E5B}")]
	public class NavigatorControlExtension : INavigatorControlExtension
	{
		/// <summary>
		/// No extra filter is supplied; the result is always null.
		/// </summary>
		public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
		{
			return null;
		}
		public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
		{
			// A new delegate to the static Callback is returned on every request, whatever control
			// is passed.
			return new NavigatorRenderingCallback(Callback);
		}
		private static void Callback(INavigatorControl control, IMetaObjectStub mos, object data,
			ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
		{
			// Objects of any other type return at once with all ref values untouched.
			if (typeof(ITextListEnumerationObject).IsAssignableFrom(mos.ObjectType))
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
				Debug.Assert(mo != null);
				ITextListEnumerationObject aro = mo.Object as ITextListEnumerationObject;
				Debug.Assert(aro != null);
				string stDeclaration;
                // A null snippet skips scanning, so the label stays unchanged.
                if ((stDeclaration = aro.Interface.GetDeclarationSnippet()) != null)
				{
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDeclaration, false, false, false, false);
					Debug.Assert(scanner != null);
                    IToken next;
					Operator oper = Operator.None;
                    // This loop only looks for the first colon; if the snippet ends without one,
                    // nothing is appended.
                    while ((scanner.GetNext(out next) != TokenType.EndOfFile) && oper == Operator.None)
					{
                        if ((next.Type == TokenType.Operator) && (scanner.GetOperator(next) == Operator.Colon))
						{
                            // After the colon, every remaining token is checked until end of file,
                            // so "E : (A, B)" gets the suffix while "E : INT" does not.
                            while (scanner.GetNext(out next) != TokenType.EndOfFile)
							{
                                if (next.Type == TokenType.Operator && scanner.GetOperator(next) == Operator.LeftParen)
								{
									stText = stText + " (ENUM)";
									return;
								}
							}
							// Scanning stops after the first colon whether or not a parenthesis
							// was found, so later colons are never examined.
							return;
						}
					}
				}
			}
		}

	}
}
