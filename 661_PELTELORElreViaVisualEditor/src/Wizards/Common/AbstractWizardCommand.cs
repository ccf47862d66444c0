/*
 * Builds visual elements for wizard commands and places them in a visual editor, using factories
 * from APEnvironment that are created on first use and then kept. Each element is made the same
 * way: get a creator for a type name, set its position, centre, text and inputs through whichever
 * creator interfaces it implements, then call CreateVisualElement. Some helpers add the result to
 * the editor themselves; others only return it. The layout helpers return the X position for the
 * next element, so callers can chain them along a row. GetFirstElementOffset and the private
 * VisualElementPosition class find a free spot next to the editor's current elements.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
	public abstract partial class AbstractWizardCommand
	{
		#region Factories

		/// <summary>
		/// Backing fields for the lazily created factories; each stays null until its property is
		/// first read.
		/// </summary>
		private IVisualElemCreatorFactory _visualElemCreatorFactory;
		private IComplexInputCreatorFactory _complexInputsFactory;
		private IInputActionCreatorFactory _inputActionCreatorFactory;

		protected IVisualElemCreatorFactory VisualElemCreatorFactory
		{
			get
			{
				// The factory is created on first access and reused for the life of this command
				// instance.
				if (_visualElemCreatorFactory == null)
					_visualElemCreatorFactory = APEnvironment.CreateVisualElemCreatorFactory();
				return _visualElemCreatorFactory;
			}
		}

		private IComplexInputCreatorFactory ComplexInputCreatorFactory
		{
			get
			{
				if (_complexInputsFactory == null)
					_complexInputsFactory = APEnvironment.CreateComplexInputCreatorFactory();
				return _complexInputsFactory;
			}
		}

		private IInputActionCreatorFactory InputActionCreatorFactory
		{
			get
			{
				if (_inputActionCreatorFactory == null)
					_inputActionCreatorFactory = APEnvironment.CreateInputActionCreatorFactory();
				return _inputActionCreatorFactory;
			}
		}

		#endregion

		#region BatchableCommand implementation

		/// <summary>
		/// Returns an empty array, so a batch run gets no arguments from a wizard command.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] {};
		}

		#endregion

		#region ElreVia Command Members

		/// <summary>
		/// Always true, so the command is never disabled.
		/// </summary>
		public bool Enabled
		{
            get { return true; }
		}

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

		public Guid Category
		{
			get { return VisualEditorCommandCategory.Guid; }
		}

		#endregion

        #region VisualElement Creation
		
		#region Creation of Bool-toggling Visual Elements (Button, etc.)

        /// <summary>
        /// Uses a default 90x30 element and leaves a 20-pixel gap before the next one. For example,
        /// sPosX 10 returns 120.
        /// </summary>
        protected short CreateBoolTogglingVisualElement(string stElementTypeName, string stElementText, string stVariableToToggle, short sPosX, short sPosY, VisualEditor editor)
        {
            return CreateBoolTogglingVisualElement(stElementTypeName, stElementText, stVariableToToggle, new ElementRectangle(90, 30, sPosX, sPosY), 20, null, editor);
        }
        
        protected short CreateBoolTogglingVisualElement(string stElementTypeName, string stElementText, string stVariableToToggle, ElementRectangle elementRectangle, short sHorizontalOffsetForNextElement, string stDeactivateInputsExpression, VisualEditor editor)
        {
            IVisualElem visualElem;
            // A new ElementRectangle is passed on, so advancing SPosX below does not change the
            // caller's rectangle. The element is added to the editor and gets a toggle input, not
            // a tap.
            return CreateBoolTogglingVisualElement(new BoolTogglingElementConfiguration(stElementTypeName, stElementText, stVariableToToggle, stDeactivateInputsExpression),
                new ElementRectangle(elementRectangle.SWidth, elementRectangle.SHeight, elementRectangle.SPosX, elementRectangle.SPosY),
                sHorizontalOffsetForNextElement, editor, true, false, out visualElem);
        }
        
        /// <summary>
        /// Returns the X position for the next element, which is SPosX + width + offset. If
        /// VariableToToggle is null or empty, nothing is created, visualElem stays null and the
        /// unchanged SPosX is returned. bIsTap chooses a tap input over a toggle input;
        /// bAddToEditor decides whether the editor receives the element.
        /// </summary>
        protected short CreateBoolTogglingVisualElement(BoolTogglingElementConfiguration boolTogglingElementConfiguration, ElementRectangle elementRectangle, short sHorizontalOffsetForNextElement, VisualEditor editor, bool bAddToEditor, bool bIsTap, out IVisualElem visualElem)
        {
            visualElem = null;
            if (!string.IsNullOrEmpty(boolTogglingElementConfiguration.VariableToToggle))
            {

                IVisualElemCreator visualElemCreator = VisualElemCreatorFactory.CreateInstance(boolTogglingElementConfiguration.ElementTypeName);

                // This is a direct cast, so the element type must implement
                // IRectangularElementCreator; otherwise an InvalidCastException is thrown.
                IRectangularElementCreator rectangularElementCreator = (IRectangularElementCreator)visualElemCreator;
                rectangularElementCreator.Position = new Rectangle(elementRectangle.SPosX, elementRectangle.SPosY, elementRectangle.SWidth, elementRectangle.SHeight);
                // The centre's Y is always 15 below the top, whatever the height. For x=10 and
                // width 90, the centre X is 55.
                rectangularElementCreator.Center = new Point(elementRectangle.SPosX + elementRectangle.SWidth / 2, elementRectangle.SPosY + 15);

                ITextElementCreator textElementCreator = visualElemCreator as ITextElementCreator;
                if (textElementCreator != null)
                    textElementCreator.Text = boolTogglingElementConfiguration.ElementText;

                IAnimatedElementCreator animatedElementCreator = visualElemCreator as IAnimatedElementCreator;
                // The deactivate expression is set only for animated creators and only when it is
                // non-empty.
                if (animatedElementCreator != null && !string.IsNullOrEmpty(boolTogglingElementConfiguration.DeactivateInputsExpression))
                    animatedElementCreator.DeactivateInputsExpression = boolTogglingElementConfiguration.DeactivateInputsExpression;

                IComplexInputCreatorFactory complexInputsCreatorFactory = ComplexInputCreatorFactory;
                if (!bIsTap)
                {
                    // The input creator is looked up by name and cast with as, then used right
                    // away, so the factory must return an IToggleCreator for this name.
                    IToggleCreator toggleInputCreator = complexInputsCreatorFactory.CreateInstance("Visu_ToggleInput") as IToggleCreator;
                    toggleInputCreator.Variable = boolTogglingElementConfiguration.VariableToToggle;
                    visualElemCreator.AddComplexInput(toggleInputCreator);
                }
                else
                {
                    // Same pattern for the tap input; the factory must return an ITapCreator for
                    // "Visu_TapInput".
                    ITapCreator tapInputCreator = complexInputsCreatorFactory.CreateInstance("Visu_TapInput") as ITapCreator;
                    tapInputCreator.Variable = boolTogglingElementConfiguration.VariableToToggle;
                    visualElemCreator.AddComplexInput(tapInputCreator);
                }

                IVisualElemCreator3 visualElemCreator3 = visualElemCreator as IVisualElemCreator3;
                // The editor context is passed only to creators that implement
                // IVisualElemCreator3.
                if (visualElemCreator3 != null)
                    visualElemCreator3.EditorContext = editor.EditorContext;

                visualElem = visualElemCreator.CreateVisualElement(string.Empty);

                if (bAddToEditor)
                {
                    editor.AddVisualElement(null, visualElem, false, false);
                }
                
                // The next element starts after this one's width plus the gap. For SPosX 10, width
                // 90 and offset 20, it becomes 120.
                elementRectangle.SPosX += (short)(elementRectangle.SWidth + sHorizontalOffsetForNextElement);
            }
            return elementRectangle.SPosX;
        }

        #endregion

        #region Creation of Text Visual Elements
        
        /// <summary>
        /// Makes a 200x30 element that shows stVariableToWrite and writes to it when clicked.
        /// Returns sPosX + 220, or sPosX unchanged when the variable name is empty. The element is
        /// always added to the editor.
        /// </summary>
        protected short CreateTextVisualElement(string stElementTypeName, string stVariableToWrite, short sPosX, short sPosY, VisualEditor editor)
        {
            if (!string.IsNullOrEmpty(stVariableToWrite))
            {
                int iElementWidth = 200;
                IVisualElemCreator visualElemCreator = VisualElemCreatorFactory.CreateInstance(stElementTypeName);

                Rectangle position = new Rectangle(sPosX, sPosY, iElementWidth, 30);
                // A textfield creator only receives the rectangle; other rectangular creators also
                // get a centre 15 below the top.
                if (visualElemCreator is ITextfieldCreator)
                    ((ITextfieldCreator)visualElemCreator).Position = position;
                else if (visualElemCreator is IRectangularElementCreator)
                {
                    IRectangularElementCreator rectangularElementCreator = (IRectangularElementCreator)visualElemCreator;
                    rectangularElementCreator.Position = position;
                    rectangularElementCreator.Center = new Point(sPosX + iElementWidth / 2, sPosY + 15);
                }

                ITextElementCreator textElementCreator = visualElemCreator as ITextElementCreator;
                // The fixed "%s" text is paired with TextVariableExpression below, so the element
                // displays the variable's value.
                if (textElementCreator != null)
                    textElementCreator.Text = "%s";

                IAnimatedTextElementCreator animatedTextElementCreator = visualElemCreator as IAnimatedTextElementCreator;
                if (animatedTextElementCreator != null)
                    animatedTextElementCreator.TextVariableExpression = stVariableToWrite;

                // A write-variable action is added to the list returned for "OnMouseClick", so
                // clicking the element writes through the text output into the same variable.
                List<IInputActionCreator> onMouseClickInputActions = visualElemCreator.GetInputActions("OnMouseClick");

                PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs.IWriteVariableInputActionCreator writeVariableInputActionCreator = (PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs.IWriteVariableInputActionCreator)InputActionCreatorFactory.CreateInstance("WriteVariableAction");
                writeVariableInputActionCreator.UseTextoutputVariable = true;
                writeVariableInputActionCreator.Variable = stVariableToWrite;
                onMouseClickInputActions.Add(writeVariableInputActionCreator);

                IVisualElem visualElem = visualElemCreator.CreateVisualElement(string.Empty);
                editor.AddVisualElement(null, visualElem, false, false);

                sPosX += (short)(iElementWidth + 20);
            }
            return sPosX;
        }
        
        #endregion

        #region Retrieval of properties and their values from visual elements

        /// <summary>
        /// Returns null when the member at stPath does not exist or its value is not a string.
        /// </summary>
        protected string GetVisualElemMemberStringValue(IVisualElem8 visualElem8, string stPath)
        {
            string stValue = null;
            IVisualElemMember visualElemMember = visualElem8.GetVisualElemMember(stPath);
            if (visualElemMember != null)
            {
                stValue = visualElemMember.Value as string;
            }
            return stValue;
        }

        /// <summary>
        /// Returns 0 when the member is missing. Convert.ToInt16 returns 0 for a null value and
        /// throws when the value is out of the short range or cannot be converted.
        /// </summary>
        protected short GetVisualElemMemberShortValue(IVisualElem8 visualElem8, string stPath)
        {
            short sValue = 0;
            IVisualElemMember visualElemMember = visualElem8.GetVisualElemMember(stPath);
            if (visualElemMember != null)
            {
                sValue = Convert.ToInt16(visualElemMember.Value);
            }
            return sValue;
        }

        #endregion

        /// <summary>
        /// Queues an undoable member-setting action only for a non-empty value, so null or ""
        /// leaves the member as it is. This constructor reads the member's current value at once as
        /// the undo value.
        /// </summary>
        protected void AddActionIfNeeded(VisualEditor editor, List<IUndoableAction> actions, int iId, string stCompletePath, string stValue)
        {
            if (!string.IsNullOrEmpty(stValue))
            {
                actions.Add(new VisualElemMemberSettingAction(editor, iId, stCompletePath, stValue));
            }
        }

        /// <summary>
        /// Finds an offset below the reference point at (iX, iY + iHeight) whose top-left corner is
        /// not shared with any existing element. It steps 10 right and 10 down at each collision.
        /// Example: iX=100, iY=50, iHeight=30 and initial offset 5 probe (100,85) first, then
        /// (110,95). Without a current element list, the offsets stay at (0, iInitialOffsetY).
        /// </summary>
        protected void GetFirstElementOffset(VisualEditor editor, short iX, short iY, short iHeight, short iInitialOffsetY, out short iOffsetX, out short iOffsetY)
        {
            iOffsetX = 0;
            iOffsetY = iInitialOffsetY;
            Rectangle rect = Rectangle.Empty;
            VisualElementPosition visualElementPosition = null;
            // Only the keys are used; the dictionary acts as a set of occupied top-left corners.
            Dictionary<VisualElementPosition, object> existingVisualElementPositions = new Dictionary<VisualElementPosition, object>();
            IVisualElemList visualElemList = editor.CurrentVisualElemList;
            if (visualElemList != null)
            {
                foreach (IVisualElem visualElem in visualElemList)
                {
                    // The same rect variable is reused and filled by reference for each element.
                    visualElem.GetRect(ref rect, true, true);
                    visualElementPosition = new VisualElementPosition(rect);
                    // Several elements can share a corner, so duplicates are skipped to avoid an
                    // ArgumentException from Add.
                    if (!existingVisualElementPositions.ContainsKey(visualElementPosition))
                    {
                        existingVisualElementPositions.Add(visualElementPosition, null);
                    }
                }
                bool bFound = false;
                while (!bFound)
                {
                    // A 1x1 probe is enough, because VisualElementPosition compares only Left and
                    // Top.
                    rect = new Rectangle(iX + iOffsetX, iY + iHeight + iOffsetY, 1, 1);
                    visualElementPosition = new VisualElementPosition(rect);
                    if (existingVisualElementPositions.ContainsKey(visualElementPosition))
                    {
                        iOffsetX = (short)(iOffsetX + 10);
                        iOffsetY = (short)(iOffsetY + 10);
                        continue;
                    }
                    bFound = true;
                }
            }
        }

        #region Creation of Checkbox, Button, Lamp and GroupBox Visual Elements

        /// <summary>
        /// Returns null when the creator does not implement ICheckboxCreator2. The element is not
        /// added to the editor, so the caller must add it.
        /// </summary>
        protected IVisualElem CreateCheckboxVisualElement(string stElementText, string stVariable, Size elementSize, Point posPoint, VisualEditor editor)
        {
            IVisualElem visualElem = null;
            IVisualElemCreator visualElemCreator = VisualElemCreatorFactory.CreateInstance("VisuFbCheckbox");
            Rectangle position = new Rectangle(posPoint, elementSize);
            ICheckboxCreator2 checkboxCreator = visualElemCreator as ICheckboxCreator2;
            if (checkboxCreator != null)
            {
                checkboxCreator.Position = position;
                ((IRectangularElementCreator)checkboxCreator).Center = new Point(position.X + position.Width / 2, position.Y + position.Height / 2);
                ((ICheckboxCreator)checkboxCreator).Variable = stVariable;
                ((ICheckboxCreator)checkboxCreator).Text = stElementText;

                IVisualElemCreator3 visualElemCreator3 = visualElemCreator as IVisualElemCreator3;
                if (visualElemCreator3 != null)
                    visualElemCreator3.EditorContext = editor.EditorContext;

                visualElem = visualElemCreator.CreateVisualElement(string.Empty);
            }
            return visualElem;
        }

        /// <summary>
        /// Reuses the bool-toggling path with a tap input, a zero gap and no adding to the editor.
        /// The result is null when stVariable is null or empty.
        /// </summary>
        protected IVisualElem CreateButtonVisualElement(string stElementText, string stVariable, Size elementSize, Point posPoint, VisualEditor editor)
        {
            IVisualElem visualElem;
            CreateBoolTogglingVisualElement(new BoolTogglingElementConfiguration("VisuFbElemButton", stElementText, stVariable, null),
                new ElementRectangle((short)elementSize.Width, (short)elementSize.Height, (short)posPoint.X, (short)posPoint.Y),
                0, editor, false, true, out visualElem);
            return visualElem;
        }

        /// <summary>
        /// Returns null when the creator does not implement ILampCreator2. The lamp is bound to
        /// stVariable and is not added to the editor.
        /// </summary>
        protected IVisualElem CreateLampVisualElement(string stVariable, Size elementSize, Point posPoint, VisualEditor editor)
        {
            IVisualElem visualElem = null;
            IVisualElemCreator visualElemCreator = VisualElemCreatorFactory.CreateInstance("VisuFbElemLamp");
            Rectangle position = new Rectangle(posPoint, elementSize);
            ILampCreator2 lampCreator = visualElemCreator as ILampCreator2;
            if (lampCreator != null)
            {
                lampCreator.Position = position;
                ((IRectangularElementCreator)lampCreator).Center = new Point(position.X + position.Width / 2, position.Y + position.Height / 2);
                ((ILampCreator)lampCreator).BackgroundImage = (VisuEnumBackgroundImage)2;
                ((IBooleanElementCreator)lampCreator).Variable = stVariable;

                IVisualElemCreator3 visualElemCreator3 = visualElemCreator as IVisualElemCreator3;
                if (visualElemCreator3 != null)
                    visualElemCreator3.EditorContext = editor.EditorContext;

                visualElem = visualElemCreator.CreateVisualElement(string.Empty);
            }
            return visualElem;
        }

        /// <summary>
        /// Unlike the checkbox and lamp helpers, this adds the group box to the editor and returns
        /// null if the editor refuses it. A creator that is not an IGroupBoxCreator throws
        /// InvalidCastException at the cast.
        /// </summary>
        protected IVisualElem CreateGroupBoxVisualElement(string stElementText, Size elementSize, Point posPoint, VisualEditor editor)
        {
            IVisualElem visualElem = null;
            IVisualElemCreator visualElemCreator = VisualElemCreatorFactory.CreateInstance("VisuFbGroupBox");
            PELTELOR.ElreVia.VisualElem.IGroupBoxCreator groupBoxCreator = (PELTELOR.ElreVia.VisualElem.IGroupBoxCreator)visualElemCreator;
            Rectangle position = new Rectangle(posPoint, elementSize);
            if (groupBoxCreator != null)
            {
                ((IRectangularElementCreator)groupBoxCreator).Position = position;
                ((IRectangularElementCreator)groupBoxCreator).Center = new Point(position.X + position.Width / 2, position.Y + position.Height / 2);
                ((ITextElementCreator)groupBoxCreator).Text = stElementText;
                visualElem = visualElemCreator.CreateVisualElement(string.Empty);
                if (!editor.AddVisualElement(null, visualElem, false, false))
                {
                    visualElem = null;
                }
            }
            return visualElem;
        }

        #endregion

        #endregion


        #region Helper class

        /// <summary>
        /// Wraps a rectangle so that two positions are equal when they share the same Left and Top,
        /// whatever their size. It is used as a dictionary key in GetFirstElementOffset.
        /// </summary>
        private class VisualElementPosition
        {
            private Rectangle _position;

            internal VisualElementPosition(Rectangle position)
            {
                _position = position;
            }

            /// <summary>
            /// Hashes the same "(Left, Top)" string that Equals compares, so equal positions hash
            /// alike.
            /// </summary>
            public override int GetHashCode()
            {
                return ToString().GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return (obj is VisualElementPosition && ToString().Equals(obj.ToString()));
            }

            public override string ToString()
            {
                return string.Format("({0}, {1})", _position.Left, _position.Top);
            }
        }
        #endregion
    }

}
