/*
 * Holds a template's name and version; its text form is the name alone.
 */
namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.Templates
{
    public class TemplateItem
    {
        public string Name { get; set; }
        public string Version { get; set; }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
