namespace EcWrapperDotNet
{
}
