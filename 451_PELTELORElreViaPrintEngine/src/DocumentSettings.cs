using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectsWin;

namespace PELTELOR.ElreVia.PrintEngine
{
	/// <summary>
	/// Holds customization data for document printing
	/// </summary>
	[TypeGuid("{90DBFB21-63AA-4977-92E0-2A3940686914}")]
	[StorageVersion("3.3.0.0")]
	public class DocumentSettings : GenericObject2, IDocumentSettings
	{
		#region [private] Members

		/// <summary>
		/// Fonts for heading levels, from main part of treeview to sub-chapters.
		/// </summary>
		private LList<Font> _headings = new LList<Font>();

		/// <summary>
		/// Font for table of contents
		/// </summary>
		private Font _tocFont = new Font(FontFamily.GenericSansSerif, 10);

		/// <summary>
		/// Whether each object is printed on a page of its own
		/// </summary>
		[DefaultSerialization("OnePagePerObject")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		public bool OnePagePerObject = false;

		/// <summary>
		/// Controls how many heading rows (from the tree structure) go into the table of contents.
		/// </summary>
		[DefaultSerialization("TocLevels")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		private int _nTocLevels = 3;

		#endregion

		/// <summary>
		/// Initializes an instance of Settings. The object properties are set to their
		/// default values.
		/// </summary>
		public DocumentSettings()
		{
			// Three default levels; index 0 is the top level of the tree, and deeper levels
			// follow.
			_headings.Add(new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold));
			_headings.Add(new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold | FontStyle.Italic));
			_headings.Add(new Font(FontFamily.GenericSansSerif, 13, FontStyle.Bold));
		}

		#region [public] Properties

		# region [implements IDocumentSettings]

		public int HeadingCount
		{
			get { return _headings.Count; }
		}

		/// <summary>
		/// Adds a new heading level which defaults to the last available.
		/// </summary>
		public void AddHeadingLevel()
		{
			Debug.Assert(_headings.Count > 0);
			// Cloned so the new level holds its own Font instance.
			_headings.Add((Font)_headings[_headings.Count - 1].Clone());
		}

		/// <summary>
		/// Removes the deepest heading level.
		/// </summary>
		public void RemoveHeadingLevel()
		{
			// At least one level must remain, because GetHeadingFont clamps to Count - 1 and needs
			// an entry there.
			if (_headings.Count < 2) {
				throw new System.InvalidOperationException("At least one heading level must remain.");
			}
			_headings.RemoveAt(_headings.Count - 1);
		}

		/// <summary>
		/// Retrieves a heading font.
		/// </summary>
		/// <param name="nLevel">The level to get the font for (0-based). If it is larger than
		/// the available number of heading levels, the last level is returned.</param>
		/// <returns>A non-disposable font instance.</returns>
		public Font GetHeadingFont(int nLevel)
		{
			if (nLevel < 0) {
				throw new System.ArgumentOutOfRangeException("nLevel");
			}
			// A level beyond the last uses the deepest font. Example: with 3 levels, level 5 gives
			// index 2.
			nLevel = Math.Min(nLevel, _headings.Count - 1);
			return _headings[nLevel];
		}

		/// <summary>
		/// Sets a heading font.
		/// </summary>
		/// <param name="nLevel">The level to set the font for (0-based). The level must be one of
		/// the available heading levels.</param>
		/// <param name="font">The new font to set.</param>
		public void SetHeadingFont(int nLevel, Font font)
		{
			if (font == null) {
				throw new System.ArgumentNullException("font");
			}
			// Replaces an existing level only; it never adds one.
			_headings[nLevel] = font;
		}

		/// <summary>
		/// Font for the table of contents. Default:
		/// GenericSansSerif 10pt
		/// </summary>
		public Font TocFont
		{
			get { return _tocFont; }
			set
			{
				if (value == null) {
					throw new System.ArgumentNullException();
				}
				_tocFont = value;
			}
		}

		/// <summary>
		/// Levels in the tree structure that go into the table of contents.
		/// Must be greater than or equal to 1.
		/// Default: 3
		/// </summary>
		public int TocLevels
		{
			get { return _nTocLevels; }
			set
			{
				// Zero or negative depths are rejected.
				if (value < 1) {
					throw new System.ArgumentOutOfRangeException();
				}
				_nTocLevels = value;
			}
		}

		#endregion


		/// <summary>
		/// Helper member required by persistency.
		/// </summary>
		[DefaultSerialization("Headings")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		SerializableFont[] _Headings
		{
			get {
				// Each font is wrapped for storage in the same order as the levels.
				SerializableFont[] result = new SerializableFont[_headings.Count];
				for (int i = 0; i < result.Length; ++i) {
					result[i] = new SerializableFont(_headings[i]);
				}
				return result;
			}
			set {
				// A null or empty stored array keeps the current headings, so the list never
				// becomes empty on load.
				if (value != null && value.Length > 0) {
					_headings.Clear();
					foreach (SerializableFont font in value) {
						_headings.Add(font.Font);
					}
				}
			}
		}

		/// <summary>
		/// Helper member required by persistency.
		/// </summary>
		[DefaultSerialization("TocFont")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		SerializableFont _TocFont
		{
			get { return new SerializableFont(_tocFont); }
			// A null stored value keeps the current font.
			set { if (value != null) { _tocFont = value.Font; } }
		}

		#endregion
	}
}
