// Stand-in for the maker's component kernel (Hmg.Core.Components): components and extension points read from the
// registration files (*.xml) of a "Fragments" folder. A file holds, under any root element:
//   <extensionPoint name="Point.Name" handler="Handler.Type, Assembly" />
//   <extension point="Point.Name" SomeProperty="value" ... />   (attributes fill the handler's extension type)
//   <component name="ComponentName" type="Component.Type, Assembly" />
// kernel[name] creates a new instance of the component; kernel[typeof(IRegistry)] gives the registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Hmg.Core.Components.Fragments;

namespace Hmg.Core.Components
{
    public interface IKernel
    {
        object this[Type service] { get; }

        object this[string componentName] { get; }
    }

    public class Kernel : IKernel
    {
        private readonly Dictionary<string, string> _components = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Registry _registry = new Registry();

        public Kernel(string fragmentsDirectory)
        {
            if (!Directory.Exists(fragmentsDirectory))
            {
                return;
            }

            var files = Directory.GetFiles(fragmentsDirectory, "*.xml");
            Array.Sort(files, StringComparer.Ordinal);
            var documents = new List<XDocument>();
            foreach (var file in files)
            {
                documents.Add(XDocument.Load(file));
            }

            // Points first, so an extension may stand in a file read before its point's file.
            foreach (var document in documents)
            {
                foreach (var element in document.Descendants("extensionPoint"))
                {
                    _registry.AddExtensionPoint((string)element.Attribute("name"), ResolveType((string)element.Attribute("handler")));
                }

                foreach (var element in document.Descendants("component"))
                {
                    _components[(string)element.Attribute("name")] = (string)element.Attribute("type");
                }
            }

            foreach (var document in documents)
            {
                foreach (var element in document.Descendants("extension"))
                {
                    var properties = new Dictionary<string, string>();
                    foreach (var attribute in element.Attributes())
                    {
                        properties[attribute.Name.LocalName] = attribute.Value;
                    }

                    _registry.AddExtension((string)element.Attribute("point"), properties);
                }
            }
        }

        public object this[Type service]
        {
            get { return service.IsInstanceOfType(_registry) ? _registry : null; }
        }

        public object this[string componentName]
        {
            get
            {
                string typeName;
                if (componentName == null || !_components.TryGetValue(componentName, out typeName))
                {
                    throw new ArgumentException("Component not registered: " + componentName, "componentName");
                }

                return Activator.CreateInstance(ResolveType(typeName));
            }
        }

        internal static Type ResolveType(string typeName)
        {
            var type = Type.GetType(typeName, false);
            if (type == null)
            {
                // Assemblies already loaded from elsewhere (e.g. a test runner's shadow folder).
                var name = typeName.Split(',')[0].Trim();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(name, false);
                    if (type != null)
                    {
                        break;
                    }
                }
            }

            if (type == null)
            {
                throw new TypeLoadException("Type not found: " + typeName);
            }

            return type;
        }
    }
}
