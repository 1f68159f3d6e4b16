/*
 * Keeps its own table of services keyed by type and falls back to the wrapped provider for any
 * type not in it, so a service added here hides the outer one without changing it. Subclasses
 * supply the factories for data providers, parameters and connections. A ServiceCreatorCallback
 * stored here is called on every lookup, with this container as the provider, and its result is
 * not cached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native;

namespace DevExpress.DataAccess.UI.Design {
    /// <summary>
    /// Services and factories of one kind of data connection, over the given service provider. A
    /// service is kept as given, so a plain object can serve as a marker.
    /// </summary>
    public abstract class DataProviderConfiguratorBase : IServiceContainer {
        /// <summary>
        /// May be null; GetService then returns null for any type not added here.
        /// </summary>
        readonly IServiceProvider serviceProvider;
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        protected DataProviderConfiguratorBase(IServiceProvider serviceProvider) {
            this.serviceProvider = serviceProvider;
        }

        protected abstract IDataProvider CreateDataProviderInstance(DataConnectionBase connection);
        public abstract IParameter CreateParameter(string name, Type type);
        public abstract DataConnectionBase CreateDataConnectionInstance(string name, DataConnectionParametersBase connectionParameters);

        public object GetService(Type serviceType) {
            object service;
            if(!services.TryGetValue(serviceType, out service))
                return serviceProvider?.GetService(serviceType);
            // The callback runs anew on each GetService call, so it may hand back a different
            // object each time.
            var callback = service as ServiceCreatorCallback;
            return callback != null ? callback(this, serviceType) : service;
        }

        /// <summary>
        /// Adding a type a second time replaces the earlier entry instead of throwing.
        /// </summary>
        void IServiceContainer.AddService(Type serviceType, object serviceInstance) {
            services[serviceType] = serviceInstance;
        }

        /// <summary>
        /// The promote flag is ignored: the service only ever goes into this container, never up to
        /// the outer provider.
        /// </summary>
        void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote) {
            services[serviceType] = serviceInstance;
        }

        void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback) {
            services[serviceType] = callback;
        }

        void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) {
            services[serviceType] = callback;
        }

        /// <summary>
        /// Removing a type that was never added does nothing; after removal, lookups for that type
        /// fall back to the outer provider again.
        /// </summary>
        void IServiceContainer.RemoveService(Type serviceType) {
            services.Remove(serviceType);
        }

        void IServiceContainer.RemoveService(Type serviceType, bool promote) {
            services.Remove(serviceType);
        }
    }
}
