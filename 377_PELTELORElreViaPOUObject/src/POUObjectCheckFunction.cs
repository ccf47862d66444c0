namespace PELTELOR.ElreVia.POUObject
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.ImplementationObject;
    using PELTELOR.ElreVia.InterfaceObject;
    using PELTELOR.ElreVia.MethodObject;
    using PELTELOR.ElreVia.PropertyObject;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VarDeclObject;
    using System.Windows.Forms;

    /// <summary>
    /// Check-function program unit; it differs from a plain POUObject only by the stored
    /// check-function kind and its own parent-acceptance rule.
    /// </summary>
    [TypeGuid("{C3FC9989-E24B-4002-A2C7-827A0A2595F4}")]
    [StorageVersion("3.3.0.0")]
    public class POUObjectCheckFunction : POUObject
    {
        #region Field

        /// <summary>
        /// Ort der Pruefung.
        /// </summary>
        [DefaultSerialization("SpecialFunc")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private CheckFunctionSelection _cfs;

        #endregion

        /// <summary>
        /// Ort der Pruefung.
        /// </summary>
        /// <value>The kind of check function.</value>
        public override CheckFunctionSelection KindOfCheckFunction { get => this._cfs; set => this._cfs = value; }

        /// <summary>
        /// Prueft, ob das Objekt dem angegebenen Objekt als Unterobjekt zugeordnet werden kann.
        /// </summary>
        /// <param name="parentObject">Uebergeordnetes Objekt.</param>
        /// <returns>TRUE, wenn das Objekt dem angegebenen Objekt als Unterobjekt zugeordnet werden kann, FALSE, sonst.</returns>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            // Parent acceptance is decided by the shared POU rule, so a check function may be
            // placed wherever an ordinary POU may.
            return Common.CheckPouAcceptsParentObject(parentObject);
        }
    }
}
