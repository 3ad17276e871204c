using System.Configuration.Install;
using System.ServiceProcess;

namespace Zendadex
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Blocks until the service control manager stops the service, so this call must stay
            // last in Main.
            ServiceBase.Run(new ZendadexPowerService());
        }
    }
}
