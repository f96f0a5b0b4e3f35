/*
 * Finds and starts plugins. An assembly, given as raw bytes or already loaded, is scanned for
 * types whose direct base class is Plugin. Each such type is instantiated, asked for its info and
 * checked against the game's API level. A plugin that passes is recorded in _plugins and then
 * initialized with the shared PluginGame. Assemblies with no such type are logged and skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace FacilityManager.PluginApi.Loader
{
    public class PluginLoader
    {
        private List<PluginWrapper> _plugins;
        private PluginGame _pluginGame;

        public PluginLoader(PluginGame pluginGame)
        {
            _plugins = new List<PluginWrapper>();
            _pluginGame = pluginGame;
        }

        public void LoadPlugin(byte[] pluginBytes)
        {
            // The bytes are loaded as a whole assembly, which is then handled like any other.
            LoadPlugin(Assembly.Load(pluginBytes));
        }

        public void LoadPlugin(Assembly pluginAssembly)
        {
            IEnumerable<Type> types;

            try
            {
                types = pluginAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exc)
            {
                // When some types fail to load, the ones that did load are still scanned; failed
                // entries come back as null and are filtered out.
                types = exc.Types.Where(t => t != null);
            }

            Type pluginType = null;

            foreach (Type type in types)
            {
                // Only direct subclasses match, so a class deriving from another Plugin subclass
                // is skipped. Every direct subclass in the assembly is loaded, not just the first.
                if (type.BaseType != typeof(Plugin)) continue;

                pluginType = type;

                LoadPlugin(pluginType);
            }

            // pluginType is null here only if no type matched.
            if (pluginType == null)
            {
                Debug.Log("[Plugin Loader] Skipped assembly " + pluginAssembly.FullName + " (not found plugin derived class)");
                return;
            }
        }

        public void LoadPlugin(Type pluginType)
        {
            Debug.Log("[Plugin Loader] Loading plugin from class " + pluginType.FullName);

            // The plugin type needs a public parameterless constructor for this call.
            Plugin pluginInstance = (Plugin)Activator.CreateInstance(pluginType);

            PluginInfo pluginInfo = pluginInstance.GetInfo();

            // Only the exact API level of Api.CompatibilityLevel is accepted; anything else is
            // rejected and never initialized.
            if (pluginInfo.ApiCompatibilityLevel != Api.CompatibilityLevel)
            {
                Debug.LogError($"[Plugin Loader] {pluginType.FullName} is incompatible with current game API.");
                return;
            }

            // The wrapper is stored before Initialize runs, so a plugin that throws during
            // Initialize stays in the list.
            _plugins.Add(new PluginWrapper(pluginInstance, pluginInfo));

            pluginInstance.Initialize(_pluginGame);
            
            Debug.Log("[Plugin Loader] " + pluginInfo.Name + " initialized");
        }
    }

    public struct PluginWrapper
    {
        public readonly Plugin Instance;
        public readonly PluginInfo Info;

        public PluginWrapper(Plugin instance, PluginInfo info)
        {
            Instance = instance;
            Info = info;
        }
    }
}
