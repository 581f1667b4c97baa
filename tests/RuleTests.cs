/*
 * Checks how map entity properties are parsed into entity info and which way doors, buttons and
 * platforms move when their angle is 45.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void SetPropertyTurnsMapAnglesIntoYawsAndCodesAndStripsQuotes()
    {
        LoadObj.MapEntityClass entity = new LoadObj.MapEntityClass("1", 32);
        // Each map angle a becomes the yaw -90 - a, wrapped into (-180, 180]. For example, 90
        // gives -180, shown as 180; 180 gives -270 + 360 = 90; and 270 gives -360 + 360 = 0. By
        // the same rule, -1 gives -89 and -2 gives -88.
        float[] yaws = new[] { "0", "90", "180", "270", "-1", "-2" }.Select(a =>
        {
            entity.SetProperty("angle", a);
            return entity.info.angle;
        }).ToArray();

        Assert.Equal(new float[] { -90, 180, 90, 0, -89, -88 }, yaws);
        // Quotes around both key and value are stripped before the class name is matched.
        entity.SetProperty("\"classname\"", "\"func_door\"");
        Assert.Equal(MapEntity.EntityClassName.func_door, entity.info.classnameEnum);
        entity.SetProperty("pivotatmax", "2");
        Assert.False(entity.info.pivotAtMax);
    }

    [Fact]
    public void ClassNamesMapToTheirKindAndUnknownOnesToUnknown()
    {
        LoadObj.MapEntityClass entity = new LoadObj.MapEntityClass("1", 32);

        // Several class names can map to one kind, as item_weapon does to item_spikes. A name with
        // no kind, such as func_wall, gives unknown rather than an error.
        Assert.Equal(MapEntity.EntityClassName.item_spikes, entity.ParseClassName("item_weapon"));
        Assert.Equal(MapEntity.EntityClassName.door, entity.ParseClassName("door"));
        Assert.Equal(MapEntity.EntityClassName.unknown, entity.ParseClassName("func_wall"));
    }

    [Fact]
    public void UnknownAngleMovesDoorsAndButtonsDownAndPlatformsUp()
    {
        Host.ClearScene();
        EntityDoor door = new GameObject("door").AddComponent<EntityDoor>();
        EntityButton button = new GameObject("button").AddComponent<EntityButton>();
        EntityPlatform platform = new GameObject("platform").AddComponent<EntityPlatform>();
        foreach (MapEntity entity in new MapEntity[] { door, button, platform })
        {
            entity.info.angle = 45;
        }
        Host.RunFrame(SampleScene.FrameTime);

        // With angle 45, doors and buttons move straight down and platforms up. After two seconds
        // the door has travelled 160 units and the button 4.
        door.OpenActionByPlayer();
        button.PressActionByPlayer();
        Play.Run(2);
        Play.Near(new Vector3(0, -160, 0), door.transform.position);
        Play.Near(new Vector3(0, -4, 0), button.transform.position);
        Play.Near(new Vector3(0, 1, 0), platform.moveWay);
    }
}
