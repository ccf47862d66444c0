// Stand-in for QDatabase of Microsoft.Deployment.WindowsInstaller.Linq (WiX DTF's LINQ part, not served by a registry):
// the Property table of an installer database, read through the served DTF Database.
namespace Microsoft.Deployment.WindowsInstaller.Linq
{
    using System.Collections.Generic;
    using System.Linq;

    public class QDatabase : Database
    {
        public QDatabase(string filePath, DatabaseOpenMode mode)
            : base(filePath, mode)
        {
        }

        /// <summary>The rows of the Property table.</summary>
        public IQueryable<PropertyRow> Properties
        {
            get
            {
                var rows = new List<PropertyRow>();
                using (var view = OpenView("SELECT `Property`, `Value` FROM `Property`"))
                {
                    view.Execute();
                    foreach (var record in view)
                    {
                        using (record)
                        {
                            rows.Add(new PropertyRow { Property = record.GetString(1), Value = record.GetString(2) });
                        }
                    }
                }

                return rows.AsQueryable();
            }
        }
    }

    /// <summary>A row of the Property table.</summary>
    public class PropertyRow
    {
        public string Property { get; set; }

        public string Value { get; set; }
    }
}
