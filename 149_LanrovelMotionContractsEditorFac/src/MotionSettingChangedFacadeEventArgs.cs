/*
 * Carries one changed setting as a property name with an untyped value. It is the argument type of
 * the onMotionSettingChanged handler given to CamEditorInitializeInstance, and receivers cast
 * PropertyValue themselves.
 */
using System;
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public class MotionSettingChangedFacadeEventArgs : EventArgs {
        public MotionSettingChangedFacadeEventArgs(string propertyName, object propertyValue) {
            PropertyName = propertyName;
            PropertyValue = propertyValue;
        }

        public string PropertyName { get; }

        public object PropertyValue { get; }
    }
}
