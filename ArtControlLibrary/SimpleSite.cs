using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ArtControlLibrary
{
    /// <summary>
    /// A site of its own for a control outside any designer, so that the control can offer
    /// services (PropertyGridEx offers its IPropertyValueUIService through it).
    /// </summary>
    public class SimpleSite : ISite, IServiceProvider
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public IComponent Component { get; set; }

        public IContainer Container
        {
            get { return null; }
        }

        public bool DesignMode
        {
            get { return false; }
        }

        public string Name { get; set; }

        public void AddService<T>(T service)
        {
            _services[typeof(T)] = service;
        }

        public object GetService(Type serviceType)
        {
            object service;
            _services.TryGetValue(serviceType, out service);
            return service;
        }
    }
}
