namespace Lanrovel.Motion.Gui.PropertyControl
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Defines the <see cref="ScriptLabel" />
    /// </summary>
    internal class ScriptLabel : Label
    {
        /// <summary>
        /// Defines the DefaultText
        /// </summary>
        private const int DefaultText = 2;

        /// <summary>
        /// Defines the scriptText
        /// </summary>
        private string scriptText;

        /// <summary>
        /// Defines the scriptType
        /// </summary>
        private ScriptType scriptType;

        /// <summary>
        /// Defines the scriptAssemblySize
        /// </summary>
        private float scriptAssemblySize;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptLabel"/> class.
        /// </summary>
        public ScriptLabel()
        {
            this.scriptText = string.Empty;
            this.scriptType = ScriptType.None;
            this.scriptAssemblySize = 1f;
        }

        /// <summary>
        /// Gets or sets the script text
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        public string ScriptText { get => this.scriptText; set => this.scriptText = value; }

        /// <summary>
        /// Gets or sets the kind of script
        /// </summary>
        [Browsable(true)]
        [DefaultValue(ScriptType.None)]
        public ScriptType ScriptKind { get => this.scriptType; set => this.scriptType = value; }

        /// <summary>
        /// Gets or sets the size factor of the script font
        /// </summary>
        [Browsable(true)]
        [DefaultValue(1)]
        public float ScriptScale { get => this.scriptAssemblySize; set => this.scriptAssemblySize = value; }

        /// <summary>
        /// The OnPaint
        /// </summary>
        /// <param name="e">The e<see cref="PaintEventArgs"/></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base label draws the main text first; the script is painted on top to its right.
            base.OnPaint(e);

            // A ScriptScale of 0 would give a zero-size font, so it falls back to the label's own
            // font size.
            float scriptSize = (this.Font.Size) * this.ScriptScale;
            scriptSize = scriptSize == 0f ? this.Font.Size : scriptSize;
            // This font is created on each paint and disposed at the end of it.
            Font scriptFont = new Font(this.Font.FontFamily, scriptSize);

            // The main text width is the x offset where the script begins.
            SizeF size = e.Graphics.MeasureString(this.Text, this.Font);
            SizeF sizescript = e.Graphics.MeasureString(this.ScriptText, scriptFont);

            if (this.ScriptKind == ScriptType.Index)
            {
                // A subscript-style index is drawn at a fixed y of 1.75 near the top, not measured
                // from the main text.
                System.Drawing.PointF pTextPositionScript = new System.Drawing.PointF(size.Width, 1.75f);
                e.Graphics.DrawString(this.ScriptText, scriptFont, System.Drawing.Brushes.Black, pTextPositionScript);
            }
            else if (this.ScriptKind == ScriptType.Exponent)
            {
                // An exponent is placed so its bottom meets the main text's bottom plus 0.75; e.g.
                // heights 16 and 10 give y 6.75.
                System.Drawing.PointF pTextPositionScript = new System.Drawing.PointF(size.Width, size.Height - sizescript.Height + 0.75f);
                e.Graphics.DrawString(this.ScriptText, scriptFont, System.Drawing.Brushes.Black, pTextPositionScript);
            }

            scriptFont.Dispose();
        }
    }
}
