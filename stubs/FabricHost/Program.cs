// Stand-in for the server process that hosts the service fabric (020 Lannetra.ServiceModel). It loads the service
// assemblies of a folder, opens the admin service on 127.0.0.1 and runs every application, prints the endpoints and
// serves until stdin ends or reads "stop". Lannetra.ServiceModel.dll must sit next to the service assemblies.
//   FabricHost <id> <absolute folder> <file pattern> <admin port> [key=value ...]   (key=value: fabric properties)
//   FabricHost isolated <service assembly>   (one application without the admin service)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lannetra.ServiceModel.Core;
using Lannetra.ServiceModel.Runtime;

namespace FabricHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "isolated")
                return RunIsolated(Path.GetFullPath(args[1]));
            if (args.Length < 4)
            {
                Console.WriteLine("FabricHost <id> <absolute folder> <file pattern> <admin port> [key=value ...] | FabricHost isolated <service assembly>");
                return 2;
            }
            var properties = args.Skip(4).Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(kv => kv[0], kv => (object)kv[1]);
            using (var server = new ServiceFabricServer(args[0], Path.GetFullPath(args[1]), args[2], properties, int.Parse(args[3])))
            {
                server.FabricController.ServiceApplicationError += (s, e) => Console.WriteLine("Error: " + e.Exception.InnerException.Message);
                server.FabricController.RunAllApplications();
                foreach (var admin in server.AdminServiceEndpoints)
                    Console.WriteLine("Admin: " + admin.Uri);
                PrintHosts(server.FabricController.Services);
                WaitForStop();
            }
            Console.WriteLine("Stopped");
            return 0;
        }

        private static int RunIsolated(string assembly)
        {
            var config = File.Exists(assembly + ".config") ? assembly + ".config" : null;
            var controller = IsolatedServiceHostContainerFactory.CreateIsolatedServiceHostContainer(
                new ServiceFabricInfo { ServiceFabricIdentifier = "isolated" }, new ApplicationDescription(assembly, config));
            controller.OpenCommunication();
            PrintHosts(controller.ServiceHosts);
            WaitForStop();
            Console.WriteLine("Deleted: " + IsolatedServiceHostContainerFactory.DeleteIsolatedServiceHost(controller, TimeSpan.FromSeconds(5)));
            return 0;
        }

        private static void PrintHosts(IEnumerable<ServiceHostInfo> hosts)
        {
            foreach (var host in hosts)
                Console.WriteLine("Host: " + host.ServiceTypeName + " " + host.State + " " + string.Join(" ", host.EndpointAddresses));
            Console.WriteLine("Ready");
        }

        private static void WaitForStop()
        {
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "stop")
            {
            }
        }
    }
}
