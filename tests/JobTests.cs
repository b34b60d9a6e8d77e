/*
 * xUnit tests that drive the StackingGear hooks through the stubs: Touch grants one pickup, and
 * Charges grants several and then reads slot 0. Each test builds a fresh CharacterBody and so a
 * fresh Inventory, which is the key the tests look up in playerEquipmentCharges. Meanwhile step
 * and NetworkServer.active stay shared across tests, which is why most tests set the flag first.
 */
using BepInEx;
using RoR2;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static RoR2.EquipmentIndex;
using static StackingGear.StackingGear;

public class JobTests
{
    static float step;

    /// <summary>
    /// Runs once per test run, so Awake runs once even though xUnit creates a new JobTests for
    /// every test.
    /// </summary>
    static JobTests()
    {
        System.Type type = typeof(StackingGear.StackingGear).Assembly.GetTypes().Single(t => t.IsDefined(typeof(BepInPlugin), false));
        type.GetMethod("Awake").Invoke(System.Activator.CreateInstance(type), null);
    }

    static GenericPickupController Touch(CharacterBody body, PickupIndex pickupIndex)
    {
        GenericPickupController pickup = new GenericPickupController { pickupIndex = pickupIndex };
        // step only grows, so body and pickup share a fresh x and every earlier pickup is at least
        // 1 away.
        pickup.transform.position = body.transform.position = new Vector3 { x = ++step };
        pickup.AttemptGrant(body);
        return pickup;
    }

    /// <summary>
    /// Reads slot 0 whatever activeEquipmentSlot is.
    /// </summary>
    static byte Charges(CharacterBody body, params EquipmentIndex[] pickups)
    {
        foreach (EquipmentIndex index in pickups)
        {
            Touch(body, new PickupIndex(index));
        }
        return body.inventory.GetEquipment(0).charges;
    }

    [Fact]
    public void LoadHooksTheItemGrant()
    {
        CharacterBody body = new CharacterBody();
        Touch(body, new PickupIndex(ItemIndex.Syringe));
        Assert.True(playerEquipmentCharges.ContainsKey(body.inventory));
    }

    [Fact]
    public void StackAddsChargeAndRemovesThePickupTouched()
    {
        NetworkServer.active = true;
        CharacterBody body = new CharacterBody();
        // Left at x = 0, so it stays farther from the body than the pickup touched next.
        GenericPickupController fartherOff = new GenericPickupController();
        Charges(body, Fruit);
        GenericPickupController touched = Touch(body, new PickupIndex(Fruit));
        Assert.Equal(2, Charges(body));
        Object[] onGround = Object.FindObjectsOfType(typeof(GenericPickupController));
        Assert.DoesNotContain(touched, onGround);
        Assert.Contains(fartherOff, onGround);
    }

    [Fact]
    public void SwapBringsBackTheGivenUpCharges()
    {
        NetworkServer.active = true;
        CharacterBody body = new CharacterBody();
        Touch(body, new PickupIndex(ItemIndex.EquipmentMagazine));
        // Expects two Fruits to reach 3 with one EquipmentMagazine held, and Fruit to have 3 again
        // after a swap to Blackhole and back.
        Assert.Equal(3, Charges(body, Fruit, Fruit));
        Assert.Equal(2, Charges(body, Blackhole));
        Assert.Equal(3, Charges(body, Fruit, Blackhole, Fruit));
    }

    [Fact]
    public void ItemPickupRecordsTheHeldSpares()
    {
        NetworkServer.active = true;
        CharacterBody body = new CharacterBody();
        Charges(body, Fruit, Fruit, Fruit);
        Touch(body, new PickupIndex(ItemIndex.EquipmentMagazine));
        Touch(body, new PickupIndex(ItemIndex.EquipmentMagazine));
        Assert.Equal(3, Charges(body));
        Assert.Equal(0, playerEquipmentCharges[body.inventory][Fruit]);
        // Charges below still reads slot 0, so slot 1 is read directly afterwards.
        body.inventory.activeEquipmentSlot = 1;
        Charges(body, Blackhole, Blackhole, Blackhole);
        Touch(body, new PickupIndex(ItemIndex.Syringe));
        Assert.Equal(5, body.inventory.GetEquipment(1).charges);
    }

    [Fact]
    public void IsEquipmentOnlyForCatalogEquipment()
    {
        Assert.True(IsEquipment(Blackhole));
        Assert.False(IsEquipment(None));
    }

    [Fact]
    public void ClientAddsNoCharge()
    {
        // Other tests leave this static flag on; without the server, two Fruits give the single
        // charge the stub's own swap keeps.
        NetworkServer.active = false;
        Assert.Equal(1, Charges(new CharacterBody(), Fruit, Fruit));
    }
}
