namespace _3S.ElreVia.ProfinetIO.ImportDevice
{
}
