// Stand-in for the game's RoR2 assembly.
using System.Collections.Generic;
using UnityEngine;
using Hooks = On.RoR2.GenericPickupController;

namespace RoR2
{
    public enum ItemIndex
    {
        None = -1,
        Syringe,
        EquipmentMagazine
    }

    public enum EquipmentIndex
    {
        None = -1,
        CommandMissile,
        Fruit,
        Blackhole
    }

    public static class EquipmentCatalog
    {
        /// <summary>
        /// Three fixed entries here, whereas the game builds its list when the catalog loads.
        /// </summary>
        public static readonly List<EquipmentIndex> allEquipment = new List<EquipmentIndex> { EquipmentIndex.CommandMissile, EquipmentIndex.Fruit, EquipmentIndex.Blackhole };
    }

    public class Run
    {
        public struct FixedTimeStamp
        {
        }
    }

    public struct EquipmentState
    {
        public EquipmentIndex equipmentIndex;
        public Run.FixedTimeStamp chargeFinishTime;
        public byte charges;

        public EquipmentState(EquipmentIndex equipmentIndex, Run.FixedTimeStamp chargeFinishTime, byte charges)
        {
            this.equipmentIndex = equipmentIndex;
            this.chargeFinishTime = chargeFinishTime;
            this.charges = charges;
        }
    }

    public struct PickupIndex
    {
        public ItemIndex itemIndex;
        public EquipmentIndex equipmentIndex;

        public PickupIndex(ItemIndex itemIndex)
        {
            this.itemIndex = itemIndex;
            equipmentIndex = EquipmentIndex.None;
        }

        public PickupIndex(EquipmentIndex equipmentIndex)
        {
            itemIndex = ItemIndex.None;
            this.equipmentIndex = equipmentIndex;
        }
    }

    public class Inventory
    {
        private readonly Dictionary<uint, EquipmentState> equipment = new Dictionary<uint, EquipmentState>();
        private readonly Dictionary<ItemIndex, int> items = new Dictionary<ItemIndex, int>();

        public uint activeEquipmentSlot { get; set; }

        public EquipmentIndex currentEquipmentIndex => GetEquipment(activeEquipmentSlot).equipmentIndex;

        public EquipmentState GetEquipment(uint slot)
        {
            return equipment.TryGetValue(slot, out EquipmentState state) ? state : new EquipmentState(EquipmentIndex.None, default(Run.FixedTimeStamp), 0);
        }

        public void SetEquipment(EquipmentState state, uint slot)
        {
            equipment[slot] = state;
        }

        public int GetItemCount(ItemIndex index)
        {
            items.TryGetValue(index, out int count);
            return count;
        }

        public void GiveItem(ItemIndex index)
        {
            items[index] = GetItemCount(index) + 1;
        }

        public void SetEquipmentIndex(EquipmentIndex index)
        {
            EquipmentState held = GetEquipment(activeEquipmentSlot);
            byte charges = held.equipmentIndex == EquipmentIndex.None ? (byte)1 : held.charges;
            SetEquipment(new EquipmentState(index, held.chargeFinishTime, charges), activeEquipmentSlot);
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        public Inventory inventory { get; } = new Inventory();
    }

    public class GenericPickupController : MonoBehaviour
    {
        public PickupIndex pickupIndex;

        /// <summary>
        /// There is no NetworkServer.active check here, whereas the game's AttemptGrant returns
        /// without granting on a client.
        /// </summary>
        public void AttemptGrant(CharacterBody body)
        {
            if (pickupIndex.equipmentIndex == EquipmentIndex.None)
            {
                Hooks.Hooked(new Hooks.orig_GrantItem(GrantItem))(this, body, body.inventory);
            }
            else
            {
                Hooks.Hooked(new Hooks.orig_GrantEquipment(GrantEquipment))(this, body, body.inventory);
            }
        }

        private static void GrantItem(GenericPickupController self, CharacterBody body, Inventory inventory)
        {
            inventory.GiveItem(self.pickupIndex.itemIndex);
            Destroy(self.gameObject);
        }

        private static void GrantEquipment(GenericPickupController self, CharacterBody body, Inventory inventory)
        {
            EquipmentIndex givenUp = inventory.currentEquipmentIndex;
            inventory.SetEquipmentIndex(self.pickupIndex.equipmentIndex);
            if (givenUp == EquipmentIndex.None)
            {
                Destroy(self.gameObject);
            }
            else
            {
                self.pickupIndex = new PickupIndex(givenUp);
            }
        }
    }
}
