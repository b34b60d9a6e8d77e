// Stand-in for the game's generated hook assembly, On.RoR2.
using System;
using RoR2;
using Controller = RoR2.GenericPickupController;

namespace On.RoR2
{
    public static class GenericPickupController
    {
        public delegate void orig_GrantItem(Controller self, CharacterBody body, Inventory inventory);

        public delegate void orig_GrantEquipment(Controller self, CharacterBody body, Inventory inventory);

        public delegate void hook_GrantItem(orig_GrantItem orig, Controller self, CharacterBody body, Inventory inventory);

        public delegate void hook_GrantEquipment(orig_GrantEquipment orig, Controller self, CharacterBody body, Inventory inventory);

        public static event hook_GrantItem GrantItem;

        public static event hook_GrantEquipment GrantEquipment;

        /// <summary>
        /// Hooks are chained again at each grant here, whereas HookGen installs a detour on the
        /// game method as soon as a handler is added.
        /// </summary>
        internal static orig_GrantItem Hooked(orig_GrantItem orig)
        {
            return Wrap(GrantItem, orig, (hook, next) => (self, body, inventory) => hook(next, self, body, inventory));
        }

        internal static orig_GrantEquipment Hooked(orig_GrantEquipment orig)
        {
            return Wrap(GrantEquipment, orig, (hook, next) => (self, body, inventory) => hook(next, self, body, inventory));
        }

        private static TOrig Wrap<THook, TOrig>(THook hooks, TOrig orig, Func<THook, TOrig, TOrig> link) where THook : Delegate
        {
            foreach (Delegate hook in hooks?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                orig = link((THook)hook, orig);
            }
            return orig;
        }
    }
}
