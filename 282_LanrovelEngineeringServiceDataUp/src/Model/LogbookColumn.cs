/*
 * Logbook column definition whose Name and DisplayName are set only in the constructor and cannot
 * change afterwards.
 */
namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Model
{
    public class LogbookColumn
    {
        public LogbookColumn(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public string Name
        {
            get;
            private set;
        }

        public string DisplayName
        {
            get;
            private set;
        }
    }
}
