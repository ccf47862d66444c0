/*
 * Stores print layouts and page and printer setup in the project option tree under one fixed
 * sub-key, and supplies built-in defaults when nothing of the expected type is stored. Each getter
 * checks OptionKey.HasValue with a type, casts the stored value if present, and otherwise builds a
 * fresh default that is not written back. Each setter rejects null and writes the value. Page and
 * printer settings are kept as JSON strings: SetPageAndPrinterSettings writes them, and
 * GetPageAndPrinterSettings reads them back with matching converters and also nulls the
 * object-valued settings keys.
 */
namespace PELTELOR.ElreVia.PrintEngine
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Printing;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Options;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using Newtonsoft.Json.Serialization;

	/// <summary>
	/// The OptionsHelper takes care of defining defaults for options. This keeps the code clean.
	/// </summary>
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "No")]
	public abstract class OptionsHelper
	{
		/// <summary>
		/// These are value names within the sub-key, each read with the type its getter expects.
		/// </summary>
		private const string HEADER = "Header";
		private const string FOOTER = "Footer";
		private const string TITLE_PAGE = "TitlePage";
		private const string DOCUMENT_SETTINGS = "DocumentSettings";

		/// <summary>
		/// GetPageAndPrinterSettings only checks and nulls the unsuffixed names. The 2-suffixed
		/// names hold the JSON text that SetPageAndPrinterSettings writes.
		/// </summary>
		private const string PAGE_SETTINGS = "PageSettings";
		private const string PRINTER_SETTINGS = "PrinterSettings";
		private const string PAGE_SETTINGS2 = "PageSettings2";
		private const string PRINTER_SETTINGS2 = "PrinterSettings2";
		
		/// <summary>
		/// This is the sub-key under the project root that OptionKey opens, and every value in this
		/// class lives below it.
		/// </summary>
		private const string SUB_KEY = "{A50130B7-7601-4571-8749-3172B739A380}";

		#region Methods

		/// <summary>
		/// Gets the header.
		/// </summary>
		/// <returns>The header.</returns>
		public static HeaderFooter GetHeader()
		{
			// A stored value counts only when HasValue reports it with type HeaderFooter.
			// Otherwise the default below is built on every call and not saved, so edits to it
			// persist only through SetHeader.
			if (OptionKey.HasValue(HEADER, typeof(HeaderFooter)))
				return (HeaderFooter)OptionKey[HEADER];

			// The default header is a single cell, and only its bottom border gets true as the
			// first CellBorder argument.
			HeaderFooter header = new HeaderFooter { Rows = 1, Columns = 1 };

			header.SetLeftBorder(0, 0, new CellBorder(false, 0.5f, Color.Black));
			header.SetTopBorder(0, 0, new CellBorder(false, 0.5f, Color.Black));
			header.SetRightBorder(0, 0, new CellBorder(false, 0.5f, Color.Black));
			header.SetBottomBorder(0, 0, new CellBorder(true, 0.5f, Color.Black));

			header.SetHorizontalAlignment(0, 0, StringAlignment.Center);
			header.SetVerticalAlignment(0, 0, StringAlignment.Center);

			// Row heights use the tenth-of-a-millimetre ticks the preview control scales by, so 50
			// here is 5 mm.
			header.SetRowHeight(0, 50);
			header.SetContent(0, 0, new TextCellContent("{Chapter}"));

			return header;
		}

		/// <summary>
		/// Sets the header.
		/// </summary>
		/// <param name="header">The header.</param>
		public static void SetHeader(HeaderFooter header)
		{
			// Null is rejected before anything is written, so an existing stored header is left
			// untouched on bad input.
			if (header == null)
				throw new ArgumentNullException("header");

			OptionKey[HEADER] = header;
		}

		/// <summary>
		/// Gets the footer.
		/// </summary>
		/// <returns>The footer.</returns>
		public static HeaderFooter GetFooter()
		{
			if (OptionKey.HasValue(FOOTER, typeof(HeaderFooter)))
				return (HeaderFooter)OptionKey[FOOTER];

			// The default footer is a 2 by 2 grid. Row 0 has a left-aligned and a right-aligned
			// cell, both with true for the top border, and row 1 holds one left-aligned cell under
			// the first.
			HeaderFooter footer = new HeaderFooter { Rows = 2, Columns = 2 };

			footer.SetLeftBorder(0, 0, new CellBorder(false, 0.5f, Color.Black));
			footer.SetTopBorder(0, 0, new CellBorder(true, 0.5f, Color.Black));
			footer.SetRightBorder(0, 0, new CellBorder(false, 0.5f, Color.Black));
			footer.SetBottomBorder(0, 0, new CellBorder(false, 0.5f, Color.Black));
			footer.SetHorizontalAlignment(0, 0, StringAlignment.Near);
			footer.SetVerticalAlignment(0, 0, StringAlignment.Center);
			footer.SetContent(0, 0, new TextCellContent("{File}"));

			footer.SetLeftBorder(0, 1, new CellBorder(false, 0.5f, Color.Black));
			footer.SetTopBorder(0, 1, new CellBorder(true, 0.5f, Color.Black));
			footer.SetRightBorder(0, 1, new CellBorder(false, 0.5f, Color.Black));
			footer.SetBottomBorder(0, 1, new CellBorder(false, 0.5f, Color.Black));
			footer.SetHorizontalAlignment(0, 1, StringAlignment.Far);
			footer.SetVerticalAlignment(0, 1, StringAlignment.Center);
			footer.SetContent(0, 1, new TextCellContent("Page {Page} of {Pages}"));
			// Cell (0,1) spans two rows, so it also covers (1,1), which gets no content or borders
			// of its own. With both rows at 50, the spanned cell is 100 ticks high.
			footer.SetRowSpanning(0, 1, 2);

			footer.SetLeftBorder(1, 0, new CellBorder(false, 0.5f, Color.Black));
			footer.SetTopBorder(1, 0, new CellBorder(false, 0.5f, Color.Black));
			footer.SetRightBorder(1, 0, new CellBorder(false, 0.5f, Color.Black));
			footer.SetBottomBorder(1, 0, new CellBorder(false, 0.5f, Color.Black));
			footer.SetHorizontalAlignment(1, 0, StringAlignment.Near);
			footer.SetVerticalAlignment(1, 0, StringAlignment.Center);
			footer.SetContent(1, 0, new TextCellContent("{Date} {Time}"));

			footer.SetRowHeight(0, 50);
			footer.SetRowHeight(1, 50);

			return footer;
		}

		/// <summary>
		/// Sets the footer.
		/// </summary>
		/// <param name="footer">The footer.</param>
		public static void SetFooter(HeaderFooter footer)
		{
			if (footer == null)
				throw new ArgumentNullException("footer");

			OptionKey[FOOTER] = footer;
		}

		/// <summary>
		/// Gets the title page.
		/// </summary>
		/// <returns>The title page.</returns>
		public static HeaderFooter GetTitlePage()
		{
			if (OptionKey.HasValue(TITLE_PAGE, typeof(HeaderFooter)))
				return (HeaderFooter)OptionKey[TITLE_PAGE];

			// The default title page is 4 rows by 2 columns: a heading row, then three rows with a
			// label in column 0 and a value in column 1.
			HeaderFooter titlePage = new HeaderFooter { Rows = 4, Columns = 2 };

			titlePage.SetContent(0, 0, new TextCellContent("Project Documentation"));
			titlePage.SetFont(0, 0, new Font(FontFamily.GenericSansSerif, 16));

			titlePage.SetLeftBorder(0, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetTopBorder(0, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetRightBorder(0, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetBottomBorder(0, 0, new CellBorder(false, 0.5f, Color.Black));
			// The heading cell spans both columns, so cell (0,1) is covered and left unset.
			titlePage.SetColumnSpanning(0, 0, 2);

			titlePage.SetContent(1, 0, new TextCellContent("File:"));
			titlePage.SetLeftBorder(1, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetTopBorder(1, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetRightBorder(1, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetBottomBorder(1, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetContent(1, 1, new TextCellContent("{File}"));
			titlePage.SetLeftBorder(1, 1, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetTopBorder(1, 1, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetRightBorder(1, 1, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetBottomBorder(1, 1, new CellBorder(false, 0.5f, Color.Black));

			titlePage.SetContent(2, 0, new TextCellContent("Date:"));
			titlePage.SetLeftBorder(2, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetTopBorder(2, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetRightBorder(2, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetBottomBorder(2, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetContent(2, 1, new TextCellContent("{Date}"));
			titlePage.SetLeftBorder(2, 1, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetTopBorder(2, 1, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetRightBorder(2, 1, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetBottomBorder(2, 1, new CellBorder(false, 0.5f, Color.Black));


			titlePage.SetContent(3, 0, new TextCellContent("Profile:"));
			titlePage.SetLeftBorder(3, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetTopBorder(3, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetRightBorder(3, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetBottomBorder(3, 0, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetContent(3, 1, new TextCellContent("{Profile}"));
			titlePage.SetLeftBorder(3, 1, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetTopBorder(3, 1, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetRightBorder(3, 1, new CellBorder(false, 0.5f, Color.Black));
			titlePage.SetBottomBorder(3, 1, new CellBorder(false, 0.5f, Color.Black));

			// The heading row is 500 ticks and the other three are 100 each, 800 ticks across the
			// four rows.
			titlePage.SetRowHeight(0, 500);
			titlePage.SetRowHeight(1, 100);
			titlePage.SetRowHeight(2, 100);
			titlePage.SetRowHeight(3, 100);

			// Only column 0 is fixed, at 300; column 1's width is not set here.
			titlePage.SetColumnWidth(0, new AbsoluteColumnWidth(300));

			return titlePage;
		}

		/// <summary>
		/// Sets the title page.
		/// </summary>
		/// <param name="titlePage">The title page.</param>
		public static void SetTitlePage(HeaderFooter titlePage)
		{
			if (titlePage == null)
				throw new ArgumentNullException("titlePage");

			OptionKey[TITLE_PAGE] = titlePage;
		}

		/// <summary>
		/// Both out values start as fresh instances, so they are set even when nothing is stored or
		/// a stored string fails to parse.
		/// </summary>
		public static void GetPageAndPrinterSettings(out PageSettings pageSettings, out PrinterSettings printerSettings)
		{
			pageSettings = new PageSettings();
			printerSettings = new PrinterSettings();

			// The remove flag records whether either object-valued key still held data. Each such
			// key is set to null, and one information message is posted if any was cleared,
			// whether one or both.
			bool remove = false;
			if (OptionKey.HasValue(PAGE_SETTINGS, typeof(object)))
			{
				if (OptionKey[PAGE_SETTINGS] != null)
				{
					OptionKey[PAGE_SETTINGS] = null;
					remove = true;
				}
			}
			if (OptionKey.HasValue(PRINTER_SETTINGS, typeof(object)))
			{
				if (OptionKey[PRINTER_SETTINGS] != null)
				{
					OptionKey[PRINTER_SETTINGS] = null;
					remove = true;
				}
			}
			if (remove)
			{
				APEnvironment.MessageStorage.AddMessage(new PrintMessageCategoy(), new PrintMessage(Strings.PrinterSettingsSecurityRisk, Severity.Information));
			}

			// settings and deserialize_settings are the same object, so the converters and
			// resolver changes below apply to both reads. TypeNameHandling.None keeps type names
			// in the JSON from choosing which types get created, and DefaultPageSettings is
			// skipped.
			JsonSerializerSettings deserialize_settings = new JsonSerializerSettings();
			deserialize_settings.TypeNameHandling = TypeNameHandling.None;
			deserialize_settings.DefaultValueHandling = DefaultValueHandling.Ignore;
			deserialize_settings.ContractResolver = new IgnorePropertiesResolver(new[] { "DefaultPageSettings" });
			JsonSerializerSettings settings = deserialize_settings;
			// The read path registers the collection and printer-resolution converters as well as
			// the single PaperSize and PaperSource converters that the write path uses.
			settings.Converters.Add(new PaperSizeConverter());
			settings.Converters.Add(new PaperSizeCollectionConverter());
			settings.Converters.Add(new PaperSourceConverter());
			settings.Converters.Add(new PaperSourceCollectionConverter());
			settings.Converters.Add(new PrinterResultionCollectionConverter());

			if (OptionKey.HasValue(PRINTER_SETTINGS2, typeof(string)))
			{
				string str = (string)OptionKey[PRINTER_SETTINGS2];
				// Any parse failure falls back to a default PrinterSettings instead of throwing
				// out of this method.
				try
				{
					printerSettings = JsonConvert.DeserializeObject<PrinterSettings>(str, settings);
				}
				catch
				{
					printerSettings = new PrinterSettings();
				}
			}
			if (OptionKey.HasValue(PAGE_SETTINGS2, typeof(string)))
			{
				string str = (string)OptionKey[PAGE_SETTINGS2];
				// PrintFileName is added to the shared resolver only after the printer settings
				// were read, so it is skipped for the page settings alone.
				var resolver = settings.ContractResolver as IgnorePropertiesResolver;
				if (resolver != null)
				{
					resolver.AddPropNameToIgnore("PrintFileName");
				}
				// As with the printer settings, a string that fails to parse yields a default
				// PageSettings.
				try
				{
					pageSettings = JsonConvert.DeserializeObject<PageSettings>(str, settings);
				}
				catch
				{
					pageSettings = new PageSettings();
				}
			}
		}

		/// <summary>
		/// Both arguments are required. Each is serialized to JSON and stored under its 2-suffixed
		/// name, page settings first.
		/// </summary>
		public static void SetPageAndPrinterSettings(PageSettings pageSettings, PrinterSettings printerSettings)
		{
			if (pageSettings == null)
				throw new ArgumentNullException("pageSettings");

			if (printerSettings == null)
				throw new ArgumentNullException("printerSettings");

			JsonSerializerSettings serialize_settings = new JsonSerializerSettings();
			// PageSettings exposes its PrinterSettings, which in turn exposes DefaultPageSettings.
			// Ignoring reference loops and skipping DefaultPageSettings keeps the serializer from
			// walking back into the page settings.
			serialize_settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
			// PrintFileName is left out of both strings, in line with the read path ignoring it
			// for page settings.
			serialize_settings.ContractResolver = new IgnorePropertiesResolver(new[] { "DefaultPageSettings", "PrintFileName" });
			JsonSerializerSettings settings = serialize_settings;
			settings.Converters.Add(new PaperSizeConverter());
			settings.Converters.Add(new PaperSourceConverter());

			string set_page_settings = Newtonsoft.Json.JsonConvert.SerializeObject(pageSettings, settings);
			OptionKey[PAGE_SETTINGS2] = set_page_settings;
			string set_printer_settings = Newtonsoft.Json.JsonConvert.SerializeObject(printerSettings, settings);
			OptionKey[PRINTER_SETTINGS2] = set_printer_settings;
		}

		#endregion

		/// <summary>
		/// Gets or sets the document settings.
		/// </summary>
		/// <value>The document settings.</value>
		public static DocumentSettings DocumentSettings
		{
			get
			{
				// As with the layout getters, a missing value yields a new default on every call
				// that is not stored, so changes must be written back through the setter.
				if (OptionKey.HasValue(DOCUMENT_SETTINGS, typeof(DocumentSettings)))
					return (DocumentSettings)OptionKey[DOCUMENT_SETTINGS];

				return new DocumentSettings();
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();

				OptionKey[DOCUMENT_SETTINGS] = value;
			}
		}

		#region Properties

		/// <summary>
		/// Gets the option key.
		/// </summary>
		/// <value>The option key.</value>
		private static IOptionKey OptionKey
		{
			get
			{
				// Each access re-runs the lookup from the project root, so every OptionKey use
				// above resolves the sub-key again rather than reusing a cached key.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
			}
		}

		#endregion
	}
}
