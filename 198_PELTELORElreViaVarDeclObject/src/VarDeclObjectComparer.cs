/*
 * Compares two embedded variable declaration objects for the project comparison by their
 * declaration text alone. AcceptsObjectType limits the comparer to types implementing
 * ITextVarDeclObject. CheckEquality then casts both objects to that interface and hands their
 * texts to the shared IEC text comparer, together with the whitespace and comment options.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core.Progress;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.ErrorHandling;

namespace PELTELOR.ElreVia.VarDeclObject
{
	/// <summary>
	/// Vergleicht zwei VarDeclObjektE
	/// </summary>
	/// <remarks>
	/// Erstellt für die Projektverwaltung zum Vergleich.
	/// </remarks>
	[TypeGuid("{D727F50A-0C1E-4740-AB48-A08DCB75186F}")]
	public class VarDeclObjectComparer
		: IEmbeddedObjectComparer
	{
		/// <summary>
		/// Akzeptiert dieser Comparer den Typ des Objektes?
		/// </summary>
		public bool AcceptsObjectType(Type embeddedObjectType)
		{
			// A null type yields false before IsAssignableFrom is reached.
			bool bRes = (embeddedObjectType != null)
				&& (typeof(ITextVarDeclObject).IsAssignableFrom(embeddedObjectType));

			return bRes;
		}

		public bool CheckEquality(IEmbeddedObject leftEmbeddedObject,
			IEmbeddedObject rightEmbeddedObject,
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			// The casts assume both objects are of an accepted type; any other object throws
			// InvalidCastException here.
			string stLeft = ((ITextVarDeclObject) leftEmbeddedObject).TextDocument.Text;
			string stRight = ((ITextVarDeclObject) rightEmbeddedObject).TextDocument.Text;

			// bIgnoreProperties is not passed on, so only text, whitespace and comment settings
			// decide the result.
			return (APEnvironment.IECTextComparer.CheckEquality(stLeft, stRight, bIgnoreWhitespace, bIgnoreComments));
		}
	}
}
