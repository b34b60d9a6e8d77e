// Stand-in for BepInEx: the plugin attribute and base class that the mod loader looks for.
using System;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }

        public string Name { get; }

        public string Version { get; }
    }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
    }
}
