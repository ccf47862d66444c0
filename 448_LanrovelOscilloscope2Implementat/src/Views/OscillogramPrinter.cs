using Lanrovel.Oscilloscope2.Common;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    /// <summary>
    /// This class provides printing, print preview and setup pf PrintDocument for a textsheet.
    /// </summary>
    internal class OscillogramPrinter : IDisposable
    {
        #region constants

        /// <summary>
        /// Specifies the distance in characters of a key and its value while printing.
        /// </summary>
        private const int Distance = 20;

        /// <summary>
        /// Specifies the length in characters of a line without the value while printing.
        /// </summary>
        private const int LineLength = 38;

        #endregion constants

        #region members

        /// <summary>
        /// The printing process requires multiple paragraphs. This member is the paragraph controller.
        /// It is indicating books about, whether a paragraph was already printed.
        /// </summary>
        private int _paragraphNumber = 1;

        /// <summary>
        /// Stores the amount of pages needed to print the current datasheet.
        /// </summary>
        private int _numPages = 0;

        /// <summary>
        /// Stores the index of the page which should be printed.
        /// </summary>
        private int _pageNumber = 1;

        /// <summary>
        /// Stores the PrintDocument which will be used for print, print preview and printsetup.
        /// </summary>
        private readonly PrintDocument _printDoc;

        /// <summary>
        /// Due to several print paragraphs does not fit on the page (because of caoacity limits) a 
        /// paragraph may occur on multipe pages. This member indicates, how many channels of the 
        /// channel configuration paragraph are printed already.
        /// </summary>
        private int _printedChannels = 0;

        /// <summary>
        /// The PrinterSettings that should be used for the print process. Contains information like 
        /// used printer, margins.
        /// </summary>
        private PrinterSettings _printerSettings = new PrinterSettings();

        /// <summary>
        /// A small font to access special implementations for print and printview. 
        /// </summary>
        private readonly Font _fontSmall;

        /// <summary>
        /// A big headline font to access special implementations for print and printview. 
        /// </summary>
        private readonly Font _fontBig;

        /// <summary>
        /// A flag indicatiing the success of the graphs printing. It is set to false if
        /// there was not enough space to print the headline and the graph.
        /// </summary>
        private bool _triedToPrintGraph;

        /// <summary>
        /// A reference for the currently opened tool. Gives access to the currently opened tools
        /// members like media folders. 
        /// </summary>
        private readonly IToolBase _toolBase;

        /// <summary>
        /// A flag indicatiing, whether all channels are printed or not. If some channels do not
        /// fit on the current page, the rest will be printed on a next one. Therefore the printing
        /// process is continued.
        /// </summary>
        private bool _allChannelsPrinted;
        #endregion members

        #region ctor

        public OscillogramPrinter(IToolBase toolBase)
        {
            _toolBase = toolBase;
            _triedToPrintGraph = false;
            _fontSmall = new Font(@"Courier New", 10);
            _fontBig = new Font(@"Tahoma", 13);

            // These margins apply to _printDoc only until ShowPreview or Print replaces its
            // PrinterSettings with _printerSettings.
            _printDoc = new PrintDocument {DefaultPageSettings = {Landscape = false}, DocumentName = ViewResources.Oscillogram};
            _printDoc.DefaultPageSettings.Margins.Top = 80;
            _printerSettings.DefaultPageSettings.Margins.Top = 50;
            _printerSettings.DefaultPageSettings.Margins.Bottom = 50;
            _printerSettings.DefaultPageSettings.Margins.Left = 75;
            _printerSettings.DefaultPageSettings.Margins.Right = 75;
            _printDoc.PrintPage += PrintPage;
        }

        #endregion ctor

        #region methods

        /// <summary>
        /// Returns the PrintDocument that can be used for printing, printview and printsetup.
        /// </summary>
        /// <returns>The PrintDocument which should be used for printing, printpreview and printsetup.</returns>
        public PrintDocument GetPrintDocument()
        {
            return _printDoc;
        }

        /// <summary>
        /// Assigns new PrinterSettings.
        /// </summary>
        /// <param name="printerSetting">The new PrinterSettings to assign.</param>
        public void AssignPrinterSetting(PrinterSettings printerSetting)
        {
            // A null value here makes Print keep the document's current settings. ShowPreview
            // would assign the null instead.
            _printerSettings = printerSetting;
        }

        /// <summary>
        /// Shows the print preview for the current oscillogram.
        /// </summary>
        public void ShowPreview()
        {
            try
            {
                // Page state must be cleared before each run, because an aborted earlier job can
                // leave paragraph and channel counters mid-way.
                ResetPrintProcess();
                _printDoc.PrinterSettings = _printerSettings;
                PrintPreviewDialog printpreviewDlg = new PrintPreviewDialog
                    {
                        Document = _printDoc,
                        WindowState = FormWindowState.Maximized,
                        PrintPreviewControl = {Columns = 2}
                    };
                printpreviewDlg.MouseWheel += PrintpreviewDlg_MouseWheel;
                    printpreviewDlg.ShowDialog(this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().FrameApplicationWindow as Form);
            }
            catch (Exception ex)
            {
                ShowException(ViewResources.PrintingError, ex);
            }
        }

        /// <summary>
        /// Scrolling in printpreview shall works with mousewheel for better user experience. 
        /// </summary>
        /// <param name="sender">Is actually the printpreview dialog.</param>
        /// <param name="e">Args, given from the mousewheel event.</param>
        private void PrintpreviewDlg_MouseWheel(object sender, MouseEventArgs e)
        {
            PrintPreviewDialog printpreviewDlg = sender as PrintPreviewDialog;
            if (printpreviewDlg != null)
            {
                // StartPage is never moved below 0. The preview control keeps it within the page
                // range when scrolling forward.
                if (e.Delta > 0 && printpreviewDlg.PrintPreviewControl.StartPage > 0)
                {
                    printpreviewDlg.PrintPreviewControl.StartPage--;
                }
                else if (e.Delta < 0)
                {
                    printpreviewDlg.PrintPreviewControl.StartPage++;
                }
            }
        }

        /// <summary>
        /// Starts a printprocess for the current datasheet.
        /// </summary>
        public void Print()
        {
            try
            {
                ResetPrintProcess();
                _triedToPrintGraph = false;
                if (_printDoc != null && _printerSettings != null)
                {
                    _printDoc.PrinterSettings = _printerSettings;
                }
                if (_printDoc != null)
                {
                    _printDoc.Print();
                }
            }
            catch (Exception ex)
            {
                ShowException(ViewResources.PrintingError, ex);
            }
        }

        /// <summary>
        /// Shows the printsetup dialog.
        /// </summary>
        public void ShowSetup()
        {
            try
            {
                PrintDialog printsetup = new PrintDialog();
                if (_printerSettings != null)
                {
                    printsetup.PrinterSettings = _printerSettings;
                }
                if (printsetup.ShowDialog() == DialogResult.OK)
                {
                    // The settings are replaced only when the dialog is confirmed. Cancel keeps
                    // the previous printer and margins.
                    _printerSettings = printsetup.PrinterSettings;
                }
            }
            catch (Exception ex)
            {
                ShowException(ViewResources.PrintingError, ex);
            }
        }

        #endregion methods

        #region properties

        /// <summary>
        /// The graph view property for convenient access.
        /// </summary>
        private IGraphView GraphView
        {
            get
            {
                return ToolBase.OscilloscopeControl.GraphView;
            }
        }

        /// <summary>
        /// The ToolBase property for convenient access.
        /// </summary>
        private IToolBase ToolBase
        {
            get
            {
                return _toolBase;
            }
        }

        #endregion properties

        #region PrintProcess methods

        /// <summary>
        /// Resets the printprocess to default values.
        /// </summary>
        private void ResetPrintProcess()
        {
            _paragraphNumber = 1;
            _pageNumber = 1;
            _triedToPrintGraph = false;
            _numPages = 0;
            _printedChannels = 0;
            _allChannelsPrinted = false;
        }

        /// <summary>
        /// Eventhandling for when a page is to be printed. Consists of the calculation and 
        /// checkup of needed pages and printing the current page.
        /// </summary>
        /// <param name="sender">The PrintDocument which calls this event handling.</param>
        /// <param name="ev">Arguments given by the calling PrintDocument containing bounds for the page and graphics object.</param>
        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            Graphics graphics = ev.Graphics;

            // Calculates the apporiate amount of pages for all printlines.
            if (_numPages == 0)
            {
                _numPages = 1;

                // The first pass only counts pages. Each PrintPage call lays out one page and
                // returns false while content remains, so _numPages grows until the whole report
                // fits. The non-short-circuit & evaluates the layout call every time, even when
                // the cap of 50 has been reached, and that cap ends the loop if a section can
                // never fit.
                while (!PrintPage(ev.MarginBounds, graphics) & _numPages < 50)
                {//!printpage is bug if graph and its headline do now fit on the page, but print has to continue
                    _numPages++;
                }
                // The counting pass drew onto the real page graphics, so the page is blanked
                // before it is drawn again for real.
                graphics.Clear(Color.White);
            }

            //print page
            if (!PrintPage(ev.MarginBounds, graphics) & _numPages < 50)
            {
                ev.HasMorePages = true;
            }
            else
            {
                // A value of 0 makes the next PrintPage event run the counting pass again.
                _numPages = 0;
            }
        }

        #endregion PrintProcess methods

        /// <summary>
        /// Writes the current datasheet on a page.
        /// </summary>
        /// <param name="rectF">Margin of the printing area.</param>
        /// <param name="graphics">The graphics object.</param>
        /// <returns>Returns true if the page was filled or some error occurs while printing, otherwise false.</returns>
        private bool PrintPage(RectangleF rectF, Graphics graphics)
        {
            RectangleF printRec;
            CultureInfo numberCulture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
            printRec = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().PrintDocumentFrame(rectF, graphics, _pageNumber.ToString(numberCulture), ViewResources.Oscillogram);

            float topMargin, leftMargin;
            leftMargin = printRec.Left;
            topMargin = printRec.Top;
            // The page number is incremented after the frame is drawn, so the frame shows the
            // current page and the next call gets the following number.
            _pageNumber++;

            // The view is refreshed before any section reads GraphView, so its picture and state
            // are current for the whole page.
            GraphView.RefreshView();

            //print DeviceIdentificationData part of datasheet and -it was not possible to print the whole block on current page- go to next print block or -page is filled (return false)-
            if (_paragraphNumber == 1)
            {
                if (PrintDeviceIdentificationData(printRec, graphics, ref topMargin, leftMargin))
                {
                    // The gap is added only when the section printed something. An empty section
                    // takes no vertical space.
                    if (GraphView.Oscillogram != null && GraphView.Oscillogram.DeviceIdentificationData != null)
                    {
                        topMargin += Distance;
                    }
                    _paragraphNumber = 2;
                }
                else
                {
                    return false;
                }
            }

            //print Scanningsetting part of datasheet and -it was not possible to print the whole block on current page- go to next print block or -page is filled (return false)-
            if (_paragraphNumber == 2)
            {
                if (PrintScanSetting(printRec, graphics, ref topMargin, leftMargin))
                {
                    topMargin += Distance;
                    _paragraphNumber = 3;
                }
                else
                {
                    return false;
                }
            }

            //print Triggersetting part of datasheet and -it was not possible to print the whole block on current page- go to next print block or -page is filled (return false)-
            if (_paragraphNumber == 3)
            {
                if (PrintTriggerSetting(printRec, graphics, ref topMargin, leftMargin))
                {
                    if (GraphView.Oscillogram != null && GraphView.Oscillogram.Trigger != null)
                    {
                        topMargin += Distance;
                    }
                    _paragraphNumber = 4;
                }
                else
                {
                    return false;
                }
            }

            //print Channelconfiguration part of datasheet and -it was not possible to print the whole block on current page- go to next print block or -page is filled (return false)-
            if (_paragraphNumber == 4)
            {
                if (PrintChannelConfiguration(printRec, graphics, ref topMargin, leftMargin))
                {
                    topMargin += Distance;

                    //if all channels are printed go to next print block, otherwise increment page, fill continue on next page
                    if (_allChannelsPrinted)
                    {
                        _paragraphNumber = 5;
                        _allChannelsPrinted = false;
                        _printedChannels = 0;
                    }
                    else
                    {
                        // Some channels are still left for the next page. Returning false ends
                        // this page, and paragraph 4 resumes from _printedChannels on the
                        // following call.
                        _numPages++;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            //print Graph part of datasheet and -it was not possible to print the whole block on current page- go to next print block or -page is filled (return false)-
            if (_paragraphNumber == 5)
            {
                if (PrintGraph(printRec, graphics, ref topMargin, leftMargin, rectF.Width))
                {
                    // Without an image the graph section prints nothing, so the gap follows
                    // the picture only.
                    if (GraphView.Picture is Image)
                        topMargin += Distance;
                    _paragraphNumber = 6;
                }
                else
                {
                    return false;
                }
            }

            //print CursorPosition part of datasheet and -it was not possible to print the whole block on current page- go to next print block or -page is filled (return false)-
            if (_paragraphNumber == 6)
            {
                if (PrintCursorPositions(printRec, graphics, ref topMargin, leftMargin))
                {
                    topMargin += Distance;

                    //if all channels are printed go to next print block, otherwise increment page, fill continue on next page
                    if (_allChannelsPrinted)
                    {
                        _paragraphNumber = 7;
                        _allChannelsPrinted = false;
                        _printedChannels = 0;
                    }
                    else
                    {
                        // Some cursor channel blocks are still left for the next page. Returning
                        // false ends this page, and paragraph 6 resumes from _printedChannels on
                        // the following call.
                        _numPages++;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            //print Comments part of datasheet and -it was not possible to print the whole block on current page- reset values and go to next page or -page is filled (return false)-
            if (_paragraphNumber == 7)
            {
                if (PrintComments(printRec, graphics, ref topMargin, leftMargin))
                {
                    // All sections have been printed, so the paragraph and page state is reset.
                    // The counting pass ends in this state, which lets the real pass start again
                    // at page 1.
                    _paragraphNumber = 1;
                    _pageNumber = 1;
                    _triedToPrintGraph = false;
                    _printedChannels = 0;
                    _allChannelsPrinted = false;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        #region paragraph printing methods

        /// <summary>
        /// Handles the printing of the device identification paragraph.
        /// </summary>
        /// <param name="printRec">Margin of the printing area.</param>
        /// <param name="graphics">The actual graphics object.</param>
        /// <param name="topMargin">The top margin (y position) where the next paragraph should start to print.</param>
        /// <param name="leftMargin">The left margin (x position) where the next paragraph should start to print (in parallel to the other paragraphs).</param>
        /// <returns>Returns true if print wasn't impaired, otherwise false.</returns>
        private bool PrintDeviceIdentificationData(RectangleF printRec, Graphics graphics, ref float topMargin, float leftMargin)
        {
            string deviceidentificationdataText = ViewResources.DeviceIdentification;
            if (GraphView.Oscillogram == null || GraphView.Oscillogram.DeviceIdentificationData == null)
                return true;

            StringBuilder valueString = new StringBuilder();
            valueString.Append(StringFormatter.FormatLine(ViewResources.Type, Distance));
            valueString.AppendLine(GraphView.Oscillogram.DeviceIdentificationData.Type);
            valueString.Append(StringFormatter.FormatLine(ViewResources.Name, Distance));
            valueString.AppendLine(GraphView.Oscillogram.DeviceIdentificationData.Name);
            valueString.Append(StringFormatter.FormatLine(ViewResources.Version, Distance));
            valueString.AppendLine(GraphView.Oscillogram.DeviceIdentificationData.Version);
            valueString.Append(StringFormatter.FormatLine(ViewResources.AddressPath, Distance));
            valueString.AppendLine(GraphView.Oscillogram.DeviceIdentificationData.AddressPath);

            float height = graphics.MeasureString(valueString.ToString(), _fontSmall).Height + graphics.MeasureString(deviceidentificationdataText, _fontBig).Height;

            //This is nessecary, if the whole paragraph don't fit on the page the paragraph block has to be printed on the next page
            if ((printRec.Height - (topMargin + height - printRec.Top)) <= 0)
                return false;

            graphics.DrawString(deviceidentificationdataText, _fontBig, Brushes.Black, leftMargin, topMargin, new StringFormat(StringFormatFlags.LineLimit));
            graphics.DrawString(valueString.ToString(), _fontSmall, Brushes.Black, leftMargin, topMargin + graphics.MeasureString(deviceidentificationdataText, _fontBig).Height, new StringFormat(StringFormatFlags.LineLimit));
            topMargin += height;
            return true;
        }

        /// <summary>
        /// Handles the printing of the graph paragraph.
        /// </summary>
        /// <param name="printRec">The marginbounds of the printing area.</param>
        /// <param name="graphics">The print graphics object of the current page.</param>
        /// <param name="topMargin">The top margin (y position) where the next paragraph should start to print.</param>
        /// <param name="leftMargin">The left margin (x position) where the next paragraph should start to print (in parallel to the other paragraphs).</param>
        /// <param name="marginBoundsWidth">The width of the marginbounds.</param>
        /// <returns>Returns false if there was not enough space to print the whole paragraph, otherwise true or false if an error occured.</returns>
        private bool PrintGraph(RectangleF printRec, Graphics graphics, ref float topMargin, float leftMargin, float marginBoundsWidth)
        {
            string oscillogramText = ViewResources.OscillogramHeadline;
            // Without an image, the graph section is skipped and printing goes on with the next
            // section.
            if (GraphView.Picture == null) return true;

            Image graphimage = GraphView.Picture as Image;
            if (graphimage == null) return true;

            IOscillogramSettings oscillogramSetting = GraphView.Oscillogram;
            // For an online oscillogram, the recording setup holds the values that are in effect.
            IOnlineOscillogram onlineOscillogram = GraphView.Oscillogram as IOnlineOscillogram;
            if (onlineOscillogram != null)
            {
                oscillogramSetting = onlineOscillogram.RecordSetup;
            }

            CultureInfo numberCulture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
            StringBuilder detailsString = new StringBuilder();
            IMergedOscillogram mergedOscillogram = GraphView.Oscillogram as IMergedOscillogram;
            if (mergedOscillogram == null)
            {
                // A merged oscillogram combines several uploads, so it has no single upload time
                // to show.
                detailsString.Append(StringFormatter.FormatLine(ViewResources.UploadedFromDevice, LineLength));
                detailsString.AppendLine(oscillogramSetting.UploadTime.ToString(numberCulture));
            }

            IArchivedOscillogram archivedOscillogram = GraphView.Oscillogram as IArchivedOscillogram;
            if (archivedOscillogram != null)
            {
                string filenameHeader = StringFormatter.FormatLine(ViewResources.OscillogramFilename, LineLength);
                detailsString.Append(filenameHeader);

                string filename = System.IO.Path.GetFileName(archivedOscillogram.FileName);
                if (!string.IsNullOrEmpty(filename))
                {
                    string filenamePaddingString = new string(' ', LineLength);
                    bool isFirstString = true;
                    string trimmedFilename = filename.Trim();

                    float maxPrintableLength = graphics.MeasureString(trimmedFilename, _fontSmall).Width + graphics.MeasureString(filenameHeader, _fontSmall).Width;
                        
                    // The file name is wrapped in chunks of 40 characters until the header plus
                    // the rest fits in the page width. Substring(0, 40) needs at least 40
                    // characters, so a name that is too wide but shorter than that throws here.
                    while (maxPrintableLength > marginBoundsWidth)
                    {
                        string shortenedFilename = trimmedFilename.Substring(0, 40);
                        if (!isFirstString)
                        {
                            detailsString.Append(filenamePaddingString);
                        }

                        isFirstString = false;

                        detailsString.AppendLine(shortenedFilename);
                        // Wrapped lines after the first one are indented by LineLength spaces so
                        // they line up under the value column.
                        filename = filenamePaddingString + trimmedFilename.Substring(40);
                        trimmedFilename = filename.Trim();

                        maxPrintableLength = graphics.MeasureString(filenameHeader, _fontSmall).Width + graphics.MeasureString(trimmedFilename, _fontSmall).Width;
                    }
                    detailsString.AppendLine(filename);
                }
            }

            // The graph keeps the aspect ratio of the screen image and is stretched to the page
            // width. For example, an 800x400 image on a 650-unit-wide page gets a graphHeight of
            // 325.
            float graphnHeightFactor = (float)graphimage.Height / (float)graphimage.Width;
            float oscillogramHeadlineHeight = graphics.MeasureString(oscillogramText, _fontBig).Height;
            int graphHeight = (int)(graphnHeightFactor * marginBoundsWidth);
            float detailsStringHeight = graphics.MeasureString(detailsString.ToString(), _fontSmall).Height;

            float height = oscillogramHeadlineHeight + graphHeight + detailsStringHeight;
            // The non-short-circuit | lets the graph print even when it does not fit, once an
            // earlier page has already failed to fit it. Without this, a graph taller than a full
            // page would never print, and page counting would run until the cap of 50.
            if ((printRec.Height - (topMargin + height - printRec.Top)) >= 0 | _triedToPrintGraph)
            {
                //draw a headline if there is enough space on the current page
                //shift the top margin for the next paragraph
                graphics.DrawString(oscillogramText, _fontBig, Brushes.Black, leftMargin, topMargin, new StringFormat(StringFormatFlags.LineLimit));
                int width = (int)marginBoundsWidth;
                
                // The graph is rendered through a GDI device context into an offscreen bitmap, and
                // that bitmap is then scaled onto the page. ReleaseHdc must run before the
                // Graphics object is used or disposed, which is why it sits in a finally block.
                using (var bitmap = new Bitmap(width, graphHeight))
                using (var graph = Graphics.FromImage(bitmap))
                {
                    IntPtr intPtr = graph.GetHdc();
                    try
                    {
                        GraphView.PrintGraph(intPtr, 0, 0, width, graphHeight);//paint graph to printpaper
                    }
                    finally
                    {
                        graph.ReleaseHdc(intPtr);                       
                    }
                        graphics.DrawImage(bitmap, leftMargin, topMargin + oscillogramHeadlineHeight, width, graphHeight);
                }
                graphics.DrawString(detailsString.ToString(), _fontSmall, Brushes.Black, leftMargin, topMargin + oscillogramHeadlineHeight + graphHeight, new StringFormat(StringFormatFlags.LineLimit));
                
                topMargin += height;
                return true;
            }
            // This flag forces the graph onto the next page whatever its height. Forcing it there
            // keeps PrintPage from failing on the same section forever.
            _triedToPrintGraph = true;
            return false;
        }

        /// <summary>
        /// Handles the printing of the scansetting paragraph.
        /// </summary>
        /// <param name="printRec">Margin of the printing area.</param>
        /// <param name="graphics">The actual graphics object.</param>
        /// <param name="topMargin">The top margin (y position) where the next paragraph should start to print.</param>
        /// <param name="leftMargin">The left margin (x position) where the next paragraph should start to print (in parallel to the other paragraphs).</param>
        /// <returns>Returns true if print wasn't impaired, otherwise false.</returns>
        private bool PrintScanSetting(RectangleF printRec, Graphics graphics, ref float topMargin, float leftMargin)
        {
            IMergedOscillogram mergedOscillogram = GraphView.Oscillogram as IMergedOscillogram;
            IOscillogramSettings oscillogramSetting = GraphView.Oscillogram;

            IOnlineOscillogram onlineOscillogram = GraphView.Oscillogram as IOnlineOscillogram;
            if (onlineOscillogram != null)
            {
                oscillogramSetting = onlineOscillogram.RecordSetup;
            }

            string scanText = ViewResources.ScanSettingHeadline;

            StringBuilder valueString = new StringBuilder();
            CultureInfo numberCulture = _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
            
            if(mergedOscillogram == null)
            {
                valueString.Append(StringFormatter.FormatLine(ViewResources.TimeBase, LineLength));
                // A normal recording shows the recorded time base. The view time base is added
                // only when zooming has changed it.
                valueString.AppendLine(Converter.ToString(numberCulture, oscillogramSetting.TimeBase, 3));
                if (GraphView.Oscillogram.ViewTimeBase != oscillogramSetting.TimeBase)
                {
                    valueString.Append(StringFormatter.FormatLine(ViewResources.CurrentTimeBase, LineLength));
                    valueString.AppendLine(Converter.ToString(numberCulture, GraphView.Oscillogram.ViewTimeBase, 3));
                }
            }
            else
            {
                // A merged oscillogram has no single recorded time base, so only the view time
                // base is shown.
                valueString.Append(StringFormatter.FormatLine(ViewResources.CurrentTimeBase, LineLength));
                valueString.AppendLine(Converter.ToString(numberCulture, GraphView.Oscillogram.ViewTimeBase, 3));   
            }
            
            valueString.Append(StringFormatter.FormatLine(ViewResources.SampleRate, LineLength));
            valueString.AppendLine(Converter.ToString(numberCulture, oscillogramSetting.SampleRate));

            long textHeight = (long)(graphics.MeasureString(valueString.ToString(), _fontSmall).Height + graphics.MeasureString(scanText, _fontBig).Height);

            if ((printRec.Height - (topMargin + textHeight - printRec.Top)) <= 0)
                return false;

            graphics.DrawString(scanText, _fontBig, Brushes.Black, leftMargin, topMargin, new StringFormat(StringFormatFlags.LineLimit));
            graphics.DrawString(valueString.ToString(), _fontSmall, Brushes.Black, leftMargin, topMargin + graphics.MeasureString(scanText, _fontBig).Height, new StringFormat(StringFormatFlags.LineLimit));
            topMargin += textHeight;
            return true;
        }

        /// <summary>
        /// Handles the printing of the channel configuration paragraph.
        /// </summary>
        /// <param name="printRec">Margin of the printing area.</param>
        /// <param name="graphics">The actual graphics object.</param>
        /// <param name="topMargin">The top margin (y position) where the next paragraph should start to print.</param>
        /// <param name="leftMargin">The left margin (x position) where the next paragraph should start to print (in parallel to the other paragraphs).</param>
        /// <returns>Returns true if print wasn't impaired, otherwise false.</returns>
        private bool PrintChannelConfiguration(RectangleF printRec, Graphics graphics, ref float topMargin, float leftMargin)
        {
            string channelconfigurationText = ViewResources.ChannelConfigurationHeadline;
            long channelconfigurationHeight = (long)graphics.MeasureString(channelconfigurationText, _fontBig).Height;

            if (_printedChannels > 0 )
            {
                channelconfigurationHeight = 0;
            }

            // SignalSourcesCount is reduced by the hidden channels that have a source, which
            // leaves the number of channels this section will print.
            int visibleChannelsCount = GraphView.Oscillogram.Channels.SignalSourcesCount;
            foreach (IChannel channel in GraphView.Oscillogram.Channels)
            {
                if (channel.SignalSource != null && !channel.IsVisible)
                {
                    visibleChannelsCount--;
                }
            }

            long textHeight = 0;
            // The +1 offsets the decrement at the top of the do loop, so the first pass tries
            // every remaining channel. The loop then drops one channel at a time until the block
            // fits, and it stops at one channel.
            int remainingChannelsLeft = visibleChannelsCount + 1 - _printedChannels;

            //check whether the remaining channels can fit on the current page. if not reduce amount of channels to print on this page.
            do
            {
                remainingChannelsLeft--;
                // Each channel is budgeted at 7 lines of the Channel font, plus the headline only
                // on the first page of this section.
                textHeight = (long)graphics.MeasureString(ViewResources.Channel, _fontSmall).Height*7*remainingChannelsLeft + channelconfigurationHeight;
            }while (remainingChannelsLeft > 1 && (printRec.Height - (topMargin + textHeight - printRec.Top)) <= 0);

            // If even one channel does not fit, the whole section moves to the next page.
            if ((printRec.Height - (topMargin + textHeight - printRec.Top)) <= 0)
            {//if one channel do not fit on page go to next print block
                return false;
            }

            if (_printedChannels == 0) //print channelconfigurationheadline if its the first time printed
            {
                using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
                {
                    graphics.DrawString(channelconfigurationText, _fontBig, Brushes.Black, leftMargin, topMargin, format);
                }
            }

            int channelsPrintedOnCurrentPage = 0;
            // Channels already printed on earlier pages are skipped by counting down from
            // _printedChannels + 1. Only a channel that is visible and has a signal source is
            // counted, which matches the way visibleChannelsCount was computed.
            int totalChannelsPrinted = _printedChannels + 1; 
            float tempTopmargin = topMargin + channelconfigurationHeight;
            float heightOfString = 0;

            foreach (IChannel channel in GraphView.Oscillogram.Channels)
            {
                if (!channel.IsVisible) continue;
                if (channel.SignalSource == null) continue;
                
                totalChannelsPrinted--;
                if (totalChannelsPrinted > 0) continue;
                if (channelsPrintedOnCurrentPage >= remainingChannelsLeft) continue;

                CultureInfo numberCulture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
                string valueString = ViewResources.Channel + " " + channel.Number.ToString(numberCulture);
                float tempLeftmargin = leftMargin;

                //channel title
                using (StringFormat noClipFormat = new StringFormat(StringFormatFlags.NoClip))
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(channel.Color)))
                {
                    graphics.DrawString(valueString, _fontSmall, brush, leftMargin, tempTopmargin, noClipFormat);
                    tempLeftmargin += graphics.MeasureString(valueString, _fontSmall).Width + graphics.MeasureString(" ", _fontSmall).Width;
                }

                //channel name
                using (StringFormat noClipFormat = new StringFormat(StringFormatFlags.NoClip))
                {
                    string channelName = channel.SignalSource?.Name ?? string.Empty;
                    // Names longer than 62 characters are cut to 61 characters plus an ellipsis.
                    // This keeps a channel title on a single line.
                    if (channelName.Length > 62)
                    {
                        channelName = channelName.Substring(0, 61) + "…";
                    }

                    graphics.DrawString(channelName, _fontSmall, Brushes.Black, tempLeftmargin, tempTopmargin, noClipFormat);
                    tempLeftmargin = leftMargin;
                    tempTopmargin += graphics.MeasureString(ViewResources.Channel, _fontSmall).Height;

                    IMergedChannel mergedChannel = channel as IMergedChannel;
                    //origin
                    if (mergedChannel != null)
                    {
                        string originString = mergedChannel.ReferencedChannel != null && mergedChannel.ReferencedChannel.ParentOscillogram != null
                                                  ? mergedChannel.ReferencedChannel.ParentOscillogram + "." + ViewResources.ChannelAbbreviation + mergedChannel.ReferencedChannel.Number
                                                  : string.Empty;
                        
                        if (!string.IsNullOrEmpty(originString))
                        {
                            valueString = string.Format(numberCulture, "   {0}............ {1}", ViewResources.Origin, originString);
                            graphics.DrawString(valueString, _fontSmall, Brushes.Black, tempLeftmargin, tempTopmargin, noClipFormat);
                            tempTopmargin += graphics.MeasureString(valueString, _fontSmall).Height;
                        }
                    }

                    //inverted
                    valueString = string.Format(numberCulture, "   {0}{1}", StringFormatter.FormatLine(ViewResources.Inverted, 35), (channel.IsInverted ? ViewResources.Yes : ViewResources.No));
                    graphics.DrawString(valueString, _fontSmall, Brushes.Black, tempLeftmargin, tempTopmargin, noClipFormat);
                    tempTopmargin += graphics.MeasureString(valueString, _fontSmall).Height;

                    //channel div
                    valueString = string.Format(numberCulture, "   {0}{1}{2}", StringFormatter.FormatLine(ViewResources.YDiv, 35), Converter.ToStringExt(channel.Div), channel.Unit);
                    graphics.DrawString(valueString, _fontSmall, Brushes.Black, tempLeftmargin, tempTopmargin, noClipFormat);
                    tempTopmargin += graphics.MeasureString(valueString, _fontSmall).Height;

                    //channel offset
                    valueString = string.Format(numberCulture, "   {0}{1}{2}", StringFormatter.FormatLine(ViewResources.YOffset, 35), Converter.ToString(channel.Offset), channel.Unit);
                    graphics.DrawString(valueString, _fontSmall, Brushes.Black, tempLeftmargin, tempTopmargin, noClipFormat);
                    tempTopmargin += graphics.MeasureString(valueString, _fontSmall).Height;

                    //channel YPosition
                    valueString = string.Format(numberCulture, "   {0}{1:0.###}", StringFormatter.FormatLine(ViewResources.YPosition, 35), channel.Position.ToDouble());
                    graphics.DrawString(valueString, _fontSmall, Brushes.Black, tempLeftmargin, tempTopmargin, noClipFormat);
                    tempTopmargin += graphics.MeasureString(valueString, _fontSmall).Height;

                    //loaded taskcontext
                    IPlcChannel plcChannel = channel as IPlcChannel;
                    if (plcChannel != null && plcChannel.LoadedTaskContext != null)
                    {
                        valueString = string.Format(numberCulture, "   {0}{1}", StringFormatter.FormatLine(ViewResources.Context, 35), plcChannel.LoadedTaskContext.Name);
                        graphics.DrawString(valueString, _fontSmall, Brushes.Black, tempLeftmargin, tempTopmargin, noClipFormat);
                        tempTopmargin += graphics.MeasureString(valueString, _fontSmall).Height;
                    }
                }

                heightOfString = graphics.MeasureString(valueString, _fontSmall).Height;
                tempTopmargin += heightOfString; //local vertical offset between printed channels (so topmargin stays the same for each channel)
                channelsPrintedOnCurrentPage++;
                _printedChannels++;
            }

            //global vertical offset for next point (all printblocks which were called before) links on the reduce of channels being printed on last page
            topMargin = tempTopmargin - heightOfString;
            // Completion is judged by the running total across pages, not by this page alone.
            if (_printedChannels == visibleChannelsCount)
            {
                _allChannelsPrinted = true;
            }
            return true;
        }

        /// <summary>
        /// Handles the printing of the trigger setting paragraph.
        /// </summary>
        /// <param name="printRec">Margin of the printing area.</param>
        /// <param name="graphics">The actual graphics object.</param>
        /// <param name="topMargin">The top margin (y position) where the next paragraph should start to print.</param>
        /// <param name="leftMargin">The left margin (x position) where the next paragraph should start to print (in parallel to the other paragraphs).</param>
        /// <returns>Returns true if print wasn't impaired, otherwise false.</returns>
        private bool PrintTriggerSetting(RectangleF printRec, Graphics graphics, ref float topMargin, float leftMargin)
        {
            // Merged oscillograms have no trigger section.
            if (GraphView.Oscillogram is IMergedOscillogram) return true;

            string triggerSettingText = ViewResources.TriggerSettingHeadline;
            StringBuilder valueString = new StringBuilder();

            ITrigger trigger = GraphView.Oscillogram.Trigger;
            IOnlineOscillogram onlineOscillogram = GraphView.Oscillogram as IOnlineOscillogram;
            if (onlineOscillogram != null)
            {
                // For an online oscillogram, the trigger from the recording setup is the one in
                // effect.
                trigger = onlineOscillogram.RecordSetup.Trigger;
            }
            if (trigger == null)
            {
                return true;
            }

            valueString.Append(StringFormatter.FormatLine(ViewResources.Delay, LineLength));
            // This uses a bare \n instead of AppendLine, and measurement and drawing still treat
            // it as a line break.
            valueString.AppendFormat("{0} %\n", trigger.Delay);
            valueString.Append(StringFormatter.FormatLine(ViewResources.SignalSource, LineLength));
            string displayText = trigger.DisplayText ?? string.Empty;
            // Trigger source text longer than 35 characters is cut to 34 characters plus an
            // ellipsis so it stays on one line.
            if (displayText.Length > 35)
            {
                displayText = displayText.Substring(0, 34) + "…";
            }

            valueString.AppendLine(displayText);

            ITriggerWithValue triggerWithValue = trigger as ITriggerWithValue;
            if (triggerWithValue != null)
            {
                IChannelTrigger channelTrigger = triggerWithValue as IChannelTrigger;

                INumber value = triggerWithValue.TriggerValue;
                string triggerUnit = string.Empty;

                if (channelTrigger != null)
                {
                    IScaled scaled = channelTrigger.TriggerChannel.SignalSource as IScaled;
                    if (scaled != null)
                    {
                        // A channel trigger value is raw until it is scaled. When the source can
                        // be scaled, it is converted into the channel's unit.
                        value = scaled.Scale(value);
                        triggerUnit = scaled.Unit;
                    }
                }

                valueString.Append(StringFormatter.FormatLine(ViewResources.SetPointValue, LineLength));
                valueString.Append(Converter.ToString(triggerWithValue.TriggerSetPointValue));
                valueString.AppendLine(triggerUnit);

                valueString.Append(StringFormatter.FormatLine(ViewResources.Value, LineLength));
                valueString.Append(Converter.ToString(value));
                valueString.AppendLine(triggerUnit);

                valueString.Append(StringFormatter.FormatLine(ViewResources.Edge, LineLength));
                valueString.AppendLine(Converter.ToString(triggerWithValue.TriggerEdge));
            }

            float settingHeight = graphics.MeasureString(valueString.ToString(), _fontSmall).Height + graphics.MeasureString(triggerSettingText, _fontBig).Height;
            
            //This is nessecary, if the whole paragraph don't fit on the page the paragraph block has to be printed on the next page
            if ((printRec.Height - (topMargin + settingHeight - printRec.Top)) <= 0)
                return false;

            using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
            {
                graphics.DrawString(triggerSettingText, _fontBig, Brushes.Black, leftMargin, topMargin, format);
                graphics.DrawString(valueString.ToString(), _fontSmall, Brushes.Black, leftMargin, topMargin + graphics.MeasureString(triggerSettingText, _fontBig).Height, format);
            }
            topMargin += settingHeight;
            return true;
        }

        /// <summary>
        /// Handles the printing of the cursor positions paragraph.
        /// </summary>
        /// <param name="printRec">Margin of the printing area.</param>
        /// <param name="graphics">The actual graphics object.</param>
        /// <param name="topMargin">The top margin (y position) where the next paragraph should start to print.</param>
        /// <param name="leftMargin">The left margin (x position) where the next paragraph should start to print (in parallel to the other paragraphs).</param>
        /// <returns>Returns true if print wasn't impaired, otherwise false.</returns>
        private bool PrintCursorPositions(RectangleF printRec, Graphics graphics, ref float topMargin, float leftMargin)
        {
            try
            {
                if (!GraphView.Oscillogram.IsCursorVisible)
                {
                    //if the cursorlines aren't visible the paragraph does not have to be printed. thats why try to press next paragraph on this page.
                    _allChannelsPrinted = true;
                    return true;
                }

                if (GraphView.Oscillogram.CursorChannel == null)
                {
                    //if there is no cursorchannel the cursorposition of the channels can't be calculated. thats why try to press next paragraph on this page.
                    _allChannelsPrinted = true;
                    return true;
                }
                
                string cursorPositionsText = ViewResources.CursorPositionsHeadline;
                long textHeight = (long)graphics.MeasureString(cursorPositionsText, _fontBig).Height;
                if (_printedChannels > 0)
                {
                    textHeight = 0;
                }

                int visibleChannelsCount = GraphView.Oscillogram.Channels.SignalSourcesCount;
                foreach (IChannel channel in GraphView.Oscillogram.Channels)
                {
                    if (channel.SignalSource != null && !channel.IsVisible)
                    {
                        visibleChannelsCount--;
                    }
                }
                long channelHeadlineHeight = 0;
                int remainingChannelsLeft = visibleChannelsCount + 1 - _printedChannels;
                float channelFontHeight = graphics.MeasureString(ViewResources.Channel, _fontSmall).Height;

                //check whether the remaining channels can fit on the current page. if not reduce amount of channels to print on this page.
                do
                {
                    remainingChannelsLeft--;
                    // The first page needs 4 extra lines for the X cursor block and its trailing
                    // blank line. Each channel takes 6 lines: a title, four values and a blank
                    // line.
                    channelHeadlineHeight = (long)channelFontHeight * (((_printedChannels > 0) ? 0 : 4) + 6 * remainingChannelsLeft) + textHeight;
                    
                } while (remainingChannelsLeft > 1 && (printRec.Height - (topMargin + channelHeadlineHeight - printRec.Top)) <= 0);

                //if one channel do not fit on page go to next print block
                if ((printRec.Height - (topMargin + channelHeadlineHeight - printRec.Top)) <= 0)
                {
                    return false;
                }

                StringBuilder positionString = new StringBuilder();

                //print cursorposition headline if its the first time printed
                if (_printedChannels == 0)
                {
                    using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
                    {
                        graphics.DrawString(cursorPositionsText, _fontBig, Brushes.Black, leftMargin, topMargin, format);
                    }

                    INumber cursor1X = GraphView.Oscillogram.GetCursor1X();
                    INumber cursor2X = GraphView.Oscillogram.GetCursor2X();
                    INumber xDiff = cursor2X.Sub(cursor1X);

                    string cursorX1 = Converter.ToString(cursor1X) + GraphView.Oscillogram.GetCursorXUnit();
                    string cursorX2 = Converter.ToString(cursor2X) + GraphView.Oscillogram.GetCursorXUnit();
                    string diffString = Converter.ToString(xDiff) + GraphView.Oscillogram.GetCursorXUnit();

                    positionString.Append(StringFormatter.FormatLine(ViewResources.XPosition1, LineLength));
                    positionString.AppendLine(cursorX1);
                    positionString.Append(StringFormatter.FormatLine(ViewResources.XPosition2, LineLength));
                    positionString.AppendLine(cursorX2);
                    positionString.Append(StringFormatter.FormatLine(ViewResources.XPositionDiff, LineLength));
                    positionString.AppendLine(diffString);
                    positionString.AppendLine();
                }

                int channelsPrintedOnCurrentPage = 0;
                int totalChannelsPrinted = _printedChannels + 1; 

                foreach (IChannel channel in GraphView.Oscillogram.Channels)
                {
                    // A failing channel is reported quietly and skipped. It is not counted as
                    // printed, so the section can never reach visibleChannelsCount and keeps
                    // asking for new pages until the cap of 50.
                    try
                    {
                        if (!channel.IsVisible) continue;
                        if (channel.SignalSource == null) continue;
                        totalChannelsPrinted--;
                        if (totalChannelsPrinted > 0) continue;
                        if (channelsPrintedOnCurrentPage >= remainingChannelsLeft) continue;

                        CultureInfo numberCulture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
                        positionString.Append(ViewResources.Channel);
                        positionString.Append(" ");
                        positionString.AppendLine(channel.Number.ToString(numberCulture));

                        INumber cursor1Y = GraphView.Oscillogram.GetCursor1Y(channel.Number);
                        INumber cursor2Y = GraphView.Oscillogram.GetCursor2Y(channel.Number);
                        INumber deltaY = GraphView.Oscillogram.DeltaY(ToolBase, channel);
                        INumber rms = Oscilloscope2.Common.Math.Round(GraphView.Oscillogram.RootMeanSquare(ToolBase, channel), 3);

                        string cursorY1 = Converter.ToString(cursor1Y) + channel.Unit;
                        string cursorY2 = Converter.ToString(cursor2Y) + channel.Unit;
                        string diffString = Converter.ToString(deltaY) + channel.Unit;
                        string rmsString = Converter.ToString(rms) + channel.Unit;

                        positionString.Append("   ");
                        positionString.Append(StringFormatter.FormatLine(ViewResources.YPosition1, 35));
                        positionString.AppendLine(cursorY1);
                        positionString.Append("   ");
                        positionString.Append(StringFormatter.FormatLine(ViewResources.YPosition2, 35));
                        positionString.AppendLine(cursorY2);
                        positionString.Append("   ");
                        positionString.Append(StringFormatter.FormatLine(ViewResources.YPositionDiff, 35));
                        positionString.AppendLine(diffString);
                        positionString.Append("   ");
                        positionString.Append(StringFormatter.FormatLine(ViewResources.YPositionRms, 35));
                        positionString.AppendLine(rmsString);
                        positionString.AppendLine();

                        channelsPrintedOnCurrentPage++;
                        _printedChannels++;
                    }
                    catch (Exception ex)
                    {
                        ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(ex.Message, ex);
                    }
                }
                using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
                {
                    graphics.DrawString(positionString.ToString(), _fontSmall, Brushes.Black, leftMargin, topMargin + textHeight, format);
                }

                // The reserved height is added rather than the drawn height, which keeps the
                // layout the same as the estimate used for the fit test.
                topMargin += channelHeadlineHeight;

                if (_printedChannels == visibleChannelsCount)
                {
                    _allChannelsPrinted = true;
                }

            }
            catch (Exception ex)
            {
                ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(ex.Message, ex);
            }
            // This always returns true, even after an exception, so an error never holds the page
            // loop on this section.
            return true;
        }

        /// <summary>
        /// Handles the printing of the comments paragraph.
        /// </summary>
        /// <param name="printRec">Margin of the printing area.</param>
        /// <param name="graphics">The actual graphics object.</param>
        /// <param name="topMargin">The top margin (y position) where the next paragraph should start to print.</param>
        /// <param name="leftMargin">The left margin (x position) where the next paragraph should start to print (in parallel to the other paragraphs).</param>
        /// <returns>Returns true if print wasn't impaired, otherwise false.</returns>
        private bool PrintComments(RectangleF printRec, Graphics graphics, ref float topMargin, float leftMargin)
        {
            string commentsText = ViewResources.CommentsHeadline;
            // A null or empty comment prints no section at all, not even the headline.
            if (string.IsNullOrEmpty(GraphView.Oscillogram.Comments))
                return true;
            string commentsString = GraphView.Oscillogram.Comments;

            float commentHight = graphics.MeasureString(commentsString, _fontSmall).Height + graphics.MeasureString(commentsText, _fontBig).Height;

            //This is nessecary, if the whole paragraph don't fit on the page the paragraph block has to be printed on the next page
            if ((printRec.Height - (topMargin + commentHight - printRec.Top)) <= 0)
                return false;

            using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
            {
                graphics.DrawString(commentsText, _fontBig, Brushes.Black, leftMargin, topMargin, format);
                graphics.DrawString(commentsString, _fontSmall, Brushes.Black, leftMargin, topMargin + graphics.MeasureString(commentsText, _fontBig).Height, format);
            }
            topMargin += commentHight;
            return true;
        }

        #endregion paragraph printing methods

        /// <summary>
        /// Shows a messagebox containing the given exception message.
        /// </summary>
        /// <param name="exceptionString">The message to be shown.</param>
        /// <param name="exception">The exception.</param>
        private void ShowException(string exceptionString, Exception exception)
        {
            MessageBox.Show(this.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().FrameApplicationWindow as Form, exceptionString, ViewResources.Oscilloscope, MessageBoxButtons.OK, MessageBoxIcon.Error);
            ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(exceptionString, exception);
        }

        /// <summary>
        /// Disposes all elements that implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            // The fonts and the document are created in the constructor, so they are released
            // here. _printerSettings is not disposable.
            _fontSmall?.Dispose();
            _fontBig?.Dispose();
            _printDoc?.Dispose();
        }
    }
}
