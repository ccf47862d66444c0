using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// The type GUID and storage version identify this class in stored projects. Changing them
    /// affects loading of saved data.
    /// </summary>
    [TypeGuid("{B0CD9AB3-DC28-4A8A-852B-38666E5E9D7F}")]
    [StorageVersion("3.3.0.0")]
    public class OfflinePaintCommandStream : GenericObject2, IOfflinePaintCommandStream, IVisualPaintCommand, IOfflinePositionablePaintCommand, IAssignableOfflinePaintCommandStream
    {
        #region Constructor
        /// <summary>
        /// Create offline Stream with no commands
        /// </summary>
        public OfflinePaintCommandStream() : this(new IVisualPaintCommand[] { })
        {
        }
        #endregion


        /// <summary>
        /// The serialization name is the storage key. Duplication shares the command array by
        /// reference instead of copying it.
        /// </summary>
        [DefaultSerializationAttribute("OfflinePaintCommandStreamCommands")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private IVisualPaintCommand[] m_Commands = new IVisualPaintCommand[] {};


        /// <summary>
        /// The array is stored as passed, so later changes by the caller show up in the stream.
        /// </summary>
        public OfflinePaintCommandStream(IVisualPaintCommand[] commands)
        {
            this.m_Commands = commands;
        }

        #region IOfflinePositionablePaintCommand Members
        /// <summary>
        /// The surrounding rectangle of the command stream.
        /// </summary>
        /// 
        public Rectangle SurroundingRectangle
        {
            get
            {
                // Rectangle.Empty doubles as a "nothing yet" marker. With no positionable
                // commands, Empty is returned.
                Rectangle result = Rectangle.Empty;
                foreach (IOfflinePositionablePaintCommand command in OfflinePositionableCommands)
                {
                    // The first rectangle is taken as is, so the union does not include the
                    // origin.
                    if (result == Rectangle.Empty)
                        result = command.SurroundingRectangle;
                    else
                        result = Rectangle.Union(result, command.SurroundingRectangle);
                }
                return result;
            }
        }

        /// <summary>
        /// Scales all offline positions in the stream, if they are IOfflinePositionablePaintCommands.
        /// </summary>
        /// <param name="ptRef">The scale reference point</param>
        /// <param name="x">horizontal scale</param>
        /// <param name="y">vertical scale</param>
        public void Scale(Point ptRef, double x, double y)
        {
            // Commands that are not positionable are skipped and keep their position.
            foreach (IOfflinePositionablePaintCommand command in OfflinePositionableCommands)
            {
                command.Scale(ptRef, x, y);
            }
        }

        /// <summary>
        /// Offsets all offline positions in the stream, if they are IOfflinePositionablePaintCommands.
        /// </summary>
        /// <param name="x">the horizontal offset</param>
        /// <param name="y">the vertical offset</param>
        public void Offset(int x, int y)
        {
            foreach (IOfflinePositionablePaintCommand command in OfflinePositionableCommands)
            {
                command.Offset(x, y);
            }
        }
        #endregion

        #region IPaintCommandStream Members


        /// <summary>
        /// get all paintcommands of the stream.
        /// </summary>
        public IVisualPaintCommand[] AllCommands
        {
            // A shallow copy: callers can reorder the array, but the command objects are shared.
            get { return (IVisualPaintCommand[]) this.m_Commands.Clone(); }
        }

        /// <summary>
        /// Execute paint commands of the stream into the graphics object <code>g</code> with the renderer
        /// </summary>
        /// <param name="g">source graphics object</param>
        /// <param name="rend">a renderer</param>
        public void Execute(Graphics g, IVisualEditorRenderer rend)
        {
            // SetCommands stores its argument unchecked; passing null makes the loop below throw.
            System.Diagnostics.Debug.Assert(m_Commands != null);
            foreach (IVisualPaintCommand command in m_Commands)
            {
                command.Execute(g, rend);
            }
        }

        /// <summary>
        /// set the paintcommands of the stream.
        /// </summary>
        /// <param name="commands"></param>
        public void SetCommands(IVisualPaintCommand[] commands)
        {
            // Replaces the array by reference, the same way the constructor does.
            this.m_Commands = commands;
        }
        #endregion

        #region private helpers
        /// <summary>
        /// Get all paintcommands of the stream that are IOfflinePositionablePaintCommands.
        /// </summary>
        private IOfflinePositionablePaintCommand[] OfflinePositionableCommands
        {
            get
            {
                // Builds a new filtered array on every access, so each use of this property
                // allocates.
                ArrayList commands = new ArrayList();
                for (int i = 0; i < m_Commands.Length; i++)
                {
                    IOfflinePositionablePaintCommand command = m_Commands[i] as IOfflinePositionablePaintCommand;
                    if (command != null)
                        commands.Add(command);
                }
                IOfflinePositionablePaintCommand[] result = new IOfflinePositionablePaintCommand[commands.Count];
                commands.CopyTo(result, 0);
                return result;
            }
        }
        #endregion
    }
}
