using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.LanguageModelUtilities;


namespace PELTELOR.ElreVia.VisualElem
{
	#region storage format changes
	static class StorageFormatUpdater
	{
		internal static bool UpdateStorageFormatIfNecessary(int iProjectHandle, Guid owningObjectGuid, Guid owningObjectPluginGuid, Version requiredStorageVersion)
		{
			// Stays true when no upgrade is required, or when the profile or constraint cannot be
			// read. So false comes only from a refused or failed interactive upgrade.
			var updateResult = true;  //For case upgrade is not neccessary, but neccesary to serialize the object

			IObjectManager14 objectMgr14 = APEnvironment.ObjectMgr as IObjectManager14;
			Profile profile;
			string errorMessage;
			if (objectMgr14 != null  &&  objectMgr14.GetProfile(iProjectHandle, out profile, out errorMessage))
			{															// Hole StorageFormatVersion des TargetProfiles fuer owningobjectplugin
				VersionConstraint versionConstraint = profile.GetVersionConstraint(owningObjectPluginGuid);	// constraint or null
				// A newest-version constraint always meets the requirement. Likewise a null
				// constraint or any other constraint type leaves the result true.
				if (!(versionConstraint is NewestVersionConstraint))
				{														// Version explicitly set (or inherited from global default)
					ExactVersionConstraint exactVersionConstraint = versionConstraint as ExactVersionConstraint;
					if (exactVersionConstraint != null  &&	// ... do comparison if it has type ExactVersionConstraint
						exactVersionConstraint.Version < requiredStorageVersion)
					{
						// May show a dialog to the user. Its result becomes the return value.
						updateResult = objectMgr14.UpgradeStorageProfileWithUserInteraction(iProjectHandle, owningObjectGuid);
					}
				}
			}
			return updateResult;
		}

		internal static bool IsStorageFormatUpToDate(int iProjectHandle, Guid owningObjectPluginGuid, Version requiredStorageVersion)
		{
			// Unlike the updater above, a missing profile, null constraint or non-exact constraint
			// counts as not up to date here.
			bool isUpToDate = false;

			IObjectManager14 objectMgr14 = APEnvironment.ObjectMgr as IObjectManager14;
			Profile profile;
			string errorMessage;
			if (objectMgr14 != null && objectMgr14.GetProfile(iProjectHandle, out profile, out errorMessage))
			{	// Get StorageFormatVersion of TargetProfiles for owningobjectplugin
				VersionConstraint versionConstraint = profile.GetVersionConstraint(owningObjectPluginGuid); // constraint or null
				if (versionConstraint is NewestVersionConstraint)
				{
					isUpToDate = true;
				}
				else
				{ // Version explicitly set (for check inherited from global default will be done in plus version)
					var exactVersionConstraint = versionConstraint as ExactVersionConstraint;
					if (exactVersionConstraint != null)
					{ // do comparison if it has type ExactVersionConstraint
						isUpToDate = exactVersionConstraint.Version >= requiredStorageVersion;
					}
				}
			}

			return isUpToDate;
		}
	}

	static class ToogleTapLinkStorageFormatUpdater
	{
		internal static bool UpdateStorageFormatIfNeccesario(int iProjectHandle, Guid owningObjectGuid)
		{
			Guid owningObjectPluginGuid = new Guid("{AFCD5446-4914-4fe7-BB78-9BFFEB70FD17}");
			Version requiredStorageVersion = new Version(3,5,7,0);
			return StorageFormatUpdater.UpdateStorageFormatIfNecessary(iProjectHandle, owningObjectGuid, owningObjectPluginGuid, requiredStorageVersion);
		}
	}

