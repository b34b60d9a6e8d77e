// Stand-in for BepInEx.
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

    /// <summary>
    /// Empty here, unlike BepInEx's, which provides Logger and Config.
    /// </summary>
    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
    }
}
