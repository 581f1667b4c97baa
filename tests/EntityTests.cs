/*
 * Drives the sample level's map entities through simulated frames and checks their motion, state
 * flags, on-screen messages and console output. Most tests rebuild the scene with Play.Load and
 * fetch a component by its brush object's name with Play.Brush. They then act on it directly or by
 * moving the player, advance time with Play.Run and compare positions with Play.Near, which allows
 * 0.01 per axis. Play.Message reads the text of the scene's ShowMessage object, so each check sees
 * only the latest message.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class EntityTests
{
    /// <summary>
    /// Several entities share the target name btn; Single picks the one light among them and throws
    /// if there is none or more than one.
    /// </summary>
    static MapEntity TargetLight()
    {
        return MapEntity.FindEntityWithTargetName("btn").Single(e => e.info.classnameEnum == MapEntity.EntityClassName.light);
    }

    [Fact]
    public void SlidingDoorOpensWaitsAndCloses()
    {
        Play.Load();
        EntityDoor door = Play.Brush<EntityDoor>("entity4_brush0");
        Vector3 closed = door.transform.position;

        // Play.Run steps FrameTime at a time until the summed time reaches the given seconds.
        // After 1.4 s the door has slid four units along negative z and is waiting; a further 2.5
        // s brings it back to where it started, closed.
        door.OpenActionByPlayer();
        Play.Run(1.4f);
        Play.Near(closed + new Vector3(0, 0, -4), door.transform.position);
        Assert.True(door.isWaiting);
        Play.Run(2.5f);
        Play.Near(closed, door.transform.position);
        Assert.True(door.isClosed);

        // This door carries a message. Opening it by the player only shows that message: a second
        // later it has not moved from where it was placed.
        EntityDoor doorWithMessage = Play.Brush<EntityDoor>("entity5_brush0");
        Vector3 placed = doorWithMessage.transform.position;
        doorWithMessage.OpenActionByPlayer();
        Play.Run(1);
        Assert.Equal("This door opens from elsewhere", Play.Message);
        Play.Near(placed, doorWithMessage.transform.position);
    }

    [Fact]
    public void DoorThatStartsOpenClosesAtOnceAndOpensBack()
    {
        Host.ClearScene();
        // The door is built without a map, at the origin. With spawnflags 1, the first frame moves
        // it by maxdistance to (0, 0, 2) and counts that as closed. Opening then brings it back to
        // the origin within 0.1 s, where wait -1 leaves it blocked instead of waiting to return.
        EntityDoor door = new GameObject("door").AddComponent<EntityDoor>();
        door.info.spawnflags = 1;
        door.info.maxdistance = 2;
        door.info.wait = -1;

        Host.RunFrame(SampleScene.FrameTime);
        Play.Near(new Vector3(0, 0, 2), door.transform.position);
        Assert.True(door.isClosed);
        door.OpenActionByPlayer();
        Play.Run(0.1f);
        Play.Near(Vector3.zero, door.transform.position);
        Assert.True(door.isBlocked);
    }

    [Fact]
    public void HingedDoorSwingsOpenAndBackAndTellsWhenLocked()
    {
        Play.Load();
        DoorOrdinary door = Play.Brush<DoorOrdinary>("entity14_brush0");
        Play.Near(new Vector3(0, 0, -9.4375f), door.transform.position);

        // TriggerIt toggles the hinged door. After 1.1 s the first call has swung it to a yaw of
        // 90 degrees and the second back to 0; the modulo accepts 360 as well as 0.
        door.TriggerIt();
        Play.Run(1.1f);
        Assert.True(door.isOpened);
        Assert.Equal(90, door.transform.eulerAngles.y, 2);
        door.TriggerIt();
        Play.Run(1.1f);
        Assert.False(door.isOpened);
        Assert.Equal(0, door.transform.eulerAngles.y % 360, 2);

        // A locked door only shows its message when triggered and does not start moving, which is
        // visible at once with no frames run.
        door.isLocked = true;
        door.TriggerIt();
        Assert.Equal("This door is locked", Play.Message);
        Assert.False(door.isMoving);
    }

    [Fact]
    public void ButtonActivatesItsTargetsAndReturnsAfterItsWait()
    {
        Play.Load();
        EntityButton button = Play.Brush<EntityButton>("entity6_brush0");
        Vector3 unpressed = button.transform.position;

        // A single press moves the button 0.125 along negative x and fires every entity named btn:
        // the light comes on, the counter reports one to go, the first sliding door starts
        // opening, and the platform's activation goes to the console that Play.Log captures.
        string log = Play.Log(() => button.PressActionByPlayer());
        Play.Near(unpressed + new Vector3(-0.125f, 0, 0), button.transform.position);
        Assert.True(TargetLight().GetComponent<Light>().enabled);
        Assert.Equal("Only 1 to go...", Play.Message);
        Assert.True(Play.Brush<EntityDoor>("entity4_brush0").isOpening);
        Assert.Contains("Platform entity8_brush0 Activated!", log);

        button.PressActionByPlayer();
        Assert.Equal(1, Play.Brush<EntityTriggerCounter>("entity7_brush0").info.count);
        // No time passes between the two presses, so the second acts on a button that has not yet
        // returned; 1.1 s later it is back at its start.
        Play.Run(1.1f);
        Play.Near(unpressed, button.transform.position);
    }

    [Fact]
    public void PlatformTakesItsDirectionAndLogsActivation()
    {
        Play.Load();
        EntityPlatform platform = Play.Brush<EntityPlatform>("entity8_brush0");

        // moveWay is the platform's direction of travel, here straight up along y.
        Play.Near(new Vector3(0, 1, 0), platform.moveWay);
        Assert.Contains("Platform entity8_brush0 Activated!", Play.Log(() => platform.ActivateBy()));
    }

    [Fact]
    public void TeleportMovesThePlayerToItsDestinationAndTurnsIt()
    {
        Play.Load();
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        // This point lies in the teleport trigger. One frame later the player stands eight units
        // further along z, and the mouse look target rotation has yawed 90 degrees, so the view
        // turns with the move.
        player.transform.position = new Vector3(0, 1.25f, 4);
        Host.RunFrame(SampleScene.FrameTime);

        Play.Near(new Vector3(0, 1.25f, 12), player.transform.position);
        Assert.Equal(Quaternion.Euler(0, 90, 0), player.GetComponent<FirstPersonController>().m_MouseLook.m_CharacterTargetRot);
    }

    [Fact]
    public void OnceTriggerFiresItsTargetsAndGoesWhileMultipleStays()
    {
        Play.Load();
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        // Entering the once trigger at x = -4 fires its targets in that same frame. Afterwards
        // entity9_brush0 is gone from the scene, so it cannot fire again.
        player.transform.position = new Vector3(-4, 1.25f, 0);
        Host.RunFrame(SampleScene.FrameTime);
        // The counter it targets speaks after the trigger's own message.
        Assert.Equal("Only 1 to go...", Play.Message);
        Assert.Empty(MapEntity.FindEntityWithTargetName("junk"));
        Assert.True(TargetLight().GetComponent<Light>().enabled);
        Assert.True(Play.Brush<EntityDoor>("entity4_brush0").isOpening);
        Assert.Null(GameObject.Find("entity9_brush0"));

        // The trigger at x = 4 shows its message on entry but its object stays in the scene, so
        // later entries can fire it again.
        player.transform.position = new Vector3(4, 1.25f, 0);
        Host.RunFrame(SampleScene.FrameTime);
        Assert.Equal("Someone is watching", Play.Message);
        Assert.NotNull(GameObject.Find("entity10_brush0"));
    }

    [Fact]
    public void CounterCompletesAndOpensItsTargetDoor()
    {
        Play.Load();
        EntityTriggerCounter counter = Play.Brush<EntityTriggerCounter>("entity7_brush0");
        EntityDoor door = Play.Brush<EntityDoor>("entity5_brush0");
        Vector3 closed = door.transform.position;

        // The counter needs two counts. The first only reports the one remaining and leaves the
        // target door closed. The second completes the sequence, and within two seconds the door
        // slides four units along x and stays blocked there.
        counter.DoCount();
        Assert.Equal("Only 1 to go...", Play.Message);
        Assert.True(door.isClosed);
        counter.DoCount();
        Assert.Equal("Sequence completed!", Play.Message);
        Play.Run(2);
        Play.Near(closed + new Vector3(4, 0, 0), door.transform.position);
        Assert.True(door.isBlocked);
    }
}
