// The namespace of the bookmark icons (manifest names PELTELOR.ElreVia.Bookmarks.Resources.*.ico);
// the commands and views name it in their using lines.
namespace PELTELOR.ElreVia.Bookmarks.Resources
{
}
