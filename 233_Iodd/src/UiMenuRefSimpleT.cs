/*
 * Reference to a menu by its menuId attribute; unlike most elements here it defines no default
 * element name of its own.
 */
namespace Iodd
{
    public class UiMenuRefSimpleT : ElementT
    {
        public const string ConstMenuId = "menuId";

        public UiMenuRefSimpleT(ElementT parentElement) : base(parentElement)
        {
        }

        public UiMenuRefSimpleT(ElementT parentElement, string name)
            : base(parentElement, name)
        {
        }

        public string MenuId
        {
            get => GetAttributeValue(ConstMenuId);
            set => AddAttribute(ConstMenuId, value);
        }
    }
}
