using System;
using System.Collections.Generic;

namespace ObsaDex.MobileConnect.HttpServer
{
    /// <summary>
    /// Holds one instance per registered type; a later registration of a type replaces the earlier.
    /// </summary>
    public class CustomDependencyContainer : ICustomDependencyResolver
    {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void RegisterInstance<T>(T instance)
        {
            _instances[typeof(T)] = instance;
        }

        public T Resolve<T>()
        {
            return (T)_instances[typeof(T)];
        }
    }
}
