/*
 * Reads service settings from reflection attributes and from WCF configuration files. EnableMex
 * and GetAutoBaseAddresses read per-type switch attributes, and GetBaseAddressListFromConfigFile
 * collects base addresses declared for a named service in a config file. The two endpoint-property
 * methods gather Property objects from the list attribute and from single attributes, keyed by
 * their Section. GetServiceHostInfoObject combines a live host's description with these attribute
 * lookups into a ServiceHostInfo snapshot.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Configuration;

using Lannetra.ServiceModel.Core;
using Lannetra.ServiceModel.ServiceLoader;


#endregion

namespace Lannetra.ServiceModel.ServiceFactories
{
    internal static class ServiceHostHelper
    {
        #region Public Interface

        public static bool EnableMex(Type serviceType)
        {
            bool value = false;
            // Only an attribute whose exact type is EnableMexAttribute counts, so subclasses are
            // not matched; base classes of the service type are searched. Without the attribute,
            // MEX is off.
            var attribute = serviceType.GetCustomAttributes(true).Where(o => o.GetType() == typeof(EnableMexAttribute)).FirstOrDefault() as EnableMexAttribute;
            if (attribute != null)
                value = attribute.EnableMex;

            return value;
        }

        public static List<Uri> GetAutoBaseAddresses(Type serviceType)
        {
            List<Uri> autoBaseAddresses = new List<Uri>();
            bool enableTcp = false;
            bool enableHttp = false;
            bool enableIpc = false;
            // Uses the same exact-type match. All three flags default to false, so a type without
            // the attribute gets an empty list.
            var attribute = serviceType.GetCustomAttributes(true).Where(o => o.GetType() == typeof(EnableAutoBaseAddressesAttribute)).FirstOrDefault() as EnableAutoBaseAddressesAttribute;
            if (attribute != null)
            {
                enableIpc = attribute.EnableIpc;
                enableTcp = attribute.EnableTcp;
                enableHttp = attribute.EnableHttp;
            }

            // The order is TCP, IPC, HTTP, each address read from BaseAddressUtils at call time.
            // For example, EnableTcp and EnableHttp give two entries with TCP first.
            if (enableTcp)
            {
                autoBaseAddresses.Add(Core.BaseAddressUtils.AvailableTcpBaseAddress);
            }

            if (enableIpc)
            {
                autoBaseAddresses.Add(Core.BaseAddressUtils.AvailableIpcBaseAddress);
            }

            if (enableHttp)
            {
                autoBaseAddresses.Add(Core.BaseAddressUtils.AvailableHttpBaseAddress);
            }

            return autoBaseAddresses;
        }

        internal static List<Uri> GetBaseAddressListFromConfigFile(string configFileName, string serviceName)
        {
            List<Uri> baseAddresses = new List<Uri>();

            // A blank name returns null rather than an empty list, so callers can tell "no config
            // file" (null) apart from "service not in file" (empty).
            if (string.IsNullOrWhiteSpace(configFileName))
                return null;

            //// Konfig öffnen, um die BaseAddresses zu bestimmen
            var filemap = new System.Configuration.ExeConfigurationFileMap();
            filemap.ExeConfigFilename = configFileName;
            // Opens the given file on its own as an exe configuration, independent of the running
            // application's config file.
            var configuration = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(filemap, System.Configuration.ConfigurationUserLevel.None);
            var serviceModelSectionGroup = ServiceModelSectionGroup.GetSectionGroup(configuration);
            //// get all services defined in the application

            foreach (var el in serviceModelSectionGroup.Services.Services)
            {
                // The names are compared case-sensitively. Every matching service element
                // contributes, in config order, and each base address must be an absolute URI or
                // new Uri throws UriFormatException.
                if (serviceName == ((ServiceElement)el).Name)
                {
                    baseAddresses.AddRange(((ServiceElement)el).Host.BaseAddresses.Cast<BaseAddressElement>().Select(bae => new Uri(bae.BaseAddress)));
                }
            }

            return baseAddresses;
        }

        /// <summary>
        /// Returns the distinct endpoint names declared by the endpoint property attributes of a service type.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public static ReadOnlyCollection<string> GetEndpointFactoryParametersEndpointNames(Type serviceType)
        {
            var attributes = new List<EndpointPropertyAttribute>();
            //// there can be only one EndpointPropertyListAttribute defined in a class
            foreach (var endpointParameter in serviceType.GetCustomAttributes(true).OfType<EndpointPropertyListAttribute>())
            {
                foreach (var endpoint in endpointParameter.EndpointFactoryParameters)
                {
                    attributes.Add(endpoint);
                }
            }

            foreach (var endpoint in serviceType.GetCustomAttributes(true).OfType<EndpointPropertyAttribute>())
            {
                attributes.Add(endpoint);
            }

            // Sections from the list attribute come before those of single attributes, and
            // Distinct keeps the first occurrence. For example, list sections "a", "b", "a" plus a
            // single "c" give "a", "b", "c".
            return attributes.Select(a => a.DescriptionObject.Section).Distinct().ToList().AsReadOnly();
        }

        /// <summary>
        /// Returns every Property whose Section equals endpointName (case-sensitive), with
        /// duplicates kept and list-attribute entries before single ones. The list is empty when
        /// nothing matches.
        /// </summary>
        public static List<Property> GetEndpointPropertiesByEndpointName(Type serviceType, string endpointName)
        {
            var endpointFactoryParameters = new List<Property>();
            //// there can be only one EndpointPropertyListAttribute defined in a class
            foreach (var endpointParameter in serviceType.GetCustomAttributes(typeof(EndpointPropertyListAttribute), true).OfType<EndpointPropertyListAttribute>())
            {
                var list = endpointParameter.EndpointFactoryParameters;
                foreach (var endpoint in list.Where(a => a.DescriptionObject.Section == endpointName))
                {
                    endpointFactoryParameters.Add(endpoint.DescriptionObject);
                }
            }

            foreach (var endpoint in serviceType.GetCustomAttributes(true).OfType<EndpointPropertyAttribute>().Where(a => a.DescriptionObject.Section == endpointName))
            {
                endpointFactoryParameters.Add(endpoint.DescriptionObject);
            }

            return endpointFactoryParameters;
        }

        public static ServiceHostInfo GetServiceHostInfoObject(ServiceHost s)
        {
            // Name, State and type are captured at call time, so the snapshot does not follow
            // later state changes.
            var serviceHostInfo = new ServiceHostInfo { Name = s.Description.Name, State = s.State, ServiceTypeName = s.Description.ServiceType.FullName };
            serviceHostInfo.EndpointAddresses = new List<Uri>();
            serviceHostInfo.EndpointAddresses.AddRange(s.Description.Endpoints.Select(e => e.Address.Uri));
            // Service-level properties: descriptions from ServicePropertyAttribute come first,
            // then each Parameters entry of ServiceAttribute with an empty Section.
            serviceHostInfo.Properties.AddRange(s.Description.ServiceType.GetCustomAttributes(true).OfType<ServicePropertyAttribute>().Select(a => a.DescriptionObject));

            foreach (var attributet in s.Description.ServiceType.GetCustomAttributes(true).OfType<ServiceAttribute>())
            {
                foreach (DictionaryEntry entry in attributet.Parameters)
                {
                    // Each key is cast to string, so a non-string key throws InvalidCastException.
                    serviceHostInfo.Properties.Add(new Property(string.Empty, (string)entry.Key, entry.Value));
                }
            }

            var endpoints = new List<EndpointInfo>();

            foreach (var endpoint in s.Description.Endpoints)
            {
                var endpointInfo = new EndpointInfo();
                endpointInfo.ContractTypeName = endpoint.Contract.ContractType.FullName;
                endpointInfo.Name = endpoint.Name;
                endpointInfo.Namespace = endpoint.Contract.Namespace;
                endpointInfo.EndpointAddress = endpoint.Address.Uri;
                endpoints.Add(endpointInfo);

                var endpointName = endpoint.Name;
                var type = s.Description.ServiceType;
                // Matched by endpoint name against the attribute Section, so an endpoint whose
                // name no attribute uses gets no properties.
                endpointInfo.Properties.AddRange(GetEndpointPropertiesByEndpointName(type, endpointName));
            }

            serviceHostInfo.Endpoints = endpoints;

            return serviceHostInfo;
        }
        #endregion
    }
}
