/*
 * Turns one IODD menu element into a Menu by copying its ID, localizing its name when present, and
 * walking its children in document order. Each variable reference, record item reference or
 * sub-menu reference becomes a Reference built by Reference.Read and appended to References.
 * Button texts and sub-menu conditions are copied onto that Reference afterwards. Children of any
 * other type are skipped.
 */
using System.Collections.Generic;

namespace Iodd.Abstractions.Menu
{
    /// <summary>
    /// Menu class.
    /// </summary>
    public class Menu
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Menu"/> class.
        /// </summary>
        internal Menu()
        {
            // The list is created here so that Read can append to it; References is never null,
            // and a menu with no usable children keeps it empty.
            this.References = new List<Reference>();
        }

        /// <summary>
        /// Gets Menu ID.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets name of the Menu, potentially localized.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets MenuVariableReferences and MenuVariableRecordItemReferences grouped in a collection.
        /// </summary>
        public IList<Reference> References { get; }

        /// <summary>
        /// Reads data from IODD of distinct menu item.
        /// </summary>
        /// <param name="ioLinkDeviceDescription">IO-Link device description aggregator class</param>
        /// <param name="menuT">menu</param>
        /// <param name="languageId">language ID to be used for localized elements</param>
        /// <returns>menu</returns>
        internal static Menu Read(IoLinkDeviceDescription ioLinkDeviceDescription, MenuT menuT, string languageId)
        {
            var menu = new Menu
            {
                Id = menuT.Id,
            };

            // Without a name element, Name stays null and no localization lookup is made.
            if (menuT.Name != null)
            {
                menu.Name = ioLinkDeviceDescription.GetLocalizedText(menuT.Name, languageId);
            }

            // Children are visited by index, so References keeps the order of the IODD;
            // MenuCollection stores the finished menu under its Id.
            for (var iterator = 0; iterator < menuT.ChildCount; iterator++)
            {
                var child = menuT.GetChild(iterator);
                if (child is UiVariableRefT)
                {
                    var reference = (UiVariableRefT)child;
                    // This overload throws ArgumentNullException when VariableId is null. It also
                    // maps "ro", "rw" and "wo" to access values, and any other restriction text to
                    // Undefined.
                    var universalClassReference = Reference.Read(reference.VariableId, reference.Gradient, reference.GradientText,
                        reference.Offset, reference.OffsetText, reference.UnitCode, reference.AccessRightRestriction, reference.DisplayFormat);

                    // The button fields stay null unless a button element exists; each text is
                    // localized only when that element is present.
                    if (reference.Button != null)
                    {
                        universalClassReference.ButtonValue = reference.Button.ButtonValue;
                        if (reference.Button.Description != null)
                        {
                            universalClassReference.ButtonDescription = ioLinkDeviceDescription.GetLocalizedText(reference.Button.Description, languageId);
                        }

                        if (reference.Button.ActionStartedMessage != null)
                        {
                            universalClassReference.ButtonActionStartedMessage = ioLinkDeviceDescription.GetLocalizedText(reference.Button.ActionStartedMessage, languageId);
                        }
                    }

                    menu.References.Add(universalClassReference);
                }
                else if (child is UiRecordItemRefT)
                {
                    var recordItemReference = (UiRecordItemRefT)child;
                    // The record item overload builds the same reference as the variable overload
                    // and then stores the subindex in SubIndex.
                    var universalClassReference = Reference.Read(recordItemReference.Subindex, recordItemReference.VariableId,
                        recordItemReference.Gradient, recordItemReference.GradientText, recordItemReference.Offset, recordItemReference.OffsetText,
                        recordItemReference.UnitCode, recordItemReference.AccessRightRestriction, recordItemReference.DisplayFormat);

                    if (recordItemReference.Button != null)
                    {
                        universalClassReference.ButtonValue = recordItemReference.Button.ButtonValue;
                        if (recordItemReference.Button.Description != null)
                        {
                            universalClassReference.ButtonDescription = ioLinkDeviceDescription.GetLocalizedText(recordItemReference.Button.Description, languageId);
                        }

                        if (recordItemReference.Button.ActionStartedMessage != null)
                        {
                            universalClassReference.ButtonActionStartedMessage = ioLinkDeviceDescription.GetLocalizedText(recordItemReference.Button.ActionStartedMessage, languageId);
                        }
                    }

                    menu.References.Add(universalClassReference);
                }
                else if (child is UiMenuRefT)
                {
                    var subMenu = (UiMenuRefT)child;
                    // A sub-menu reference carries only SubMenuReference; its variable fields keep
                    // their defaults, such as a null VariableId.
                    var universalClassReference = Reference.Read(subMenu.MenuId);
                    // Without a condition, ConditionVariableId and ConditionSubIndex stay null and
                    // ConditionValue stays 0. A caller therefore checks ConditionVariableId rather
                    // than the value.
                    if (subMenu.Condition != null)
                    {
                        universalClassReference.ConditionVariableId = subMenu.Condition.VariableId;
                        universalClassReference.ConditionSubIndex = subMenu.Condition.Subindex;
                        universalClassReference.ConditionValue = subMenu.Condition.Value;
                    }

                    menu.References.Add(universalClassReference);
                }
            }

            return menu;
        }
    }
}
