/*
 * A named group of Targets for the PLC designer targets section; its collection is set in one call
 * once all of the group's targets have been gathered.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;

namespace Lanrovel.EASYPCDiagnostics.Sections.PlcDesignerTargets
{
    public class TargetGroup
    {
        private ReadOnlyCollection<Targets> targets;
        private string name;

        public ReadOnlyCollection<Targets> Targets => targets;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
            }
        }

        public TargetGroup()
        {
        }

        public TargetGroup(string name)
        {
            if (name != null)
            {
                Name = name;
            }
        }

        /// <summary>
        /// Targets stays null until this is called, and each call replaces the previous collection;
        /// the section checks Targets for null before writing.
        /// </summary>
        public void RetrieveTargetsList(IList<Targets> targetList)
        {
            targets = new ReadOnlyCollection<Targets>(targetList);
        }
        
    }
}
