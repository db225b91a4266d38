/*
 * Runs a service controller together with a WCF admin service that exposes it. Every constructor
 * ends in Initialize, which creates the ServiceFabricController, loads each application
 * description into it, and then builds and opens the admin service host. If either step fails, the
 * controller is disposed before the exception leaves. The admin host is built from an embedded
 * config template whose commented-out binding sections are uncommented to match the host mode, and
 * opening is tried up to five times. Dispose starts closing the admin host on a task and disposes
 * the controller at once.
 */
using Lannetra.ServiceModel.Core;
using Lannetra.ServiceModel.FabricAdministration;
using Lannetra.ServiceModel.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Lannetra.ServiceModel.Runtime
{
	/// <summary>
	///     A container running service domains
	/// </summary>
	public class ServiceFabricServer : IDisposable
	{
		/// <summary>
		/// Set once by Dispose(bool); CheckIfObjectIsDisposed throws ObjectDisposedException when
		/// it is true.
		/// </summary>
		private bool _disposed;

		[SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
		public ServiceFabricServer(string serviceFabricIdentifier, FabricAdminServiceHostMode fabricHostMode, ApplicationDescription applicationDescription, IDictionary<string, object> properties = null, int port = 0)
			: this(serviceFabricIdentifier, fabricHostMode, new[] { applicationDescription }, properties, port)
		{ }

		/// <summary>
		/// Descriptions are loaded in sequence order, and a null sequence loads none.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
		public ServiceFabricServer(string serviceFabricIdentifier, FabricAdminServiceHostMode fabricHostMode, IEnumerable<ApplicationDescription> applicationDescriptions, IDictionary<string, object> properties = null, int port = 0)
		{
			Initialize(serviceFabricIdentifier, applicationDescriptions, fabricHostMode, properties, port);
		}

		/// <summary>
		/// Starts with no applications and an empty property dictionary.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
		public ServiceFabricServer(string serviceFabricIdentifier, FabricAdminServiceHostMode fabricHostMode = FabricAdminServiceHostMode.Default, int port = 0)
		{
			Initialize(serviceFabricIdentifier, null, fabricHostMode, new Dictionary<string, object>(), port);
		}

		/// <summary>
		/// Builds one ApplicationDescription per file directly in assemblyPath that matches
		/// filePattern, such as "*.dll". Zero matches gives an empty array and a server with no
		/// applications. The host mode is always Default, which Initialize turns into NetTcp.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
		public ServiceFabricServer(string uniqueName, string assemblyPath, string filePattern, IDictionary<string, object> properties = null, int port = 0)
		{
			if (string.IsNullOrWhiteSpace(assemblyPath))
			{
				throw new ArgumentNullException("assemblyPath", "Path must be set.");
			}
			if (!Path.IsPathRooted(assemblyPath))
			{
				throw new ArgumentException("the argument 'path' must be an absolute path");
			}
			if (string.IsNullOrWhiteSpace(filePattern))
			{
				throw new ArgumentNullException("filePattern", "The argument 'filePattern' must be set.");
			}

			// Get a list of all matching files.
			string[] dirs = Directory.GetFiles(assemblyPath, filePattern, SearchOption.TopDirectoryOnly);
			var descriptions = dirs.Select(fileName => new ApplicationDescription(fileName)).ToArray();
			Initialize(uniqueName, descriptions, FabricAdminServiceHostMode.Default, properties, port);
		}

		/// <summary>
		/// Holds the mode the admin host was built with. Initialize replaces Default by NetTcp and
		/// resets it to Default when starting the admin service fails.
		/// </summary>
		private FabricAdminServiceHostMode AdminServiceHostFlags { get; set; }

		private void Initialize(string serviceFabricIdentifier, IEnumerable<ApplicationDescription> applicationDescriptions, FabricAdminServiceHostMode fabricHostMode, IDictionary<string, object> properties, int port)
		{
			// An identifier equal to the machine name is swapped for "G" plus a GUID in 32 hex
			// digits without dashes, so each such server gets a fresh identifier.
			if (serviceFabricIdentifier == Environment.MachineName)
			{
				serviceFabricIdentifier = ("G" + Guid.NewGuid().ToString("N"));
			}

			FabricController = new ServiceFabricController(serviceFabricIdentifier, properties);
			try
			{
				if (applicationDescriptions != null)
				{
					foreach (ApplicationDescription description in applicationDescriptions)
					{
						FabricController.LoadApplication(description);
					}
				}
			}
			catch (Exception e)
			{
				// A load failure disposes the controller. The original exception is kept as
				// the inner exception.
				FabricController.Dispose();
				throw new ApplicationLoaderException("Fail to load a service assembly, specified in applicationDescription", e);
			}

			try
			{
				// Default becomes NetTcp; any other value, combined flags included, is kept as
				// given.
				AdminServiceHostFlags = (fabricHostMode == FabricAdminServiceHostMode.Default) ? FabricAdminServiceHostMode.NetTcp : fabricHostMode;
				AdminService = new FabricAdminService(FabricController);
				AdminServiceHost = CreateAdminServiceHostAndOpen(FabricController.Identifier, AdminService, AdminServiceHostFlags, port);
			}
			catch (PortNotAvailableException)
			{
				// A port failure is rethrown unchanged, while any other failure is wrapped in
				// AdminServiceStartException below. Both paths dispose the controller and clear
				// the property.
				FabricController.Dispose();
				FabricController = null;
				AdminServiceHostFlags = FabricAdminServiceHostMode.Default;
				throw;
			}
			catch (Exception e)
			{
				FabricController.Dispose();
				FabricController = null;
				AdminServiceHostFlags = FabricAdminServiceHostMode.Default;
				throw new AdminServiceStartException("Fail to start the admin service of the ServiceFabricServer.", e);
			}
		}

		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Client is responsible for calling dispose.")]
		private static CustomConfigServiceHost CreateAdminServiceHostAndOpen(string serviceFabricIdentifier,
			FabricAdminService adminService, FabricAdminServiceHostMode hostFlags, int port)
		{
			CustomConfigServiceHost adminServiceHost = null;
			Exception lastException = null;

			// Each attempt rebuilds the config file, the base addresses and the host from scratch.
			// After the first failure port becomes 0, so later attempts use
			// BaseAddressUtils.AvailableTcpBaseAddress instead of the requested port.
			var retryCount = 5;
			while (retryCount > 0)
			{
				var configFile = ReadAdminServiceConfig(serviceFabricIdentifier, hostFlags);
				var configPath = Path.GetTempFileName();
				File.WriteAllText(configPath, configFile, Encoding.UTF8);
				try
				{
					// ConfigFilename is static and is set before the host is constructed. The temp
					// file is deleted in the finally block once construction and the discovery
					// setup finish, whether or not they throw.
					CustomConfigServiceHost.ConfigFilename = configPath;
					List<Uri> baseAddresses = GetAdminServiceHostBaseAddresses(serviceFabricIdentifier, hostFlags, port);
					adminServiceHost = new CustomConfigServiceHost(adminService, baseAddresses.ToArray());

					if (hostFlags.HasFlag(FabricAdminServiceHostMode.NetTcp) && Type.GetType("Mono.Runtime") == null)
					{
						// Discovery is added only for NetTcp, so a pipe-only admin service isn't
						// announced over UDP. Mono's WCF has no discovery service side, so it is
						// left out there.
						adminServiceHost.AddServiceEndpoint(new UdpDiscoveryEndpoint());

						var discoveryBehavior = new ServiceDiscoveryBehavior();
						adminServiceHost.Description.Behaviors.Add(discoveryBehavior);
					}
				}
				finally
				{
					File.Delete(configPath);
				}
				try
				{
					foreach (var endpoint in adminServiceHost.Description.Endpoints)
					{
						// Each endpoint's port is handed to GlobalPortLocker.UnlockAndReleasePort
						// just before Open binds the endpoints.
						GlobalPortLocker.UnlockAndReleasePort(endpoint.Address.Uri.Port);
					}
					adminServiceHost.Open();
					return adminServiceHost;
				}
				catch (Exception e)
				{
					lastException = e;
					retryCount--;
					port = 0; // if the port can't be opened, enable global port locker to get a new base address in the next run
					Thread.Sleep(500); // cool off for a short time, maybe the port will be available soon
				}
			}

			// Reached only after five failed attempts. The last exception becomes the inner
			// exception, and the message lists the endpoint URIs of the last host, joined with
			// ";".
			throw new InvalidOperationException(
				string.Format(CultureInfo.CurrentCulture, "Fail to open AdminService with endpoints {0}",
				string.Join(";", adminServiceHost.Description.Endpoints.Select(p => p.Address.Uri))), lastException);
		}

		private static List<Uri> GetAdminServiceHostBaseAddresses(string serviceFabricIdentifier,
			FabricAdminServiceHostMode hostFlags, int port)
		{
			var baseAddresses = new List<Uri>();
			if (hostFlags.HasFlag(FabricAdminServiceHostMode.NetTcp))
			{
				baseAddresses.Add(port > 0
					? BaseAddressUtils.GetAvailableTcpBaseAddress(ref port)
					: BaseAddressUtils.AvailableTcpBaseAddress);
			}

			if (hostFlags.HasFlag(FabricAdminServiceHostMode.NetNamedPipe))
			{
				baseAddresses.Add(new Uri("net.pipe://" + Environment.MachineName + "/" + serviceFabricIdentifier));
			}

			return baseAddresses;
		}

		private static string ReadAdminServiceConfig(string adminServiceIdentifier, FabricAdminServiceHostMode hostFlags)
		{
			string config;
			// The template is an embedded resource of this assembly, and a missing resource throws
			// before any text is replaced.
			Stream configStream =
				Assembly.GetExecutingAssembly().GetManifestResourceStream("Lannetra.ServiceModel.FabricAdminService.config");
			if (configStream == null)
			{
				throw new InvalidOperationException("Fail to get AdminService.config file from stream.");
			}

			using (var reader = new StreamReader(configStream))
			{
				config = reader.ReadToEnd();
			}

			if (hostFlags.HasFlag(FabricAdminServiceHostMode.NetTcp))
			{
				string scope = adminServiceIdentifier.StartsWith("nettcp://", StringComparison.OrdinalIgnoreCase) ? adminServiceIdentifier : "nettcp://" + adminServiceIdentifier;
				config = config.Replace("__SCOPE__", scope);
				// Removing both markers turns the commented TCP binding section into live config.
				// Without the NetTcp flag the section stays an XML comment.
				config = config.Replace("<!--TCPBINDING_CONFIG", "");
				config = config.Replace("TCPBINDING_CONFIG-->", "");
			}

			if (hostFlags.HasFlag(FabricAdminServiceHostMode.NetNamedPipe))
			{
				// Same uncommenting for the named pipe binding section, so a combined mode enables
				// both sections.
				config = config.Replace("<!--NETNAMEDPIPEBINDING_CONFIG", "");
				config = config.Replace("NETNAMEDPIPEBINDING_CONFIG-->", "");
			}

			return config;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Common pattern of closing a wcf service host")]
		private void StopAdminService()
		{
			try
			{
				// Close shuts the host down gracefully, and any exception from it falls back to
				// Abort.
				AdminServiceHost.Close();
			}
			catch
			{
				AdminServiceHost.Abort();
			}
		}

		protected void CheckIfObjectIsDisposed()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().ToString());
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					// Closing runs on a background task, so Dispose returns without waiting for
					// it, while the controller is disposed at once. When called from the finalizer
					// (disposing is false), only the flag is set.
					Task.Factory.StartNew(StopAdminService);

					FabricController.Dispose();
					FabricController = null;
				}

				_disposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ServiceFabricServer()
		{
			Dispose(false);
		}

		/// <summary>
		///     Controller of the service fabric
		/// </summary>
		public ServiceFabricController FabricController { get; private set; }

		/// <summary>
		///     Service host of the admin service
		/// </summary>
		internal ServiceHost AdminServiceHost { get; private set; }

		/// <summary>
		///     Admin service
		/// </summary>
		public FabricAdminService AdminService { get; private set; }

		/// <summary>
		/// Projects each admin host endpoint to its address, evaluated lazily when enumerated.
		/// </summary>
		public IEnumerable<EndpointAddress> AdminServiceEndpoints
		{
			get { return AdminServiceHost.Description.Endpoints.Select(ep => ep.Address); }
		}
	}

	/// <summary>
	/// Thrown by Initialize for any admin service start failure other than
	/// PortNotAvailableException, with the cause as inner exception. The protected constructor
	/// supports serialization of this [Serializable] type.
	/// </summary>
	[Serializable]
	public class AdminServiceStartException : SystemException
	{
		public AdminServiceStartException()
		{
		}

		public AdminServiceStartException(string message)
			: base(message)
		{
		}

		public AdminServiceStartException(string message, Exception inner)
			: base(message, inner)
		{
		}

		protected AdminServiceStartException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
