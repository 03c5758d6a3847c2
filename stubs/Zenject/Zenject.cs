// Stand-in for Zenject: the binding calls the installers make and what the host calls (Install,
// Resolve), handed on to Microsoft.Extensions.DependencyInjection. Every binding is a single
// instance; NonLazy ones are built when the container is first resolved.
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;

namespace Zenject
{
    public interface IInstaller
    {
        void InstallBindings();
    }

    public abstract class MonoInstaller : MonoBehaviour, IInstaller
    {
        protected internal DiContainer Container { get; internal set; }
        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject, IInstaller
    {
        protected internal DiContainer Container { get; internal set; }
        public abstract void InstallBindings();
    }

    public class DiContainer
    {
        private readonly ServiceCollection _services = new ServiceCollection();
        private readonly List<Func<IServiceProvider, object>> _nonLazy = new List<Func<IServiceProvider, object>>();
        private ServiceProvider _provider;

        public void Install(IInstaller installer)
        {
            if (installer is MonoInstaller mono) mono.Container = this;
            if (installer is ScriptableObjectInstaller asset) asset.Container = this;
            installer.InstallBindings();
        }

        public void BindInstance<T>(T instance) => _services.AddSingleton(typeof(T), instance);

        /// <summary>One instance under the type itself and each of its interfaces.</summary>
        public BindResult BindInterfacesAndSelfTo<T>() where T : class
        {
            _services.AddSingleton<T>();
            return BindInterfaces<T>(provider => provider.GetRequiredService<T>());
        }

        /// <summary>One instance under its interfaces only.</summary>
        public BindResult BindInterfacesTo<T>() where T : class
        {
            var key = new object();
            _services.AddKeyedSingleton<T>(key);
            return BindInterfaces<T>(provider => provider.GetRequiredKeyedService<T>(key));
        }

        private BindResult BindInterfaces<T>(Func<IServiceProvider, T> instance) where T : class
        {
            foreach (var face in typeof(T).GetInterfaces()) _services.AddSingleton(face, instance);
            return new BindResult(() => _nonLazy.Add(instance));
        }

        public T Resolve<T>()
        {
            if (_provider == null)
            {
                _provider = _services.BuildServiceProvider();
                foreach (var build in _nonLazy) build(_provider);
            }
            return _provider.GetRequiredService<T>();
        }
    }

    public class BindResult
    {
        private readonly Action _nonLazy;

        internal BindResult(Action nonLazy) => _nonLazy = nonLazy;

        public BindResult AsSingle() => this;
        public void NonLazy() => _nonLazy();
    }
}
