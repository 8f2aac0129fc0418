// Stand-in for the UnityDI dependency injection library: attributes, scope and IDependent.
using System;

namespace UnityDI
{
    /// <summary>
    /// Marks a field that Container.BuildUp fills by resolving the field's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DependencyAttribute : Attribute
    {
    }

    public enum InjectableScope
    {
        /// <summary>A new instance for every resolve.</summary>
        Transient,
        /// <summary>One instance shared by every resolve.</summary>
        Singleton
    }

    /// <summary>
    /// Marks a class that Container.RegisterInjectables registers, under BaseType when set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class InjectableObjectAttribute : Attribute
    {
        public Type BaseType { get; set; }

        public InjectableScope Scope { get; set; }
    }

    /// <summary>
    /// Called by the container after all [Dependency] fields are set.
    /// </summary>
    public interface IDependent
    {
        void OnInjected();
    }
}
