/*
 * Checks how the player is placed at the map spawn, how long messages stay on screen, how entities
 * are found by target name or entity number, and how water sets the player's underwater flag. Two
 * tests build a minimal scene by hand after Host.ClearScene. The rest load the sample level and
 * drive it with single frames or Play.Run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void PlayerIsPutAtTheSpawnOfTheMap()
    {
        Host.ClearScene();
        GameObject player = new GameObject("Player");
        player.tag = "Player";
        InstantiateEntities instantiate = new GameObject("Loader").AddComponent<InstantiateEntities>();
        instantiate.playerSpawnPrefab = new GameObject("PlayerSpawnPrefab");
        LoadObj.MapEntityClass spawn = new LoadObj.MapEntityClass("1", 32);
        spawn.SetProperty("classname", "info_player_start");
        spawn.SetProperty("origin", "64 128 32");
        // One frame after the spawn is created, the map origin 64 128 32 has become (-2, 1, -4).
        // Each coordinate is divided by 32, the third becomes height, and the first two land
        // negated on x and z.
        instantiate.CreateAllEntityes(new List<LoadObj.MapEntityClass> { spawn }, new GameObject("EntityRoot").transform);

        Host.RunFrame(SampleScene.FrameTime);

        Play.Near(new Vector3(-2, 1, -4), player.transform.position);
    }

    [Fact]
    public void MessageIsClearedTwoSecondsAfterTheLastOne()
    {
        Host.ClearScene();
        // With no ShowMessage object in the scene, showing a message does nothing and throws
        // nothing.
        MapEntity.ShowThisMessage("no UI in the scene: nothing happens");
        GameObject ui = new GameObject("MessageText");
        ui.AddComponent<Text>();
        ui.AddComponent<ShowMessage>();

        MapEntity.ShowThisMessage("first");
        Assert.Equal("first", Play.Message);
        // The two-second timer restarts with each message. second, shown at 1.5 s, is still on
        // screen 1.5 s later and is cleared once 2.1 s have passed since it was set.
        Play.Run(1.5f);
        MapEntity.ShowThisMessage("second");
        Play.Run(1.5f);
        Assert.Equal("second", Play.Message);
        Play.Run(0.6f);
        Assert.Equal(string.Empty, Play.Message);
    }

    [Fact]
    public void EntitiesAreFoundByTargetNameAndNumber()
    {
        Play.Load();

        Assert.Equal(new[] { MapEntity.EntityClassName.light, MapEntity.EntityClassName.trigger_counter, MapEntity.EntityClassName.func_door, MapEntity.EntityClassName.func_plat },
            MapEntity.FindEntityWithTargetName("btn").Select(e => e.info.classnameEnum).OrderBy(c => c));
        Assert.Empty(MapEntity.FindEntityWithTargetName(string.Empty));
        Assert.Equal("This door opens from elsewhere", MapEntity.FindEntityWithEntityNumber("5").Single().info.message);
    }

    [Fact]
    public void PlayerDetectorInWaterMakesThePlayerUnderWater()
    {
        Play.Load();
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        PlayerFunctions playerFunctions = player.GetComponent<PlayerFunctions>();

        // This point lies inside the water brush, so one frame sets isUnderWater and shows the
        // entry message.
        player.transform.position = new Vector3(-11, 1.25f, -11);
        Host.RunFrame(SampleScene.FrameTime);
        Assert.True(playerFunctions.isUnderWater);
        Assert.Equal("Player entered to water!", Play.Message);

        // The flag is set again on the next frame while the player stays inside, not only on
        // entry.
        playerFunctions.isUnderWater = false;
        Host.RunFrame(SampleScene.FrameTime);
        Assert.True(playerFunctions.isUnderWater);

        // Leaving to the origin clears the flag and shows the exit message.
        player.transform.position = new Vector3(0, 1.25f, 0);
        Host.RunFrame(SampleScene.FrameTime);
        Assert.False(playerFunctions.isUnderWater);
        Assert.Equal("Player EXIT from water!", Play.Message);
    }
}
