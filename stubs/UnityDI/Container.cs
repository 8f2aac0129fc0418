// Stand-in for the UnityDI dependency injection library: the container.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityDI.Providers;

namespace UnityDI
{
    public class Container
    {
        private class Registration
        {
            public Type Type;
            public bool Singleton;
            public object Instance;
            public Func<Container, object> Provider;
        }

        private readonly Dictionary<Type, Registration> registrations = new Dictionary<Type, Registration>();

        public void RegisterInstance<T>(T instance)
        {
            RegisterInstance(typeof(T), instance);
        }

        /// <summary>
        /// The instance is returned as is; it is not built up.
        /// </summary>
        public void RegisterInstance(Type type, object instance)
        {
            registrations[type] = new Registration { Type = type, Singleton = true, Instance = instance };
        }

        public void RegisterProvider<T>(IObjectProvider<T> provider)
        {
            registrations[typeof(T)] = new Registration { Type = typeof(T), Provider = c => provider.GetObject(c) };
        }

        /// <summary>
        /// Registers every [InjectableObject] class of the assembly under its own type and, when
        /// given, under BaseType too (both keys share one singleton).
        /// </summary>
        public void RegisterInjectables(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                var attribute = type.GetCustomAttribute<InjectableObjectAttribute>(false);
                if (attribute == null || type.IsAbstract || type.IsInterface)
                {
                    continue;
                }
                var registration = new Registration { Type = type, Singleton = attribute.Scope == InjectableScope.Singleton };
                registrations[type] = registration;
                if (attribute.BaseType != null)
                {
                    registrations[attribute.BaseType] = registration;
                }
            }
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        /// <summary>
        /// An unregistered concrete class is created and built up anew; an unregistered
        /// interface or abstract class throws.
        /// </summary>
        public object Resolve(Type type)
        {
            Registration registration;
            if (!registrations.TryGetValue(type, out registration))
            {
                if (type.IsInterface || type.IsAbstract)
                {
                    throw new InvalidOperationException("UnityDI: nothing registered for " + type.FullName);
                }
                registration = new Registration { Type = type };
            }
            if (registration.Instance != null)
            {
                return registration.Instance;
            }
            if (registration.Provider != null)
            {
                return registration.Provider(this);
            }
            object obj = Activator.CreateInstance(registration.Type, true);
            if (registration.Singleton)
            {
                // Cached before build-up so singletons depending on each other resolve.
                registration.Instance = obj;
            }
            BuildUp(obj);
            return obj;
        }

        /// <summary>
        /// Sets every [Dependency] field of the object (inherited and non-public ones too), then
        /// calls OnInjected when the object is IDependent.
        /// </summary>
        public void BuildUp(object obj)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (field.IsDefined(typeof(DependencyAttribute), true))
                    {
                        field.SetValue(obj, Resolve(field.FieldType));
                    }
                }
            }
            var dependent = obj as IDependent;
            if (dependent != null)
            {
                dependent.OnInjected();
            }
        }
    }
}