	static class ToogleTapInvertedLinkStorageFormatUpdater
	{
		internal static bool UpdateStorageFormatIfNeccesario(int iProjectHandle, Guid owningObjectGuid)
		{
			Guid owningObjectPluginGuid = new Guid("{AFCD5446-4914-4fe7-BB78-9BFFEB70FD17}");
			Version requiredStorageVersion = new Version(3, 5, 9, 0);
			return StorageFormatUpdater.UpdateStorageFormatIfNecessary(iProjectHandle, owningObjectGuid, owningObjectPluginGuid, requiredStorageVersion);
		}
		
		internal static bool IsStorageFormatUpToDate(int iProjectHandle)
		{
			Guid owningObjectPluginGuid = new Guid("{AFCD5446-4914-4fe7-BB78-9BFFEB70FD17}");
			Version requiredStorageVersion = new Version(3, 5, 9, 0);
			return StorageFormatUpdater.IsStorageFormatUpToDate(iProjectHandle, owningObjectPluginGuid, requiredStorageVersion);
		}
	}

	#endregion //storage format changes

	#region Extension Methods
	static class ExtensionMethods
	{
		/// <summary>
		/// Try to gets the name of the variable which is the switch for recursively hiding the children elements
		/// </summary>
		/// <param name="veIdent"></param>
		/// <param name="value">Recursive HideChild value, null if no HideChild attribute found</param>
		/// <returns>true, if HideChildByName attribute exists</returns>
		internal static bool TryGetRecursivelyHideByNameAttributeValue(this IVisualElementIdentification5 veIdent, out string value)
		{
			value = null;
			if (veIdent.HasAttribute("HideChildByName"))
			{
				value = veIdent.GetAttributeValue("HideChildByName");
			}
			// The legacy-only attribute is used only while the overlay visualization is inactive.
			// It is appended after a "|" separator, so both names end up in one string.
			if (!Utilities.IsOverlayVisuActive && veIdent.HasAttribute("HideChildByNameLegacyVisuOnly"))
			{
				// When only the legacy attribute exists, the result starts with the separator,
				// e.g. "|Name". Callers splitting on "|" then see an empty first part.
				value = (value??string.Empty) + @"|" + veIdent.GetAttributeValue("HideChildByNameLegacyVisuOnly");
			}
			return value != null;
		}

		/// <summary>
		/// Try to gets the name of the variable which is the switch for recursively hiding the children elements
		/// </summary>
		/// <param name="tn"></param>
		/// <param name="value">Recursive HideChild value, null if no HideChild attribute found</param>
		/// <returns>true, if HideChildByName attribute exists</returns>
		internal static bool TryGetRecursivelyHideByNameAttributeValue(this ITypeNode tn, out string value)
		{
			value = null;
			if (tn.Attributes.HasAttribute("HideChildByName"))
			{
				value = tn.Attributes.GetAttributeValue("HideChildByName");
			}
			if (!Utilities.IsOverlayVisuActive && tn.Attributes.HasAttribute("HideChildByNameLegacyVisuOnly"))
			{
				value = (value??string.Empty) + @"|" + tn.Attributes.GetAttributeValue("HideChildByNameLegacyVisuOnly");
			}
			return value != null;
		}

		internal static bool HasSiblings(this XYChart.TreeView.AbstractTreeTableNode node)
		{
			// A node without a parent counts as one child, so a root node never has siblings.
			return (node.Parent?.ChildCount??1) > 1;
		}
		
		internal static void RotateAtTransform(this Graphics g, float angle, PointF point)
		{
			// Graphics.Transform returns a copy, so the rotated matrix must be assigned back for
			// the rotation to take effect on later drawing.
			Matrix m = g.Transform;
			//Rotation beim naechsten Zeichnen, Bezuegliche Winkel sind weiter relevant
			m.RotateAt(angle, point);
			g.Transform = m;
		}

		// static returns a new point, doesn't manipulate the point itself
		internal static Point Rotated(this Point p, float angle)
		{
			return p.RotatedAt(angle, new PointF(0, 0));
		}

