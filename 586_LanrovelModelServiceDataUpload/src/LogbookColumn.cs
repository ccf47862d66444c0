namespace Lanrovel.Model.ServiceDataUpload
{
    /// <summary> This class represents objects, which contain information about column text including name and display name of logbook columns.</summary>
    public class LogbookColumn
    {
        /// <summary>
        /// Both values are set only here and never change afterwards; the name is the key used for
        /// lookups, the display name is only for showing.
        /// </summary>
        public LogbookColumn(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set;}
    }
}
