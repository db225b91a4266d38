// Sample service for the fabric server host stand-in (stubs/FabricHost), declared by FabricConfigSample.dll.config
// (no ServiceLoader attribute, so the fabric reads the assembly's configuration file); the tcp base address is automatic.
using System.ServiceModel;
using Lannetra.ServiceModel.ServiceFactories;

namespace FabricConfigSample
{
    [ServiceContract]
    public interface IConfigCalc
    {
        [OperationContract]
        int Subtract(int a, int b);
    }

    [EnableAutoBaseAddresses]
    public class ConfigCalc : IConfigCalc
    {
        public int Subtract(int a, int b)
        {
            return a - b;
        }
    }
}