		// static returns a new point, doesn't manipulate the point itself
		internal static Point RotatedAt(this Point p, float angle, PointF point)
		{
			// Zero skips building a Matrix and returns the same point unchanged; any other angle
			// goes through the matrix below.
			if (angle == 0)
			{
				return p;
			}

			var m = new Matrix();
			m.RotateAt(angle, point);

			var ps = new[] {p};
			// TransformPoints rounds the rotated coordinates back to integers, so repeated
			// rotation of a Point can drift by a pixel. Example: (10,0) rotated by 45 degrees
			// about the origin gives about (7.07,7.07), stored as integers.
			m.TransformPoints(ps);

			return ps[0];
		}

		internal static DrawingVector Subtract(this Point p, Point point)
		{
			return new DrawingVector(p.X - point.X, p.Y - point.Y);
		}

		internal static bool Contains(this Rectangle rect, Point[] points)
		{
			foreach (Point p in points)
			{
				if (!rect.Contains(p))
				{
					return false;
				}
			}
			return true;
		}
	}
	#endregion
 
	#region DrawingVector struct
	struct DrawingVector
	{
		public int X;
		public int Y;

		public DrawingVector(int X, int Y)
		{
			this.X = X;
			this.Y = Y;
		}

		public static explicit operator Point(DrawingVector v)
		{
			return new Point(v.X, v.Y);
		}

		public static explicit operator DrawingVector(Point p)
		{
			return new DrawingVector(p.X, p.Y);
		}

		public static Point operator +(Point p, DrawingVector v)
		{
			return new Point(p.X + v.X, p.Y + v.Y);
		}

		public static Point operator -(Point p, DrawingVector v)
		{
			return new Point(p.X - v.X, p.Y - v.Y);
		}

		public static int operator *(DrawingVector v1, DrawingVector v2)
		{
			return v1.X * v2.X + v1.Y * v2.Y;
		}

		// returns a new DrawingVector, doesn't manipulate the vector itself
		public DrawingVector Rotate(int angle)
		{
			// The int angle is in degrees about the origin. The coordinates are rounded like any
			// rotated Point.
			return (DrawingVector)new Point(X, Y).Rotated(angle);
		}

		public double Length()
		{
			// Computed in double, so squaring large coordinates does not overflow int. The dot
			// product operator above, by contrast, is int and can overflow.
			return Math.Sqrt(Math.Pow(X, 2) +
			                 Math.Pow(Y, 2));
		}

		public int AngleFrom(DrawingVector axis)
		{
			// implements http://de.wikipedia.org/wiki/Skalarprodukt#Definition_des_Winkels_zwischen_zwei_Vektoren
			double divisor = this * axis / (Length() * axis.Length());

			// Acos returns 0 to pi, so the result never tells clockwise from counterclockwise.
			// Example: (1,0) against axis (0,1) and (-1,0) against (0,1) both give 90.
			double radians = Math.Acos(divisor);
			// The degrees are truncated toward zero, not rounded, so 89.9 becomes 89.
			return (int)(radians * 180 / Math.PI);
		}
	}
	#endregion

	[TypeGuid("{CDC0B2A4-4A07-45EF-92F3-62CAB093227E}")]
	public class TextListHelper : ITextListHelper
	{
		private static string GetText(IMetaObjectStub mosTL, string stTextlistName, string stId, out string stErrorMsg)
		{
			ITextListObject tl = null;
			
			//Get TextListObject, even if textlistname contains a reference to an enum-element
			try
			{
				// Any exception from the lookup is swallowed and leads to the "no ID" error below,
				// not to an error that names the list.
				IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(mosTL.ProjectHandle, mosTL.ObjectGuid).Object;
				
				ITextListObject tlObj = obj as ITextListObject;
				if (tlObj != null)
				{
					tl = tlObj;
				}
				else
				{
					// An enumeration object stands in for its underlying text list, so a name that
					// refers to an enum element still resolves.
					ITextListEnumerationObject enumObj = obj as ITextListEnumerationObject;
					if (enumObj != null)
					{
						tl = enumObj.TextListObject;
					}
				}
			}
			catch
			{
				tl = null;
			}

			int dummy;
			// Only the entry's presence matters here. The index output is discarded.
			if (tl == null || !tl.ContainsText(stId, 0, out dummy))
			{
				stErrorMsg = string.Format(Strings.Err_NoTextListID, stTextlistName + "." + stId);
				return null;
			}

			stErrorMsg = string.Empty;
			LanguageCode lcUser = GetCurrentUILanguage();

			return GetTextFromTextList(tl, stId, lcUser);
		}
		
