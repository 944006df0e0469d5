/*
 * Runs checks on pieces that do not need a game session. These are the scene's own self-test
 * components, the dissolve material updater, the event bus, GameEvent equality and a JNI wrapper
 * for a Play Games class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games;
using EventSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SelfTests : GameTest
{
    [Fact]
    public void TheSceneSelfTestsReportPassed()
    {
        Launch();
        Assert.True(UnityEngine.Object.FindObjectOfType<NetworkTest>().Passed);
        Assert.True(UnityEngine.Object.FindObjectOfType<NewtonJsonTest>().Passed);
        Assert.True(UnityEngine.Object.FindObjectOfType<UnityJsonTest>().Passed);
    }

    [Fact]
    public void DissolveDrivesItsOwnMaterialsThresholdAndLeavesTheScenesMaterialAlone()
    {
        Scene.Load();
        var image = GameObject.Find("Dissolve").GetComponent<Image>();
        var original = image.material;
        Engine.Frame();
        // After one frame the image uses its own material instance instead of the one the scene
        // assigned.
        Assert.NotSame(original, image.material);
        Assert.Equal(0.5f, image.material.GetFloat("_Threshold"));
        image.GetComponent<DissolveUpdater>().threshold = 0.8f;
        Engine.Frame();
        Assert.Equal(0.8f, image.material.GetFloat("_Threshold"));
        // Threshold changes reach only that instance; the scene's material keeps its value of 0.
        Assert.Equal(0f, original.GetFloat("_Threshold"));
    }

    [Fact]
    public void EventsReachEachSubscriberOnceUntilUnsubscribed()
    {
        var got = new List<string>();
        EventSystem.EventHandler a = (e, s) => got.Add("a" + e.intParam + s);
        EventSystem.EventHandler c = (e, s) => got.Add("c" + e.intParam);
        EventSystem.EventHandler b = (e, s) => { got.Add("b" + e.intParam); EventManager.Unsubscribe("T", a); EventManager.Subscribe("T", c); };
        EventManager.Subscribe("T", a);
        // Subscribing the same handler twice still delivers each event to it once, as the single
        // "a1x" shows.
        EventManager.Subscribe("T", a);
        EventManager.Subscribe("T", b);
        // While handling this event, b removes a and adds c. Event 1 reaches only a and b, so a
        // subscription made during delivery does not receive the event being delivered.
        EventManager.Notify(new GameEvent("T", 1), "x");
        // No handler is subscribed to "U", so this adds nothing.
        EventManager.Notify(new GameEvent("U", 2), "x");
        // Order() sorts the entries, so the assertion does not depend on the order in which
        // handlers are called.
        Assert.Equal(new[] { "a1x", "b1" }, got.Order());
        EventManager.Notify(new GameEvent("T", 3), "x");
        // By event 3, a is gone and c is subscribed, so b and c each add one entry.
        Assert.Equal(new[] { "a1x", "b1", "b3", "c3" }, got.Order());
        EventManager.Unsubscribe(null, b);
        EventManager.UnsubscribeAll();
        EventManager.Notify(new GameEvent("T", 4), "x");
        // After UnsubscribeAll no handler runs, so the list keeps its four entries.
        Assert.Equal(4, got.Count);
    }

    [Fact]
    public void GameEventsAreEqualByTheirFieldsAndTheObjectByReference()
    {
        var list = new List<int>();
        var gameEvent = new GameEvent("T", 1, "x", list);
        Assert.Equal(gameEvent, new GameEvent("T", 1, "x", list));
        Assert.Equal(gameEvent, new GameEvent(gameEvent));
        // The object field is compared by reference, so an equal but separate list makes the
        // events unequal.
        Assert.NotEqual(gameEvent, new GameEvent("T", 1, "x", new List<int>()));
        Assert.NotEqual(gameEvent, new GameEvent("T", 2, "x", list));
        // Boxing 5 twice gives two different objects, so these events are unequal even though
        // their values match.
        Assert.NotEqual(new GameEvent("T", (object)5), new GameEvent("T", (object)5));
        Assert.False(gameEvent.Equals(null));
    }

    [Fact]
    public void TheJniWrapperWrapsAPointerOrCreatesItsJavaClassWithTheClient()
    {
        // The pointer constructor only stores the pointer it is given.
        Assert.Equal(new IntPtr(42), new Games_BaseGamesApiMethodImpl<Result>(new IntPtr(42)).RawObject);
        var client = new GoogleApiClient(new IntPtr(7));
        var created = new Games_BaseGamesApiMethodImpl<Result>(client);
        Assert.Equal("com/google/android/gms/games/Games$BaseGamesApiMethodImpl", created.ClassName);
        // The client constructor records the Java class name and passes the client as the only
        // constructor argument.
        Assert.Same(client, Assert.Single(created.Args));
    }
}
