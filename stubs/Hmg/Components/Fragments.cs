// Stand-in for the maker's fragment registry (Hmg.Core.Components.Fragments): extension points with their
// extenders, each extender an instance of the extension type its point's handler names.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Hmg.Core.Components.Fragments.Config;

namespace Hmg.Core.Components.Fragments
{
    public interface IRegistry
    {
        ExtensionPoint GetExtensionPoint(string name);
    }

    /// <summary>
    /// Names the extension type of the points it is registered for.
    /// </summary>
    public abstract class ExtensionHandlerBase
    {
        protected ExtensionHandlerBase(Type extensionType)
        {
            ExtensionType = extensionType;
        }

        public Type ExtensionType { get; private set; }
    }

    public class Registry : IRegistry
    {
        private readonly Dictionary<string, ExtensionPoint> _points = new Dictionary<string, ExtensionPoint>(StringComparer.Ordinal);

        public ExtensionPoint GetExtensionPoint(string name)
        {
            ExtensionPoint point;
            return name != null && _points.TryGetValue(name, out point) ? point : null;
        }

        internal void AddExtensionPoint(string name, Type handlerType)
        {
            var handler = (ExtensionHandlerBase)Activator.CreateInstance(handlerType);
            _points[name] = new ExtensionPoint(name, handler.ExtensionType);
        }

        internal void AddExtension(string pointName, IDictionary<string, string> properties)
        {
            // An extension of a point no installed part declares is left out.
            var point = GetExtensionPoint(pointName);
            if (point == null)
            {
                return;
            }

            var extension = (Extension)Activator.CreateInstance(point.ExtensionType);
            foreach (var property in properties)
            {
                var info = point.ExtensionType.GetProperty(property.Key);
                if (info != null && info.CanWrite)
                {
                    info.SetValue(extension, Convert.ChangeType(property.Value, info.PropertyType, CultureInfo.InvariantCulture), null);
                }
            }

            extension.Point = pointName;
            point.Add(extension);
        }
    }
}

namespace Hmg.Core.Components.Fragments.Config
{
    /// <summary>
    /// One registered extender; derived classes add the properties their point's extenders carry.
    /// </summary>
    public class Extension
    {
        public string Point { get; set; }
    }

    public class ExtensionPoint
    {
        private readonly List<Extension> _extenders = new List<Extension>();

        public ExtensionPoint(string name, Type extensionType)
        {
            Name = name;
            ExtensionType = extensionType;
            Extenders = new ReadOnlyCollection<Extension>(_extenders);
        }

        public string Name { get; private set; }

        public Type ExtensionType { get; private set; }

        public ReadOnlyCollection<Extension> Extenders { get; private set; }

        internal void Add(Extension extension)
        {
            _extenders.Add(extension);
        }
    }
}