		private static string GetTextFromTextList(ITextListObject tl, string stId, LanguageCode languageCode)
		{
			// Language names compare case-insensitively, e.g. "de-DE" matches "de-de".
			List<string> languages = new List<string> ( Fun.Cast<string>(tl.Languages) );
			string stLanguageCode = null;
			
			
			//1. Take language if it is definitively available
			if (Fun.Exists(languages, StrEq(languageCode.FullName)))
			{
				stLanguageCode = languageCode.FullName;
			}
			else if (Fun.Exists(languages, StrEq(languageCode.Language)))
			{
				//2. Otherwise take language without culture code.
				stLanguageCode = languageCode.Language;
			}
			else
			{
				//3. Otherwise take default language
				stLanguageCode = string.Empty;
			}
			
			return tl.GetTextFromID(stId, stLanguageCode);
		}

		private static Fun1<string, bool> StrEq(string stBase)
		{
			return delegate(string st) { return string.Equals(stBase, st, System.StringComparison.InvariantCultureIgnoreCase); };
		}
		
		private static LanguageCode GetCurrentUILanguage()
		{
			// The invariant culture has an empty name, which makes the LanguageCode constructor
			// throw.
			return new LanguageCode(GetCurrentCultureInfo().Name);
		}

		private static CultureInfo GetCurrentCultureInfo()
		{
			// The comparison with true is needed because the property may be nullable. Null falls
			// through to the configured startup culture.
			if (ComponentManager.Singleton.SameStartupCultureAsOS == true)
				return Thread.CurrentThread.CurrentUICulture;
			else
				return ComponentManager.Singleton.SpecificStartupCulture;
		}

		private class LanguageCode
		{
			private readonly string m_stLanguage;
			private readonly string m_stRegionCountry;

			public LanguageCode(string stCode)
			{
				if (string.IsNullOrEmpty(stCode)) throw new ArgumentException("stCode");
				
				// Only the first '-' splits the code, e.g. "zh-Hans-CN" gives language "zh" and
				// region "Hans-CN".
				int iSepPos = stCode.IndexOf('-');
				if (iSepPos != -1)
				{
					m_stLanguage = stCode.Substring(0, iSepPos);
					m_stRegionCountry = stCode.Substring(iSepPos + 1);
				}
				else
				{
					m_stLanguage = stCode;
					m_stRegionCountry = "";
				}

				// A code that starts with '-' leaves an empty language and is rejected.
				if (m_stLanguage.Length == 0)
				{
					throw new ArgumentException("Invalid language");
				}
			}

			public string Language
			{
				get { return m_stLanguage; }
			}

			public string FullName
			{
				get
				{
					if (string.IsNullOrEmpty(m_stRegionCountry)) return m_stLanguage;
					
					return m_stLanguage + "-" + m_stRegionCountry;
				}
			}
			
