using System.Reflection;

namespace Soltano.Service.Worker.Contracts
{
    public static class SoltanoServerWorkerContractsInfo
    {
        public static string Version() 
        {
            Assembly a = Assembly.GetExecutingAssembly();

            return a.GetName().CodeBase.Remove(0, 8) + " - " + a.GetName().Version?.ToString();
        }
    }
}
