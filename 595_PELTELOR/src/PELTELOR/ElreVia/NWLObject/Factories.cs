using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Factory to create an new implementation object.
    /// </summary>
    [TypeGuid("{C2E2244B-C806-41b4-8AD3-7A0E25CE1393}")]
    public class NWLImplementationObjectFactory : IImplementationObjectFactory2
    {
        /// <summary>
        /// ID for factory.
        /// </summary>
        /// <value>Returns the factory ID.</value>
        public static Guid Guid
        {
            // Reads the GUID from this class's own TypeGuid attribute, so the attribute and this
            // value never drift apart. Indexing [0] throws if the attribute is removed.
            get { return ((TypeGuidAttribute)typeof(NWLImplementationObjectFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        /// <summary>
        /// Name of the IImplementationObjectFactory.
        /// </summary>
        /// <value>Returns the name.</value>
        public string Name
        {
            get { return Strings.FBDFactoryName; }
        }

        /// <summary>
        /// Description of this factory.
        /// </summary>
        /// <value>Returns the description of this factory.</value>
        public string Description
        {
            // The description is the display name; there is no separate text for it.
            get { return this.Name; }
        }			

        /// <summary>
        /// Small icon of this factory.
        /// </summary>
        /// <value>Return a object of type <seealso cref="System.Drawing.Icon"></seealso>.</value>
        public System.Drawing.Icon SmallIcon
        {
            get { return  PELTELOR.ElreVia.NWLObject.Resources.NWLSmall; }
        }

        /// <summary>
        /// Large icon of this factory.
        /// </summary>
        /// <value>Returns a Icon object.</value>
        public System.Drawing.Icon LargeIcon
        {
            // The same icon serves both sizes, so changing SmallIcon changes the large one too.
            get { return this.SmallIcon; }
        }

        /// <summary>
        /// Create a new 'IImplementationObject'.
        /// </summary>
        /// <returns>Returns a new dependent object.</returns>
        public IImplementationObject Create()
        {
            // Each call builds a fresh object holding exactly one network. Only its content
            // depends on the FBD option value.
            NWLImplementationObject io = new NWLImplementationObject();
            io.DefaultViewMode = "Fbd";

            INetwork n1 = new Network();
            // The network is attached before it is filled. The trees added below still end up in
            // the object because the same instance is kept in n1.
            io.AppendNetwork(n1);

            // 1 gives an assignment with empty operands, 2 gives a placeholder box with two
            // inputs, and 0 or any other value leaves the network empty.
            switch (OptionsHelper.DefaultFBDNetworkContent)
            {
                case 1: 
                    /// new network with empty syntax
                    BoxTreeOperand BTOPlaceHolder = new BoxTreeOperand();
                    BoxTreeAssign BTAOut = new BoxTreeAssign();
                    Operand OPOut = new Operand();
                    BTAOut.Outputs.AppendOutputItem(OPOut);
                    // The placeholder operand feeds input 0 of the assignment, which writes to the
                    // single empty output operand.
                    BTAOut.SetInputTree(0, BTOPlaceHolder);

                    n1.AppendTree(BTAOut);
                    break;
               
                case 2: 
                    /// new network with placeholder function block
                    BoxTreeBox BTBPlaceholderBox = new BoxTreeBox();
                    // "???" marks an unset box type and instance name. IsWrongIdentifier treats
                    // any text that starts with "?" as not yet filled in.
                    BTBPlaceholderBox.BoxType = "???";
                    BTBPlaceholderBox.Instance.OperandExpr = "???";

                    BoxTreeOperand BTOPlaceHolder1 = new BoxTreeOperand();
                    BoxTreeOperand BTOPlaceHolder2 = new BoxTreeOperand();

                    // Both placeholder inputs are appended in order, so they occupy input pins 0
                    // and 1.
                    BTBPlaceholderBox.AppendInputItem(BTOPlaceHolder1);
                    BTBPlaceholderBox.AppendInputItem(BTOPlaceHolder2);

                    n1.AppendTree(BTBPlaceholderBox);

                    break;
                case 0:
                default :
                    break;
            }

            return io;
        }

        /// <summary>
        /// A standard language: the wizards list it among the implementation languages.
        /// </summary>
        public EEmbeddedObjectTypeSelector EmbeddedObjectType
        {
            get { return EEmbeddedObjectTypeSelector.Standard; }
        }

        /// <summary>
        /// The language can be the implementation of a POU or method.
        /// </summary>
        public bool SupportsImplementation
        {
            get { return true; }
        }

        /// <summary>
        /// Is this implementation available?
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                // FBD is off only if the customization key exists and is true. A missing key means
                // enabled.
                if (APEnvironment.Engine.OEMCustomization.HasValue("NWL", "ImplementationDisabledFBD") && APEnvironment.Engine.OEMCustomization.GetBoolValue("NWL", "ImplementationDisabledFBD"))
                {
                    return false;
                }
                return true;
            }

        }
    }

    /// <summary>
    /// Factory to create an new LD implementation object.
    /// </summary>
    [TypeGuid("{29148BEB-8DD2-4bb8-8B77-AB9FE196C1BA}")]
    public class LDImplementationObjectFactory : IImplementationObjectFactory2
    {
        /// <summary>
        /// ID for factory.
        /// </summary>
        /// <value>Returns the factory ID.</value>
        public static Guid Guid
        {
            // Same pattern as the FBD factory: the GUID comes from this class's TypeGuid
            // attribute, and [0] throws if the attribute is missing.
            get { return ((TypeGuidAttribute)typeof(LDImplementationObjectFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        /// <summary>
        /// Name of the IImplementationObjectFactory.
        /// </summary>
        /// <value>Returns the name.</value>
        public string Name
        {
            get { return Strings.LDFactoryName; }
        }

        /// <summary>
        /// Description of this factory.
        /// </summary>
        /// <value>Returns the description of this factory.</value>
        public string Description
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Small icon of this factory.
        /// </summary>
        /// <value>Return a object of type <seealso cref="System.Drawing.Icon"></seealso>.</value>
        public System.Drawing.Icon SmallIcon
        {
            // The LD factory has its own icon resource, while the created object is the same NWL
            // implementation type as for FBD.
            get { return PELTELOR.ElreVia.NWLObject.Resources.LDSmall; }
        }

        /// <summary>
        /// Large icon of this factory.
        /// </summary>
        /// <value>Returns a Icon object.</value>
        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        /// <summary>
        /// Create a new 'IImplementationObject'.
        /// </summary>
        /// <returns>Returns a new dependent object.</returns>
        public IImplementationObject Create()
        {
            // LD uses the same implementation object as FBD and differs only in its view mode and
            // default content.
            NWLImplementationObject io = new NWLImplementationObject();
            io.DefaultViewMode = "Ld";

            INetwork n1 = new Network();
            io.AppendNetwork(n1);

            // Same option scheme as FBD (1 empty syntax, 2 placeholder box, other values empty),
            // but read from the LD setting.
            switch (OptionsHelper.DefaultLDNetworkContent)
            {
                case 1:
                    /// new network with empty syntax
                    BoxTreeOperand BTOPlaceHolder = new BoxTreeOperand();
                    // Ladder contacts and coils are boolean, so both the input placeholder and the
                    // output get type BOOL and the Boolean flag. Without this the default network
                    // would not be a valid rung.
                    BTOPlaceHolder.Operand.Type = "BOOL";
                    ((BTOPlaceHolder.Operand as IOperand2).Boolean) = true;
                    BoxTreeAssign BTAOut = new BoxTreeAssign();
                    Operand OPOut = new Operand();
                    OPOut.Type = "BOOL";
                    OPOut.Boolean = true;
                    BTAOut.Outputs.AppendOutputItem(OPOut);
                    // The input contact is wired to input 0 of the assignment, which drives the
                    // single BOOL coil operand.
                    BTAOut.SetInputTree(0, BTOPlaceHolder);

                    n1.AppendTree(BTAOut);
                    break;

                case 2:
                    /// new network with placeholder function block
                    BoxTreeBox BTBPlaceholderBox = new BoxTreeBox();
                    BTBPlaceholderBox.BoxType = "???";
                    BTBPlaceholderBox.Instance.OperandExpr = "???";

                    BoxTreeOperand BTOPlaceHolder1 = new BoxTreeOperand();
                    BoxTreeOperand BTOPlaceHolder2 = new BoxTreeOperand();

                    BTBPlaceholderBox.AppendInputItem(BTOPlaceHolder1);
                    BTBPlaceholderBox.AppendInputItem(BTOPlaceHolder2);

                    n1.AppendTree(BTBPlaceholderBox);
                    break;

                case 0:
                default:
                    break;
            }

            return io;
        }

        /// <summary>
        /// A standard language: the wizards list it among the implementation languages.
        /// </summary>
        public EEmbeddedObjectTypeSelector EmbeddedObjectType
        {
            get { return EEmbeddedObjectTypeSelector.Standard; }
        }

        /// <summary>
        /// The language can be the implementation of a POU or method.
        /// </summary>
        public bool SupportsImplementation
        {
            get { return true; }
        }

        /// <summary>
        /// Is this implementation available?
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                // Disabled only when the key exists and is true, the same rule as for FBD.
                if (APEnvironment.Engine.OEMCustomization.HasValue("NWL", "ImplementationDisabledLD") && APEnvironment.Engine.OEMCustomization.GetBoolValue("NWL", "ImplementationDisabledLD"))
                {
                    return false;
                }
                return true;
            }

        }
    }

    /// <summary>
    /// Factory to create an new IL implementation object.
    /// </summary>
    [TypeGuid("{7CED0289-1A1E-4049-AFC8-6B798C73F499}")]
    public class ILImplementationObjectFactory : IImplementationObjectFactory2
    {
        /// <summary>
        /// ID for factory.
        /// </summary>
        /// <value>Returns the factory ID.</value>
        public static Guid Guid
        {
            // Same pattern as the other factories: the GUID comes from this class's attribute.
            get { return ((TypeGuidAttribute)typeof(ILImplementationObjectFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        /// <summary>
        /// Name of the IImplementationObjectFactory.
        /// </summary>
        /// <value>Returns the name.</value>
        public string Name
        {
            get { return Strings.ILFactoryName; }
        }

        /// <summary>
        /// Description of this factory.
        /// </summary>
        /// <value>Returns the description of this factory.</value>
        public string Description
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Small icon of this factory.
        /// </summary>
        /// <value>Return a object of type <seealso cref="System.Drawing.Icon"></seealso>.</value>
        public System.Drawing.Icon SmallIcon
        {
            get { return PELTELOR.ElreVia.NWLObject.Resources.ILSmall; }
        }

        /// <summary>
        /// Large icon of this factory.
        /// </summary>
        /// <value>Returns a Icon object.</value>
        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        /// <summary>
        /// Create a new 'IImplementationObject'.
        /// </summary>
        /// <returns>Returns a new dependent object.</returns>
        public IImplementationObject Create()
        {
            // IL also uses the NWL implementation object. Its network is switched to IL mode
            // before any lines are added.
            NWLImplementationObject io = new NWLImplementationObject();
            io.DefaultViewMode = "Il";

            INetworkWithIL n1 = new Network();
            // IL must be active before AppendILLine is used, because the statements are stored as
            // IL lines and not as box trees.
            n1.ActivateIL(Guid.Empty);

            IILStatement illoFirstLD = null;
            IILStatement illoLastST = null;

            // Unlike FBD and LD, case 0 and the default here still add one blank statement, so an
            // IL network never starts with no lines.
            switch (OptionsHelper.DefaultILNetworkContent)
            {
                case 1:
                    /// new network with empty syntax
                    illoFirstLD = new ILStatement();
                    illoFirstLD.Operator = "LD";
                    ((INWLItem)illoFirstLD).Id = -1;
                    illoFirstLD.Operand = new Operand();
                    illoFirstLD.Operand.OperandExpr = "???";
                    // Prefix and postfix are set to empty strings explicitly rather than left
                    // unset.
                    illoFirstLD.PostFix = "";
                    illoFirstLD.PreFix = "";

                    illoLastST = new ILStatement();
                    illoLastST.Operator = "ST";
                    ((INWLItem)illoLastST).Id = -1;
                    illoLastST.Operand = new Operand();
                    illoLastST.Operand.OperandExpr = "???";
                    illoLastST.PostFix = "";
                    illoLastST.PreFix = "";

                    // The LD line must come before the ST line, because IL runs the statements in
                    // the order they are appended.
                    n1.AppendILLine(illoFirstLD);

                    n1.AppendILLine(illoLastST);
                    break;

                case 2:
                    /// new network with placeholder function block
                    illoLastST = new ILStatement();
                    illoLastST.Operator = "CAL";
                    ((INWLItem)illoLastST).Id = -1;
                    illoLastST.Operand = new Operand();
                    // The CAL operand is empty here, while the other placeholders use "???".
                    illoLastST.Operand.OperandExpr = "";
                    illoLastST.PostFix = "";
                    illoLastST.PreFix = "";

                    n1.AppendILLine(illoLastST);

                    break;
                    
                case 0:
                default:
                    /// empty network
                    illoFirstLD = new ILStatement();
                    illoFirstLD.Operator = "";
                    ((INWLItem)illoFirstLD).Id = -1;
                    illoFirstLD.Operand = new Operand();
                    illoFirstLD.Operand.OperandExpr = "";
                    illoFirstLD.PostFix = "";
                    illoFirstLD.PreFix = "";

                    n1.AppendILLine(illoFirstLD);

                    break;
            }

            // Unlike the FBD and LD factories, the network is attached only after its IL lines are
            // built.
            io.AppendNetwork(n1);

            return io;
        }

        /// <summary>
        /// A standard language: the wizards list it among the implementation languages.
        /// </summary>
        public EEmbeddedObjectTypeSelector EmbeddedObjectType
        {
            get { return EEmbeddedObjectTypeSelector.Standard; }
        }

        /// <summary>
        /// The language can be the implementation of a POU or method.
        /// </summary>
        public bool SupportsImplementation
        {
            get { return true; }
        }

        /// <summary>
        /// Is this implementation available?
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                // A present customization key overrides the user option in either direction. Only
                // when the key is absent does the EnableIL option decide.
                if (APEnvironment.Engine.OEMCustomization.HasValue("NWL", "ImplementationDisabledIL"))
                {
                    return !APEnvironment.Engine.OEMCustomization.GetBoolValue("NWL", "ImplementationDisabledIL");                        
                }
                else
                {
                    return OptionsHelper.EnableIL;
                }
            }

        }
    }
}
