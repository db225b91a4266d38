/*
 * A name and value pair, optionally tied to a contract type name, used as a service-discovery
 * constraint. Only code inside the assembly can set the contract type name through a constructor.
 */
namespace Lannetra.ServiceModel.ServiceDiscovery
{
	public class DiscoveryConstraint
	{
		public DiscoveryConstraint()
		{ }

		internal DiscoveryConstraint(string contractTypeName, string name, string value)
		{
			Name = name;
			Value = value;
			ContractTypeName = contractTypeName;
		}

		public DiscoveryConstraint(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string ContractTypeName 
		{
			get; 
			set;
		}

		public string Name
		{
			get; 
			set;
		}

		public string Value 
		{
			get; 
			set;
		}
	}
}