			public override string ToString()
			{
				return FullName;
			}
		}
		/// <summary>
		/// Loads the text.
		/// </summary>
		/// <param name="nProjHandle">
		/// Handle of the project where the TextList Object is defined.
		/// </param>
		/// <param name="stNamespacePath">
		/// Namespace path, eg. "Library.Subfolder1"
		/// </param>
		/// <param name="stTextlistName">
		/// Name of the text list object.
		/// </param>
		/// <param name="stId">
		/// Id of the entry.
		/// </param>
		/// <param name="stErrorMsg">
		/// Contains the error message.
		/// </param>
		/// <returns>
		/// Found text
		/// </returns>
		internal static string LoadText(int nProjHandle, string stNamespacePath, string stTextlistName, string stId, out string stErrorMsg)
		{
			try
			{
				IMetaObjectStub mosTL;
				
				if (!string.IsNullOrEmpty(stNamespacePath))
				{
					var preCompileUtils3 = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities3;
					// An unknown namespace or a missing utility interface keeps the original
					// project handle, so the search falls back to that project.
					IProject project = preCompileUtils3?.GetProjectByLibNamespacePath(nProjHandle, stNamespacePath);
					nProjHandle = project != null ? project.Handle : nProjHandle;
				}

				// The namespace was already resolved into the handle above, so an empty path here
				// stops FindByName from resolving it again.
				mosTL = FindByName(nProjHandle, string.Empty, stTextlistName);

				if (mosTL == null)
				{
					stErrorMsg = string.Format(Strings.Err_TextListNotFound, stTextlistName);
					
					return null;
				}

				return GetText(mosTL, stTextlistName, stId, out stErrorMsg);
			}
			catch
			{
				
				stErrorMsg = string.Format(Strings.Err_TextListNotFound, stTextlistName);
				
				return null;
			}
		}

		/// <summary>
		/// Loads the text. 
		/// 
		/// </summary>
		/// <param name="nProjHandle">
		/// Handle of the project where the TextList Object is defined.
		/// </param>
		/// <param name="stFullQualifiedTextListEntry">
		///	Should be in the form QualifiedTextListObjectName.TextListEntryID, 
		///	eg. "Library.SubFolder.TextList1.sampleID"
		/// </param>
		/// <param name="stErrorMsg">
		/// Contains the errormessage.
		/// </param>
		/// <returns>Found Text</returns>
		internal static string LoadText(int nProjHandle, string stFullQualifiedTextListEntry, out string stErrorMsg)
		{
			DPath comps = new DPath(stFullQualifiedTextListEntry.Split('.'));
			
			// At least a list name and an entry ID are required. "TextList1" alone fails here.
			if (comps.NumComponents < 2)
			{
				stErrorMsg = string.Format(Strings.Err_NoTextListID, stFullQualifiedTextListEntry);
				return null;
			}

			string stId = comps[comps.NumComponents - 1];
			string stTextlistName = comps[comps.NumComponents - 2];
			string stNamespace = string.Empty;
			
			if (comps.NumComponents > 2)
			{
				//1 component for Id of the entry, 1 component for name of the textlist
				stNamespace = string.Join(".", stFullQualifiedTextListEntry.Split('.'), 0, comps.NumComponents - 2);
			}
			
			return LoadText(nProjHandle, stNamespace, stTextlistName, stId, out stErrorMsg);
		}

		/// <summary>
		/// Interface ITextlistHelper to load a text.
		/// </summary>
		/// <param name="nProjHandle">
		/// Handle of the project where the TextList Object is defined.
		///	</param>
		/// <param name="stFullQualifiedTextListEntry">
		///	Should be in the form QualifiedTextListObjectName.TextListEntryID, 
		///	eg. "Library.SubFolder.TextList1.sampleID"
		///	</param>
		/// <param name="stErrorMsg">
		/// Contains the error message.
		///	</param>
		/// <returns>
		/// loaded text
		/// </returns>
		public string LoadTextFromTextList(int nProjHandle, string stFullQualifiedTextListEntry, out string stErrorMsg)
		{
			return LoadText(nProjHandle, stFullQualifiedTextListEntry, out stErrorMsg);
		}
		
