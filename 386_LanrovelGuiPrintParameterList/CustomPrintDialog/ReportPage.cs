namespace Lanrovel.Gui.CustomPrintDialog
{
    /// <summary>
    /// The page header the reports share: the title, then up to three lines, then a rule.
    /// </summary>
    public static class ReportPage
    {
        public static void AddPageHeader(string title, ReportBuilder builder, string line1, string line2, string line3)
        {
            builder.AddPageHeader(new SectionText(title, TextStyle.Heading1));
            foreach (string line in new[] { line1, line2, line3 })
            {
                if (!string.IsNullOrEmpty(line))
                {
                    builder.AddPageHeader(new SectionText(line, TextStyle.PageHeader));
                }
            }

            builder.AddPageHeader(new SectionLine(builder.CurrentDocument.ThinPen));
        }
    }
}
