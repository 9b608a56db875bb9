/*
 * Checks the SDK wrapper and the level editor's rotation helpers. SDK calls only queue their
 * callbacks, and nothing runs until a later frame drains the queue; purchases fail or return
 * nothing unless the Java side's Paid flag is set. The editor test chains three turns on one
 * block, so each assertion depends on the state left by the previous one.
 */
using System.Collections.Generic;
using System.Threading;
using com.brirevio.sdk;
using UnityEngine;
using Xunit;

public class SdkAndEditorTests : GameTest
{
    [Fact]
    public void Sdk_callbacks_run_on_a_later_update_through_the_queue_and_billing_is_unpaid_unless_set()
    {
        Start();
        BrirevioSDK sdk = BrirevioSDK.GetInstance();
        List<string> calls = new List<string>();
        List<PurchaseInfo> purchases = null;
        IConsumeListener consumed = new IConsumeListener(() => calls.Add("consumed"), m => calls.Add("not consumed"));

        sdk.Pay("p1", "u1", new IPayListener(r => calls.Add("paid " + r.productId), m => calls.Add("pay failed")));
        sdk.QueryInventory("u1", new IQueryListener(p => purchases = p, m => calls.Add("query failed")));
        sdk.ConsumePurchase("p1", "o1", consumed);
        sdk.RewardedVideoAd(new IAdsListener(() => calls.Add("loaded"), () => calls.Add("complete")));
        // Nothing runs during the calls themselves; every callback waits for Host.Frame.
        Assert.Empty(calls);
        Assert.Null(purchases);
        Host.Frame();
        // Unpaid billing fails the pay and consume calls, while the query succeeds with an empty
        // list, and the rewarded video reports loaded and then complete.
        Assert.Equal(new[] { "pay failed", "not consumed", "loaded", "complete" }, calls);
        Assert.Empty(purchases);

        Java.com.brirevio.sdk.BrirevioSDK.Paid = true;
        calls.Clear();
        sdk.Pay("p1", "u1", new IPayListener(r => calls.Add("paid " + r.productId + " " + r.cpOrderId), m => calls.Add("pay failed")));
        sdk.QueryInventory("u1", new IQueryListener(p => purchases = p, m => calls.Add("query failed")));
        Host.Frame();
        PurchaseInfo bought = Assert.Single(purchases);
        // When paid, the query returns one inapp purchase with these fields, and consuming it
        // succeeds.
        Assert.Equal(("inapp", "cp-product", "product", ""), (bought.itemType, bought.cpOrderId, bought.productId, bought.extension));
        sdk.ConsumePurchase(bought, consumed);
        Host.Frame();
        Assert.Equal(new[] { "paid p1 cp-p1", "consumed" }, calls);

        // Java calls the listeners from its own thread while Update drains the queue.
        int ran = 0;
        Thread java = new Thread(() => { for (int i = 0; i < 20000; i++) sdk.RewardedVideoAd(new IAdsListener(() => ran++, () => ran++)); });
        java.Start();
        while (java.IsAlive) Host.Frame();
        Host.Frame();
        Assert.Equal(40000, ran);
    }

    [Fact]
    public void The_level_editors_turns_happen_at_once_and_carry_sides_patterns_and_pins()
    {
        PlayerPrefs.SetInt("currentLevel", 2);
        Start();
        ElementManager block = Find<ElementManager>("D");
        Vector3 pin = block.GetComponentInChildren<PinManager>().transform.position;

        // The editor's turn happens at once instead of being animated, with the same sides,
        // pattern 6 and unmoved pin as a tapped rotator.
        block.RotateEditor();
        Assert.Equal(new[] { Direction.Right, Direction.Left, Direction.Up, Direction.Down },
            System.Array.ConvertAll(block.GetWallManagers(), w => w.side));
        Assert.Equal(("6", pin, 270f), (block.GetPatternCheckers()[0].patternNumber,
            block.GetComponentInChildren<PinManager>().transform.position, block.transform.eulerAngles.z));
        Assert.Same(block.GetComponentInChildren<CorridorManager>().transform, block.GetComponentInChildren<PinManager>().transform.parent);

        Transform mesh = block.GetComponentInChildren<PinManager>().transform.Find("Mesh");
        float meshAngle = mesh.localEulerAngles.z;
        GameObject board = new GameObject("Board");
        // Turning the whole board moves the block's first wall to Down, advances pattern 6 to 7
        // and adds 270 to the pin mesh's angle, modulo 360.
        board.AddComponent<RotateAll>().Rotate();
        Assert.Equal(270, board.transform.eulerAngles.z);
        Assert.Equal(Direction.Down, block.GetWallManagers()[0].side);
        Assert.Equal("7", block.GetPatternCheckers()[0].patternNumber);
        Assert.Equal((meshAngle + 270) % 360, mesh.localEulerAngles.z);

        block.gameObject.AddComponent<RotatingWall>().RotateEditor();
        // From 270, a further 270 gives 180, and pattern 7 advances to 8.
        Assert.Equal(("8", 180f), (block.GetPatternCheckers()[0].patternNumber, block.transform.eulerAngles.z));
    }

    [Fact]
    public void SimpleRotator_turns_its_object_about_the_worlds_up_axis_at_its_speed()
    {
        Start();
        GameObject spinner = new GameObject("Spinner");
        spinner.AddComponent<SimpleRotator>().speed = 30;
        Host.Run(2);
        // A speed of 30 over Host.Run(2) gives 60 degrees about y.
        Assert.Equal(new Vector3(0, 60, 0), spinner.transform.eulerAngles);
    }
}
