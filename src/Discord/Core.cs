using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FullSerializer;
using UnityDI;
using UnityEngine;

namespace Discord
{
    /// <summary>
    /// The network core: one object kept across scenes that holds the dependency container, raises
    /// onUpdate every frame, onReady once every readiness predicate holds, and onStop when it is
    /// removed. Its container knows every [InjectableObject] class, the Config read from the
    /// network_config resource and the IRpcClient made by RpcClientProvider; every [RPCComponent]
    /// class has one instance, which is also in the RPC component map under its name.
    /// </summary>
    public class Core : MonoBehaviour
    {
        public delegate void CoreDelegate();

        public event CoreDelegate onUpdate;
        public event CoreDelegate onReady;
        public event CoreDelegate onStop;

        private static Core instance;

        private Container container;
        private readonly List<Func<bool>> readinessPredicates = new List<Func<bool>>();
        private bool isReady;

        /// <summary>
        /// Fills the [Dependency] fields of obj, creating the core first when there is none.
        /// </summary>
        public static void BuildUp(object obj)
        {
            GetCore().container.BuildUp(obj);
        }

        /// <summary>
        /// Stops and removes the core; the next BuildUp creates a fresh one.
        /// </summary>
        public static void RemoveCore()
        {
            if (instance != null)
            {
                Core core = instance;
                instance = null;
                core.Stop();
                Destroy(core.gameObject);
            }
        }

        public void RestartCore()
        {
            RemoveCore();
            GetCore();
        }

        public void WatchForReadiness(Func<bool> predicate)
        {
            readinessPredicates.Add(predicate);
        }

        private static Core GetCore()
        {
            if (instance == null)
            {
                GameObject coreObject = new GameObject("core");
                DontDestroyOnLoad(coreObject);
                instance = coreObject.AddComponent<Core>();
                instance.Init();
            }
            return instance;
        }

        private void Init()
        {
            container = new Container();
            container.RegisterInstance(this);
            container.RegisterInjectables(typeof(Core).Assembly);
            container.RegisterInstance(LoadConfig());
            container.RegisterProvider<IRpcClient>(new RpcClientProvider());

            RpcClientFactory factory = container.Resolve<RpcClientFactory>();
            foreach (Type type in typeof(Core).Assembly.GetTypes())
            {
                RPCComponentAttribute attribute = type.GetCustomAttributes(typeof(RPCComponentAttribute), false).FirstOrDefault() as RPCComponentAttribute;
                if (attribute != null)
                {
                    object component = container.Resolve(type);
                    container.RegisterInstance(type, component);
                    factory.AddComponent(attribute.Name, component);
                }
            }
        }

        private static Config LoadConfig()
        {
            TextAsset text = Resources.Load<TextAsset>("network_config");
            Config config = null;
            new fsSerializer().TryDeserialize(fsJsonParser.Parse(text.text), ref config).AssertSuccessWithoutWarnings();
            return config;
        }

        private void Update()
        {
            if (onUpdate != null)
            {
                onUpdate();
            }
            if (!isReady && readinessPredicates.All(predicate => predicate()))
            {
                isReady = true;
                if (onReady != null)
                {
                    onReady();
                }
            }
        }

        private void Stop()
        {
            if (onStop != null)
            {
                onStop();
            }
            onUpdate = null;
            onReady = null;
            onStop = null;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                Stop();
            }
        }
    }
}
