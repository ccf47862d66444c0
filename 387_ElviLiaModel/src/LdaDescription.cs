using ElviLia.Properties;
using System;
using System.Collections.Generic;

namespace ElviLia.Model
{
    /// <summary>
    /// Class representing "Description" element.
    /// </summary>
    public class LDADescription : LDAElement
    {
        /// <summary>
        /// The name of the "Description" element.
        /// </summary>
        public const string DescriptionElementName = "Description";

        /// <summary>
        /// Constructs a new empty unnamed "Description" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        public LDADescription(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // The named overload keeps the caller's name instead of setting "Description".
            ElementName = DescriptionElementName;
        }

        /// <summary>
        /// Constructs a new empty named "Description" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="elementName">Name of the element.</param>
        public LDADescription(LDAElement parentLdaElement, string elementName)
            : base(parentLdaElement, elementName)
        {
        }

        #region Child Element Insight

        /// <summary>
        /// Used to check whether a type is allowed for a child item
        /// </summary>
        /// <param name="typeOfChild">child type to check</param>
        /// <returns>true if this type is allowd as a child, false otherwise</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Device, module and program descriptions are the only child types allowed.
            if (typeOfChild == typeof(LDADescriptionDevice) ||
                typeOfChild == typeof(LDADescriptionDeviceModule) ||
                typeOfChild == typeof(LDADescriptionProgram))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Factory method for creating child elements
        /// </summary>
        /// <param name="childElementName">element name of the child element</param>
        /// <returns>newly created child element</returns>
        internal override LDAElement CreateChild(string childElementName)
        {
            LDAElement ele;

            // Names are matched exactly against each child class's element-name constant; anything
            // else goes to the base factory.
            switch (childElementName)
            {
                case LDADescriptionDevice.DeviceElementName:
                    ele = new LDADescriptionDevice(this);
                    break;

                case LDADescriptionDeviceModule.DeviceModuleElementName:
                    ele = new LDADescriptionDeviceModule(this);
                    break;

                case LDADescriptionProgram.ProgramElementName:
                    ele = new LDADescriptionProgram(this);
                    break;

                default:
                    ele = base.CreateChild(childElementName);
                    break;
            }

            return ele;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returnes device description of the description element.
        /// </summary>
        public LDADescriptionDevice Device
        {
            // Only the first Device child is taken, so a second Device element is never reached
            // through this property.
            get { return GetFirstChildWith(LDADescriptionDevice.DeviceElementName) as LDADescriptionDevice; }
        }

        /// <summary>
        /// Returnes device module descriptions of the description element.
        /// </summary>
        public ICollection<LDADescriptionDeviceModule> DeviceModules
        {
            get
            {
                // Modules are collected in document order into a new list each call; the list
                // holds every DeviceModule child, not just the first.
                List<LDADescriptionDeviceModule> list = new List<LDADescriptionDeviceModule>();
                foreach (LDAElement ele in ChildList)
                {
                    LDADescriptionDeviceModule deviceModuleElement = ele as LDADescriptionDeviceModule;
                    if (deviceModuleElement != null)
                    {
                        list.Add(deviceModuleElement);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Returnes program description of the description element.
        /// </summary>
        public LDADescriptionProgram Program
        {
            // Only the first Program child is returned, or null when there is none.
            get { return GetFirstChildWith(LDADescriptionProgram.ProgramElementName) as LDADescriptionProgram; }
        }

        #endregion
    }
}