		/// <summary>
		/// Sucht TL-Objekt; es wird zunächst im Projekt gesucht, dann in Bibliotheken
		/// </summary>
		private static IMetaObjectStub FindByName(int nProj, string stNamespacePath, string stObjName)
		{
			if (!string.IsNullOrEmpty(stNamespacePath))
			{
				var preCompileUtils3 = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities3;
				IProject project = preCompileUtils3?.GetProjectByLibNamespacePath(nProj, stNamespacePath);
				nProj = project != null ? project.Handle : nProj;
			}
			
			// Returns the first text list whose name matches case-insensitively. With duplicate
			// names across folders, the first one enumerated wins.
			return Fun.Find<IMetaObjectStub>(mos => NameEq(mos, stObjName), GetAllTextLists(nProj));
		}

		private static bool NameEq(IMetaObjectStub mos, string stName)
		{
			if (mos == null) throw new ArgumentNullException("mos");
			
			return string.Equals(mos.Name, stName, System.StringComparison.InvariantCultureIgnoreCase);
		}

		private static IEnumerable<IMetaObjectStub> GetAllTextLists(int nProj)
		{
			List<IMetaObjectStub> lstTextLists = new List<IMetaObjectStub>();

			foreach (Guid g in APEnvironment.ObjectMgr.GetAllObjects(nProj))
			{
				// A stub is fetched for every object in the project, so the cost grows with
				// project size on each lookup.
				IMetaObjectStub imos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, g);
				// The enum check is separate. A type that implements both interfaces would be
				// added twice, which does not matter for the first-match search.
				if (typeof(ITextListObject).IsAssignableFrom(imos.ObjectType)) lstTextLists.Add(imos);

				if (typeof(ITextListEnumerationObject).IsAssignableFrom(imos.ObjectType)) lstTextLists.Add(imos);
			}
			
			return lstTextLists;
		}
	}

	[TypeGuid("{7A0087C0-B2EE-4481-B7D4-9DF9572793B8}")]
	public class LocalizedPropertiesHelper : ILocalizedPropertiesHelper2
	{
		public string Configure
		{
			get { return Strings.Configure; }
		}

		public string InputConfiguration
		{
			get { return Strings.InputsConfiguration; }
		}

		public string ForwardInputs
		{
			get { return Strings.ForwardInputs; }
		}

		public string GetNameFromVisibleNode(ITypeNode node)
		{
			// Only a case-insensitive "True" makes the node visible. Any other value, or no
			// attribute, yields an empty name.
			if (node.Attributes.HasAttribute("Visible") &&
			    string.Compare(node.Attributes.GetAttributeValue("Visible"), "True", StringComparison.OrdinalIgnoreCase) == 0)
			{
				return LocalizedProperties.Singleton.GetName(node);
			}
			return "";
		}
	}

	public static class SerializeCloneHelper
	{
		public static object Clone(IArchivable objectToClone)
		{
			// This is a deep copy through a full write and read round trip, so only state that the
			// archive writes survives.
			return DeserializeObject(SerializeObject(objectToClone));
		}

		public static byte[] SerializeObject(IArchivable archivable)
		{
			ChunkedMemoryStream chunkedMemoryStream = new ChunkedMemoryStream();

			var writer = (IArchiveWriter3)APEnvironment.CreateBinaryArchiveWriter();
			// The canonical representation keeps the byte output deterministic for equal objects.
			writer.WriteCanonicalRepresentation = true;
			writer.Initialize(chunkedMemoryStream, System.Text.Encoding.UTF8);
			writer.Save(archivable);

			return chunkedMemoryStream.ToArray();
		}

		public static object DeserializeObject(byte[] byteArray)
		{
			ChunkedMemoryStream chunkedMemoryStream = new ChunkedMemoryStream(byteArray);
			// Rewinds before reading so that the reader starts at the first byte.
			chunkedMemoryStream.Position = 0;

			var reader = APEnvironment.CreateBinaryArchiveReader();
			Debug.Assert(reader != null, "reader != null");
			reader.Initialize(chunkedMemoryStream);
			return reader.Load();
		}
	}
}
