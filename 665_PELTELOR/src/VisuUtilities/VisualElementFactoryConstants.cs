namespace VisuUtilities
{
}
