/*
 * Builds the list of input actions that can be assigned to a keyboard hotkey. Each installed
 * factory whose action type implements IInputAction2 is given the caller's object context, tested
 * for availability and wrapped. The wrapper classes give standard factories and a built-in mouse
 * action one common form: a name, an image, an action type, action-wrapper creation and an
 * optional editor control. InputActionFactoryInfo pairs a wrapper with whether it works without an
 * element reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    public static class InputActionUtils
    {
        /// <summary>
        /// The result is sorted by name. Its flag is true when the action works on the whole
        /// visualisation and false when it needs an element reference. Throws when actionFactory is
        /// null.
        /// </summary>
        public static ICollection<InputActionFactoryInfo> GetKeyboardAvailableInputActions(bool bElemReferencesSupported, bool bCalledFromVisualObject, IHotkeyActionFactory actionFactory, Guid gdObject, IMetaObject CallerObjMetaObject)
        {
            if (actionFactory == null)
            {
                throw new ArgumentNullException("actionFactory");
            }
            List<InputActionFactoryInfo> list = new List<InputActionFactoryInfo>();
            IEnumerable<IInputActionFactory2> inputActionFactories = APEnvironment.CreateInputActionFactories().OfType<IInputActionFactory2>();
            foreach (IInputActionFactory2 inputActionFactory in inputActionFactories.Where(factory => typeof(IInputAction2).IsAssignableFrom(factory.GetActionType())))
            {
                try
                {
                    // The object guid and meta object are passed before any IsAvailable call, so
                    // the availability checks see the caller's context.
                    if (inputActionFactory is IActionFactoryAdditional)
                    {
                        ((IActionFactoryAdditional)inputActionFactory).SetObjectGuid(gdObject);
                    }
                    if (inputActionFactory is IActionFactoryAdditional2)
                    {
                        ((IActionFactoryAdditional2)inputActionFactory).SetObjectAsMetaObject(CallerObjMetaObject);
                    }
                    // When not called from a visual object, the factory must also be available for
                    // an output variable on a key event, or it is skipped.
                    if (bCalledFromVisualObject || inputActionFactory.IsAvailable(null, InputActionCondition.OutputVariable, "KeyEvent"))
                    {
                        // is the input action available, without referencing an element (ie. applying the hotkey to the whole visu)?
                        if (inputActionFactory.IsAvailable(null, InputActionCondition.VisuAccessRights, "KeyEvent"))
                        {
                            list.Add(new InputActionFactoryInfo(new StandardInputActionFactoryWrapper(inputActionFactory, actionFactory), true));
                        }
                        else if (bElemReferencesSupported && inputActionFactory.IsAvailable(null, InputActionCondition.ElementAccessRights, "KeyEvent"))
                        {
                            // Element-only actions are offered only when element references are
                            // supported. A factory available under neither condition is left out.
                            list.Add(new InputActionFactoryInfo(new StandardInputActionFactoryWrapper(inputActionFactory, actionFactory), false));
                        }
                    }
                }
                catch
                {
                    // Ignore input actions that cause exceptions
                }
            }
            // The mouse action needs an element, so it is added, flagged as needing an element,
            // only when called from a visual object with element references supported.
            if (bCalledFromVisualObject && bElemReferencesSupported)
            {
                list.Add(new InputActionFactoryInfo(new MouseInputActionFactoryWrapper(actionFactory), false));
            }
            list.Sort((info1, info2) => string.Compare(info1.FactoryWrapper.Name, info2.FactoryWrapper.Name));
            return list;
        }
    }

    /// <summary>
    /// Common base for action-type wrappers. It holds the shared hotkey action factory that
    /// subclasses use to build the actual hotkey actions.
    /// </summary>
    public abstract class InputActionTypeFactoryWrapper
    {
        IHotkeyActionFactory _actionFactory;

        public abstract string Name
        {
            get;
        }
        public abstract Image Image
        {
            get;
        }
        public abstract Type ActionType
        {
            get;
        }
        public abstract InputActionWrapper CreateActionWrapper(IHotkeyAction action);
        public abstract InputActionWrapper CreateNewActionWrapper();

        protected InputActionTypeFactoryWrapper(IHotkeyActionFactory actionFactory)
        {
            if (actionFactory == null)
            {
                throw new ArgumentNullException("actionFactory");
            }
            _actionFactory = actionFactory;
        }

        /// <summary>
        /// Callers should check this before calling CreateControl, since the base CreateControl
        /// throws.
        /// </summary>
        public virtual bool UsesOwnControl
        {
            get
            {
                return false;
            }
        }

        public virtual Control CreateControl()
        {
            throw new InvalidOperationException("InputActionWrapper.CreateControl must not be called");
        }

        protected IHotkeyActionFactory ActionFactory
        {
            get
            {
                return _actionFactory;
            }
        }
    }

    public class StandardInputActionFactoryWrapper : InputActionTypeFactoryWrapper
    {
        IInputActionFactory2 _factory;

        public StandardInputActionFactoryWrapper(IInputActionFactory2 factory, IHotkeyActionFactory actionFactory)
            : base(actionFactory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            _factory = factory;
        }

        public override string Name
        {
            get
            {
                return _factory.Name;
            }
        }
        public override Image Image
        {
            // Converts the factory's small icon to a new bitmap on each access.
            get { return _factory.SmallIcon.ToBitmap(); }
        }
        public override Type ActionType
        {
            get { return _factory.GetActionType(); }
        }

        public override InputActionWrapper CreateActionWrapper(IHotkeyAction action)
        {
            // A null action yields a wrapper around null. An action of any type other than a
            // standard action throws ArgumentException.
            if (action == null)
            {
                return new StandardInputActionWrapper(null);
            }
            IExecuteStandardAction standardAction = action as IExecuteStandardAction;
            if (!(action is IExecuteStandardAction))
            {
                throw new ArgumentException("Wrong type of IHotkeyAction");
            }
            return new StandardInputActionWrapper(standardAction);
        }

        public override bool UsesOwnControl
        {
            get
            {
                return true;
            }
        }

        public override Control CreateControl()
        {
            return _factory.CreateControl();
        }

        public override InputActionWrapper CreateNewActionWrapper()
        {
            // The factory creates the input action, and the hotkey action factory wraps it as a
            // standard action before it is handed to the action wrapper.
            IInputAction action = _factory.CreateInputAction();
            ActionFactory.CreateStandardAction(action);
            return new StandardInputActionWrapper(ActionFactory.CreateStandardAction(action));
        }
    }

    public class MouseInputActionFactoryWrapper : InputActionTypeFactoryWrapper
    {
        /// <summary>
        /// Drawn once and shared by all instances through this static field.
        /// </summary>
        static Image s_Image;

        public MouseInputActionFactoryWrapper(IHotkeyActionFactory actionFactory)
            : base(actionFactory)
        { }

        public override string Name
        {
            get
            {
                return Strings.MouseInputAction_Name;
            }
        }
        public override Image Image
        {
            get { return GetImage(); }
        }
        public override Type ActionType
        {
            get { return typeof(IExecuteMouseAction); }
        }

        /// <summary>
        /// A null action yields an empty wrapper, and only mouse actions are accepted.
        /// </summary>
        public override InputActionWrapper CreateActionWrapper(IHotkeyAction action)
        {
            if (action == null)
            {
                return new MouseInputActionWrapper(null);
            }
            IExecuteMouseAction mouseAction = action as IExecuteMouseAction;
            if (!(action is IExecuteMouseAction))
            {
                throw new ArgumentException("Wrong type of IHotkeyAction");
            }
            return new MouseInputActionWrapper(mouseAction);
        }

        public override InputActionWrapper CreateNewActionWrapper()
        {
            return new MouseInputActionWrapper(ActionFactory.CreateMouseAction());
        }

        static Image GetImage()
        {
            if (s_Image != null)
            {
                return s_Image;
            }
            // Example: 24 by 24 pixel bounds shrunk by one pixel on every side give a 22 by 22
            // area at (1, 1). The hand cursor is stretched into that area, leaving a one-pixel
            // margin.
            s_Image = new Bitmap(24, 24);
            using (Graphics g = Graphics.FromImage(s_Image))
            {
                GraphicsUnit unit = GraphicsUnit.Pixel;
                RectangleF rect = s_Image.GetBounds(ref unit);
                Rectangle r = Rectangle.Truncate(rect);
                r.Inflate(-1, -1);
                Cursors.Hand.DrawStretched(g, r);
            }
            return s_Image;
        }
    }

    /// <summary>
    /// Pairs an action-type wrapper with whether it can be used without referencing an element.
    /// </summary>
    public class InputActionFactoryInfo
    {
        InputActionTypeFactoryWrapper _factoryWrapper;
        bool _bAvailableWithoutElement;

        public InputActionFactoryInfo(InputActionTypeFactoryWrapper factoryWrapper, bool bAvailableWithoutElement)
        {
            if (factoryWrapper == null)
            {
                throw new ArgumentNullException("factoryWrapper");
            }
            _factoryWrapper = factoryWrapper;
            _bAvailableWithoutElement = bAvailableWithoutElement;
        }

        public InputActionTypeFactoryWrapper FactoryWrapper
        {
            get
            {
                return _factoryWrapper;
            }
        }
        public bool AvailableWithoutElement
        {
            get
            {
                return _bAvailableWithoutElement;
            }
        }

        /// <summary>
        /// Returns the wrapper's name, so list controls that display items through ToString show it
        /// directly.
        /// </summary>
        public override string ToString()
        {
            return _factoryWrapper.Name;
        }
    }
}
