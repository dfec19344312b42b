/*
 * Entry point that hands the hosting service to the Service Control Manager, which then drives its
 * start and stop calls.
 */
using System.Configuration.Install;
using System.ServiceProcess;

namespace WcfHostWindowsService
{
    static class Program
    {
        static void Main()
        {
            ServiceBase[] ServicesToRun = new ServiceBase[]
            {
                new HostWindowsService() 
            
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
