/*
 * Hosts ActiveX controls inside Windows Forms and keeps track of the native controls that a
 * visualization creates, so they can be torn down together. ActiveXControl is an AxHost that
 * captures the underlying OCX object once interfaces are attached and, before closing, can reset
 * the host's private state by reflection. NativeControlManager maps each numeric ID to its control
 * and to its Type. DestroyNativeControls takes every stored control out of the renderer's host
 * control, calls BeforeClose on those that implement INotifyBeforeClose, and then disposes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    /// <summary>
    /// AxHost created from a class id string; it implements INotifyBeforeClose so that
    /// NativeControlManager can call BeforeClose on it before disposing it.
    /// </summary>
    public class ActiveXControl : AxHost, INotifyBeforeClose
    {
        /// <summary>
        /// Class id written into AxHost's private clsid field in BeforeClose, just before the
        /// instance is recreated.
        /// </summary>
        private static readonly Guid GUID_IE_ACTIVEX_CONTROL = new Guid("8856f961-340a-11d0-a96b-00c04fd705a2");

        /// <summary>
        /// Object returned by GetOcx, captured in AttachInterfaces; BeforeClose tests it with
        /// Marshal.IsComObject.
        /// </summary>
        private Object _comObject;

        public ActiveXControl(string stClassId)
            : base(stClassId)
        {
        }

        protected override void AttachInterfaces()
        {
            base.AttachInterfaces();
            // The base call must run first so that GetOcx returns the object the base class has
            // just attached.
            this._comObject = this.GetOcx();
        }

        /// <summary>
        /// Set by CreateNativeControlCommand to the category that CommonNativeControlsManager
        /// resolved for the control name; this class only stores it.
        /// </summary>
        internal CommonNativeControls CommonNativeControl
        {
            get
            {
                return _eCommonNativeControl;
            }
            set
            {
                _eCommonNativeControl = value;
            }
        }
        private CommonNativeControls _eCommonNativeControl;

        #region INotifyBeforeClose Members

        //Hack
        public void BeforeClose()
        {
            // The reset below runs only when the captured object is not a COM object; for a COM
            // object this method does nothing.
            if (!Marshal.IsComObject(this._comObject))
            {
                // Any exception raised by the reflection calls is swallowed, so BeforeClose
                // returns normally even when a field or method cannot be set or invoked.
                try
                {
                    // The runtime type's direct base; for an object created as ActiveXControl this
                    // is AxHost, whose private fields are addressed by name below.
                    Type axHost = base.GetType().BaseType;
                    // Each named field is cleared only if the lookup finds it, so a name the base
                    // type does not have is skipped.
                    this.SetNull(axHost, "instance");
                    this.SetNull(axHost, "iOleInPlaceObject");
                    this.SetNull(axHost, "iOleObject");
                    this.SetNull(axHost, "iOleControl");
                    this.SetNull(axHost, "iOleInPlaceActiveObject");
                    this.SetNull(axHost, "iOleInPlaceActiveObjectExternal");
                    this.SetNull(axHost, "iPerPropertyBrowsing");
                    this.SetNull(axHost, "iCategorizeProperties");
                    this.SetNull(axHost, "iPersistStream");
                    this.SetNull(axHost, "iPersistStreamInit");
                    this.SetNull(axHost, "iPersistStorage");
                    // The class id is swapped and CreateInstance is then invoked, so the host
                    // creates an instance of that class after the references above were cleared.
                    FieldInfo clsIdFi = axHost.GetField("clsid", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (null != clsIdFi)
                    {
                        clsIdFi.SetValue(this, GUID_IE_ACTIVEX_CONTROL);
                    }
                    MethodInfo createInstanceMi = axHost.GetMethod("CreateInstance", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (null != createInstanceMi)
                    {
                        createInstanceMi.Invoke(this, null);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Clears one private instance field of the given type on this object, and does nothing
        /// when no such field exists.
        /// </summary>
        private void SetNull(Type type, string stMember)
        {
            FieldInfo field = type.GetField(stMember, BindingFlags.NonPublic | BindingFlags.Instance);
            if (null != field)
            {
                field.SetValue(this, null);
            }
        }
        #endregion
    }

    /// <summary>
    /// Per-renderer registry of native controls, keyed by the uint ID of
    /// CreateNativeControlCommand; that command creates it on demand and stores it in
    /// VisuStateData.
    /// </summary>
    public class NativeControlManager
    {
        private IVisualEditorRenderer _renderer;

        //key: Id, value: control
        private Hashtable _htControls = new Hashtable();
        //key: Id, value: control type
        private Hashtable _htTypes = new Hashtable();

        public NativeControlManager(IVisualEditorRenderer renderer)
        {
            this._renderer = renderer;
        }

        /// <summary>
        /// Adding an ID that is already present is ignored, so the first control registered for an
        /// ID stays.
        /// </summary>
        public void AddControl(uint dwID, Control control)
        {
            if (false == this._htControls.ContainsKey(dwID))
            {
                this._htControls.Add(dwID, control);
            }
        }

        /// <summary>
        /// Same first-wins rule as AddControl, applied to a separate table.
        /// </summary>
        public void AddType(uint dwID, Type type)
        {
            if (false == this._htTypes.ContainsKey(dwID))
            {
                this._htTypes.Add(dwID, type);
            }
        }

        /// <summary>
        /// Returns null for an unknown ID, because the Hashtable indexer yields null and the as
        /// cast keeps it.
        /// </summary>
        public Control FindControl(uint dwID)
        {
            return this._htControls[dwID] as Control;
        }

        public Type FindType(uint dwID)
        {
            return this._htTypes[dwID] as Type;
        }

        /// <summary>
        /// Entries remain in both tables after this call, so FindControl still returns the disposed
        /// controls.
        /// </summary>
        public void DestroyNativeControls()
        {
            foreach (Control control in _htControls.Values)
            {
                
                // Nothing is removed or disposed unless the renderer is an IOnlineEditorRenderer2
                // with a non-null host Control.
                if (this._renderer is IOnlineEditorRenderer2)
                {
                    IOnlineEditorRenderer2 orend2 = (IOnlineEditorRenderer2)_renderer;

                    if (orend2.Control != null)
                    {
                        // An IOnlineEditorRenderer3 removes the control itself; otherwise the
                        // control is taken directly out of the host's Controls collection.
                        if (orend2 is IOnlineEditorRenderer3)
                        {
                            ((IOnlineEditorRenderer3)orend2).RemoveControl(control);
                        }
                        else
                        {
                            orend2.Control.Controls.Remove(control);
                        }

                        // BeforeClose runs after removal and before Dispose, so an ActiveXControl
                        // resets its host state while it is still undisposed.
                        INotifyBeforeClose notifier = control as INotifyBeforeClose;
                        if (null != notifier)
                        {
                            notifier.BeforeClose();
                        }
                        control.Dispose();
                    }
                }
            }
        }

    }
}
