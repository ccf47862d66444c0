namespace _3S.ElreVia.NavigatorControl
{
}
