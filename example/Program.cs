/*
 * Loads the StackingGear plugin by reflection and turns the server flag on. It then grants each
 * command-line argument to one character as a pickup and prints the active equipment, its charges,
 * and the pickups still on the ground, which include those left by earlier arguments.
 */
using BepInEx;
using RoR2;
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;

// Single throws unless exactly one type carries BepInPlugin.
Type pluginType = typeof(StackingGear.StackingGear).Assembly.GetTypes().Single(type => type.IsDefined(typeof(BepInPlugin)));
BepInPlugin plugin = pluginType.GetCustomAttribute<BepInPlugin>();
Console.WriteLine($"Loaded {plugin.Name} {plugin.Version}");
pluginType.GetMethod("Awake").Invoke(Activator.CreateInstance(pluginType), null);

NetworkServer.active = true;
Console.WriteLine("Hosting");
CharacterBody body = new CharacterBody();
float step = 0;
foreach (string name in args)
{
    // Matching is by name and is case-sensitive, so None counts as an item and a number is
    // skipped.
    bool isItem = Enum.IsDefined(typeof(ItemIndex), name);
    if (!isItem && !Enum.IsDefined(typeof(EquipmentIndex), name))
    {
        Console.WriteLine($"{name}: neither an item nor an equipment, skipped");
        continue;
    }
    GenericPickupController pickup = new GenericPickupController();
    pickup.pickupIndex = isItem ? new PickupIndex(Enum.Parse<ItemIndex>(name)) : new PickupIndex(Enum.Parse<EquipmentIndex>(name));
    pickup.transform.position = body.transform.position = new Vector3 { x = ++step };
    pickup.AttemptGrant(body);
    EquipmentState held = body.inventory.GetEquipment(body.inventory.activeEquipmentSlot);
    int onGround = UnityEngine.Object.FindObjectsOfType(typeof(GenericPickupController)).Length;
    Console.WriteLine($"{name}: holding {held.equipmentIndex} with {held.charges} charges, {onGround} pickups on the ground");
}
