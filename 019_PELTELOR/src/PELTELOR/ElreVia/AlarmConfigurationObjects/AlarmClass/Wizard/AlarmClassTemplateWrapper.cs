using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard
{
    /// <summary>
    /// Internal class to poperly display AlarmClassTemplateObjects.
    /// </summary>
    /// <remarks>This class is necessary to create properly icon combobox items.</remarks>
    public sealed class AlarmClassTemplateWrapper
    {
        /// <summary>
        /// Pairs a template with its display name. The page shows QualifiedName as item text and
        /// stores Object as the item tag, which it reads back on selection.
        /// </summary>
        private IAlarmClassTemplateObject _object = null;
        private string _stQualifiedName = null;

        /// <summary>
        /// Creates an AlarmClassTemplateWrapper instance.
        /// </summary>
        /// <param name="stQualifiedName">The qualified name of the AlarmClassTemplateObject.</param>
        /// <param name="obj">The alarm template object associated with the wrapper object.</param>
        internal AlarmClassTemplateWrapper(IAlarmClassTemplateObject obj,  string stQualifiedName)
        {
            _object = obj;
            _stQualifiedName = stQualifiedName;
        }

        /// <summary>
        /// The alarm template object contained by the wrapper object.
        /// </summary>
        internal IAlarmClassTemplateObject Object
        {
            get { return _object; }
        }

        /// <summary>
        /// The qualified name of the AlarmClassTemplateObject.
        /// </summary>
        internal string QualifiedName
        {
            get { return _stQualifiedName; }
        }
    }
}
