/*
 * Lets equipment keep extra charges per inventory by hooking two pickup-granting methods of
 * GenericPickupController when the plugin starts. Both hooks share one static map from inventory
 * to equipment index to stored extra charges. The held equipment's charges, minus one and minus
 * the EquipmentMagazine count, are stored, and the slot is then rewritten as one plus the magazine
 * count plus whatever is stored for the equipment in that slot. Picking up equipment identical to
 * the held one instead adds a charge and destroys the nearest pickup object.
 */
using BepInEx;
using RoR2;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace StackingGear
{
    [BepInPlugin("com.obravan.stackinggear", "Stacking Gear", "1.1.2")]
    public class StackingGear : BaseUnityPlugin
    {
        /// <summary>
        /// Shared by both hooks and keyed by Inventory reference; entries are created on each
        /// grant, and the shown code never removes an inventory.
        /// </summary>
        public static Dictionary<Inventory, Dictionary<EquipmentIndex, byte>> playerEquipmentCharges = new Dictionary<Inventory, Dictionary<EquipmentIndex, byte>>();


        /// <summary>
        /// Unity calls Awake when the plugin loads, and the hooks registered here stay attached for
        /// the session.
        /// </summary>
        public void Awake()
        {


            On.RoR2.GenericPickupController.GrantItem += (orig, self, body, inventory) =>
            {
                // The original grant runs first, so the magazine count read below already includes
                // the item just picked up.
                orig(self, body, inventory);
                if (!playerEquipmentCharges.ContainsKey(inventory))
                {
                    playerEquipmentCharges.Add(inventory, new Dictionary<EquipmentIndex, byte>());
                }

                uint oldSlotIndex = inventory.activeEquipmentSlot;

                EquipmentIndex heldIndex = inventory.currentEquipmentIndex;

                EquipmentState equipment = inventory.GetEquipment(oldSlotIndex);

                byte charge = equipment.charges;

                if (!playerEquipmentCharges[inventory].ContainsKey(heldIndex))
                {
                    // The stored value is the charges beyond the base of one plus one per
                    // magazine; with 4 charges and 2 magazines it is 1. The Remove then Add in the
                    // other branch just overwrites the entry.
                    playerEquipmentCharges[inventory].Add(heldIndex, (byte)((charge - inventory.GetItemCount(ItemIndex.EquipmentMagazine)) - 1));
                }
                else
                {
                    playerEquipmentCharges[inventory].Remove(heldIndex);
                    playerEquipmentCharges[inventory].Add(heldIndex, (byte)((charge - inventory.GetItemCount(ItemIndex.EquipmentMagazine)) - 1));
                }

                byte cachedCharges = 0;

                // When the slot holds the equipment just stored, this lookup finds that value, so
                // 4 charges with 2 magazines is written back as 1 + 2 + 1 = 4.
                if (playerEquipmentCharges[inventory].TryGetValue(equipment.equipmentIndex, out cachedCharges))
                {
                    charge = (byte)(1 + inventory.GetItemCount(ItemIndex.EquipmentMagazine) + cachedCharges);
                }
                else
                {
                    charge = (byte)(1 + inventory.GetItemCount(ItemIndex.EquipmentMagazine));
                }



                inventory.SetEquipment(new EquipmentState(equipment.equipmentIndex, equipment.chargeFinishTime, charge), oldSlotIndex);

            };

            On.RoR2.GenericPickupController.GrantEquipment += (orig, self, body, inventory) =>
            {
                // The pickup index and the slot's equipment and charges are read before orig,
                // because the original grant replaces the slot's equipment.
                EquipmentIndex pickupIndex = self.pickupIndex.equipmentIndex;

                uint oldSlotIndex = inventory.activeEquipmentSlot;

                EquipmentIndex heldIndex = inventory.currentEquipmentIndex;

                byte heldCharges = inventory.GetEquipment(oldSlotIndex).charges;

                orig(self, body, inventory);

                if (!playerEquipmentCharges.ContainsKey(inventory))
                {
                    playerEquipmentCharges.Add(inventory, new Dictionary<EquipmentIndex, byte>());
                }

                // Only the server changes charges; on clients the original grant is the only
                // effect.
                if (NetworkServer.active && IsValidEquipmentPickup(self.pickupIndex))
                {
                    // For the same equipment as held, one charge is added and a pickup object is
                    // removed instead of swapping.
                    if (heldIndex == pickupIndex)
                    {
                        EquipmentState equipment = inventory.GetEquipment(oldSlotIndex);

                        byte charge = equipment.charges;

                        charge++;

                        inventory.SetEquipment(new EquipmentState(pickupIndex, equipment.chargeFinishTime, charge), oldSlotIndex);

                        // Searches every pickup controller for the one closest to the body by
                        // squared distance, which ranks them the same way true distance does; if
                        // the array is empty, the pickup being granted is destroyed.
                        GenericPickupController[] objects = FindObjectsOfType(typeof(GenericPickupController)) as GenericPickupController[];
                        float distance = float.MaxValue;

                        GenericPickupController nearestObject = self;

                        for (int i = 0; i < objects.Length; i++)
                        {
                            Vector3 diff = body.transform.position - objects[i].transform.position;
                            float curDistance = diff.sqrMagnitude;
                            if (curDistance < distance)
                            {
                                distance = curDistance;
                                nearestObject = objects[i];
                            }
                        }

                        UnityEngine.Object.Destroy(nearestObject.gameObject);
                        return;
                    }

                    // After orig this is the newly granted equipment, so the old equipment's
                    // charges are saved first and the new one's saved charges are restored.
                    EquipmentState equipment2 = inventory.GetEquipment(oldSlotIndex);

                    byte charge2;

                    if (!playerEquipmentCharges[inventory].ContainsKey(heldIndex))
                    {
                        playerEquipmentCharges[inventory].Add(heldIndex, (byte)((heldCharges - inventory.GetItemCount(ItemIndex.EquipmentMagazine)) - 1));
                    }
                    else
                    {
                        playerEquipmentCharges[inventory].Remove(heldIndex);
                        playerEquipmentCharges[inventory].Add(heldIndex, (byte)((heldCharges - inventory.GetItemCount(ItemIndex.EquipmentMagazine)) - 1));
                    }

                    byte cachedCharges = 0;

                    if (playerEquipmentCharges[inventory].TryGetValue(equipment2.equipmentIndex, out cachedCharges))
                    {
                        // Example: swapping away A with 3 charges and 1 magazine stores A as 1;
                        // picking up B whose stored value is 2 gives B 1 + 1 + 2 = 4 charges.
                        charge2 = (byte)(1 + inventory.GetItemCount(ItemIndex.EquipmentMagazine) + cachedCharges);
                    } else
                    {
                        // Equipment with no stored value gets only the base charge count.
                        charge2 = (byte)(1 + inventory.GetItemCount(ItemIndex.EquipmentMagazine));
                    }

                    inventory.SetEquipment(new EquipmentState(equipment2.equipmentIndex, equipment2.chargeFinishTime, charge2), oldSlotIndex);
                }

            };
        }


        /// <summary>
        /// An equipment pickup counts as valid when its equipment index appears in
        /// EquipmentCatalog.allEquipment.
        /// </summary>
        private static bool IsValidEquipmentPickup(PickupIndex pickup)
        {
            return IsEquipment(pickup.equipmentIndex);
        }

        public static bool IsEquipment(EquipmentIndex index)
        {
            return EquipmentCatalog.allEquipment.Contains(index);
        }


    }
}
