/*
 * Produces visual-element creators, either from a type name or from an existing element. The
 * constructor fills a table from element type names to creator classes. CreateInstance(string)
 * looks the name up there and instantiates the class through Activator.
 * CreateInstance(IVisualElem) first sends HTML5 controls to Html5ElementCreator and otherwise
 * resolves the creator by the element's type name. Then, for creators derived from
 * AbstractVisualElemCreator, it records the element to duplicate and fills the creator from it, so
 * the result starts with that element's settings.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.SwitchCreators;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation
{
    /// <summary>
    /// Factory for <see cref="IVisualElemCreator"/>.
    /// </summary>
    [TypeGuid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}")]
    internal sealed class VisualElemCreatorFactory : IVisualElemCreatorFactory
    {
        #region members

        /// <summary>
        /// Filled once in the constructor and only read afterwards; each factory instance builds
        /// its own table.
        /// </summary>
        private Dictionary<string, Type> _visualElemCreatorMappings;

        #endregion

        #region Creation

        public VisualElemCreatorFactory()
        {
            // Keys use the default ordinal, case-sensitive comparer. Add throws on a repeated key,
            // so each type name may appear only once in this list.
            _visualElemCreatorMappings = new Dictionary<string, Type>();
            _visualElemCreatorMappings.Add("VisuFbElemSimple", typeof(SimpleElemCreator));
            _visualElemCreatorMappings.Add("VisuFbElemLine", typeof(LineCreator));
            _visualElemCreatorMappings.Add("VisuFbElemButton", typeof(ButtonCreator));
            _visualElemCreatorMappings.Add("VisuFbElemPolygon", typeof(PolygonCreator));
            _visualElemCreatorMappings.Add("VisuFbElemImage", typeof(ImageCreator));
            _visualElemCreatorMappings.Add("VisuFbFrame", typeof(FrameCreator));
            _visualElemCreatorMappings.Add("VisuFbElemTextfield", typeof(TextfieldCreator));
            _visualElemCreatorMappings.Add("VisuFbElemLamp", typeof(LampCreator));
            _visualElemCreatorMappings.Add("VisuFbElemSwitch", typeof(SwitchCreator));
            _visualElemCreatorMappings.Add("VisuFbElemRotarySwitch", typeof(RotarySwitchCreator));
            _visualElemCreatorMappings.Add("VisuFbImageSwitcher", typeof(ImageSwitcherCreator));
            _visualElemCreatorMappings.Add("VisuFbElemDipSwitch", typeof(DipSwitchCreator));
            _visualElemCreatorMappings.Add("VisuFbElemPushSwitch", typeof(PushSwitchCreator));
            _visualElemCreatorMappings.Add("VisuFbElemPushSwitchLed", typeof(PushSwitchLedCreator));
            _visualElemCreatorMappings.Add("VisuFbElemRockerSwitch", typeof(RockerSwitchCreator));
            _visualElemCreatorMappings.Add("VisuFbElemPowerSwitch", typeof(PowerSwitchCreator));
            _visualElemCreatorMappings.Add("VisuFbComboboxInteger", typeof(ComboboxIntegerCreator));
            _visualElemCreatorMappings.Add("VisuFbComboboxArray", typeof(ComboboxArrayCreator));
            _visualElemCreatorMappings.Add("VisuFbElemRuntimeTrace", typeof(RuntimeTraceCreator));
            _visualElemCreatorMappings.Add("VisuFbElemTrace", typeof(TraceCreator));
            _visualElemCreatorMappings.Add("VisuFbElemDateRangeSelector", typeof(DateRangeSelectorCreator));
            _visualElemCreatorMappings.Add("VisuFbElemTimeSelector", typeof(TimeSelectorCreator));
            _visualElemCreatorMappings.Add("VisuFbElemLegendDisplayer", typeof(LegendDisplayerCreator));
            _visualElemCreatorMappings.Add("VisuFbElemPie", typeof(PieCreator));
            _visualElemCreatorMappings.Add("VisuFbCheckbox", typeof(CheckboxCreator));
            _visualElemCreatorMappings.Add("VisuFbElemSpinControl", typeof(SpinControlCreator));
            _visualElemCreatorMappings.Add("VisuFbGroupBox", typeof(GroupBoxElemCreator));
        }

        #endregion

        #region IVisualElemCreatorFactory Members

        /// <summary>
        /// Create instance of VisualElem depending on the name.
        /// </summary>
        /// <param name="stElementTypeName">Name of the visual element.</param>
        /// <returns>Associated VisualElem creator.</returns>
        public IVisualElemCreator CreateInstance(string stElementTypeName)
        {
            Type visualElemCreatorType = null;
            // A null name makes TryGetValue throw ArgumentNullException instead of reaching the
            // ArgumentException below.
            if (_visualElemCreatorMappings.TryGetValue(stElementTypeName, out visualElemCreatorType))
            {
                // Each call creates a new instance through the creator's parameterless
                // constructor. The as cast yields null if the mapped class does not implement
                // IVisualElemCreator.
                return Activator.CreateInstance(visualElemCreatorType) as IVisualElemCreator;
            }
            // The message is formatted with the unknown name; for example, "VisuFbElemMeter" is
            // not in the table and ends here.
            throw new ArgumentException(string.Format(Strings.InvalidVisualElementTypeName_Error,
                                                      stElementTypeName));
        }

        /// <summary>
        /// Create instance of VisualElem depending on the VisualElem type.
        /// </summary>
        /// <param name="visualElem">VisualElem to use for the creator.</param>
        /// <returns>Associated VisualElem creator.</returns>
        public IVisualElemCreator CreateInstance(IVisualElem visualElem)
        {
            IVisualElemCreator creator;
            
            // The HTML5 check comes before the name lookup, so such controls never reach the
            // table, whatever their type name.
            if (Utilities.IsHtml5Control(visualElem))
            {
                creator = (IVisualElemCreator)Activator.CreateInstance(typeof(Html5ElementCreator));
            }
            else
            {
                // Unknown type names throw from here, before any filling happens.
                creator = CreateInstance(visualElem.TypeName);
            }

            // Creators that are not AbstractVisualElemCreator, and elements that are not
            // GenericVisualElem, are returned without being filled.
            AbstractVisualElemCreator abstractCreator = creator as AbstractVisualElemCreator;
            if (abstractCreator != null)
            {
                GenericVisualElem genericVisualElem = visualElem as GenericVisualElem;
                if (genericVisualElem != null)
                {
                    // The element is stored before Fill reads from it. Fill then overwrites the
                    // creator's settings with the element's values.
                    abstractCreator.GenericVisualElemToDuplicate = genericVisualElem;
                    abstractCreator.Fill(genericVisualElem);
                }
            }
            return creator;
        }
        #endregion
    }
}
