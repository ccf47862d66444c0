/*
 * A storable diagram made of a name, an appearance, a list of variable references, a visibility
 * flag and a GUID identity. Each field is marked for deep or shallow duplication and for
 * serialization under the given name. Equality depends on the GUID alone, so two diagrams with the
 * same GUID are equal whatever their names or contents. A new diagram starts with a default
 * TraceDiagramAppearance, and ResetAppearance can replace its settings with clones of the user's
 * default appearance.
 */
#region Using directives

using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.TraceObject.Resources;

#endregion

namespace PELTELOR.ElreVia.TraceObject
{
    [TypeGuid("{528B663D-E04A-446A-80DF-13E5DEA35F57}")]
    [StorageVersion("3.5.11.0")]
    public class TraceDiagram : GenericObject2, ITraceDiagram3
    {
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("Name")]
        [StorageVersion("3.5.11.0")]
        private string _name = @"Diagram";

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("Appearance")]
        [StorageVersion("3.5.11.0")]
        private ITraceDiagramAppearance _appearance = new TraceDiagramAppearance();

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("Variables")]
        [StorageVersion("3.5.11.0")]
        private readonly ITraceDiagramVariableCollection _variables = new TraceDiagramVariableCollection();

        /// <summary>
        /// Identity used by Equals and GetHashCode. The constructors set it, and
        /// EnsureUniqueDiagramIdentification replaces it.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("DiagramGuid")]
        [StorageIgnorable]
        [StorageVersion("4.2.0.0")]
        private Guid _diagramGuid;

        /// <summary>
        /// Starts as true, matching the declared storage default value.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Visible")]
        [StorageVersion("3.5.16.0")]
        [StorageDefaultValue(true)]
        private bool _bVisible = true;

        /// <summary>
        /// Every parameterless construction draws a fresh GUID, so two diagrams built this way
        /// never compare equal.
        /// </summary>
        public TraceDiagram()
            : this(Guid.NewGuid())
        {
        }

        public TraceDiagram(Guid diagramGuid)
        {
            _diagramGuid = diagramGuid;
        }

        public override bool Equals(object obj)
        {
            TraceDiagram otherTrd = obj as TraceDiagram;
            // Name, appearance and variables take no part in equality; a renamed diagram still
            // equals another with its GUID.
            return otherTrd != null && otherTrd._diagramGuid == _diagramGuid;
        }

        public override int GetHashCode()
        {
            return _diagramGuid != Guid.Empty
                ? _diagramGuid.GetHashCode()
                : base.GetHashCode();
        }

        public ITraceDiagramAppearance Appearance
        {
            get
            {
                return _appearance;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Appearance");
                }

                _appearance = value;
            }
        }

        public ITraceDiagramVariableCollection Variables
        {
            get
            {
                return _variables;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Name");
                }

                // Only null and the exact empty string are rejected; whitespace such as " " is
                // accepted as a name.
                if (value == string.Empty)
                {
                    throw new ArgumentException("Empty Name is not allowed", "Name");
                }

                _name = value;
            }
        }

        public bool CanRename
        {
            get { return true; }
        }

        public bool Visible
        {
            get { return _bVisible; }
            set { _bVisible = value; }
        }

        public void EnsureUniqueDiagramIdentification()
        {
            // After this call the diagram no longer equals any object that shared its previous
            // GUID.
            _diagramGuid = Guid.NewGuid();
        }

        internal void ResetAppearance()
        {
            // If no default appearance is configured, the current settings are left untouched.
            // Otherwise both settings are cloned, so this diagram does not share the default
            // settings objects.
            IAppearanceSettings settings = UserOptions.DefaultAppearance;
            if (settings != null)
            {
                Appearance.DiagramSettings = (IDiagramSettings)settings.Diagram.Clone();
                Appearance.YAxisDefault = (IAxisSettings2)settings.YAxisCommon.Clone();
            }
        }
    }
}
