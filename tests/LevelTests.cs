/*
 * Checks what loading the sample level builds: world brushes and entity objects under their roots,
 * one submesh and material per texture, colliders chosen by brush kind, one object per entity
 * class, and material files made from a texture folder. Most tests start from Play.Load, which
 * clears the scene, builds it and runs one frame. The material test builds its own scene instead
 * and removes the folder it writes in a finally block. Play.Log captures console output during
 * loading so logged lines can be checked.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class LevelTests
{
    [Fact]
    public void LevelLoadsBrushesWithTheirMaterialsAndColliders()
    {
        LoadObj loader = Play.Load();
        // The level was already loaded once by Play.Load. After this second load, the level root
        // holds just the two world brushes and the entity root ten entity objects, so a repeated
        // load leaves no duplicates behind.
        loader.LoadLevel(SampleScene.SampleLevel);

        Assert.Equal(new[] { "entity0_brush0", "entity0_brush1" }, loader.levelRoot.transform.Cast<Transform>().Select(t => t.gameObject.name));
        Assert.Equal(10, loader.entityRoot.transform.Cast<Transform>().Count(t => t.gameObject.name.StartsWith("entity")));
        Assert.Equal("AllQuakeMaterials", loader.materials.materialsFolder);
        // The floor's top face comes last in the map but its texture sorts first.
        GameObject floor = GameObject.Find("entity0_brush0");
        // The floor mesh has one submesh per texture, in sorted texture order: 6 indices for
        // floor1 (the top face's two triangles) and 30 for wall1 (five faces of two triangles
        // each).
        Mesh mesh = floor.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(new uint[] { 6, 30 }, new[] { mesh.GetIndexCount(0), mesh.GetIndexCount(1) });
        // Unity instance materials carry a suffix after a space, so only the first word of each
        // name is compared.
        Assert.Equal(new[] { "floor1", "wall1" }, floor.GetComponent<MeshRenderer>().sharedMaterials.Select(m => m.name.Split(" ")[0]));
        // 24 UVs per channel means six faces with four vertices each, no vertex shared between
        // faces.
        Assert.Equal(24, mesh.uv.Length);
        Assert.Equal(24, mesh.uv2.Length);
        Assert.NotNull(floor.GetComponent<MeshCollider>());
        GameObject water = GameObject.Find("entity0_brush1");
        // The water brush gets a trigger BoxCollider and WaterScript in place of a MeshCollider,
        // so the player can move into it.
        Assert.True(water.GetComponent<BoxCollider>().isTrigger);
        Assert.NotNull(water.GetComponent<WaterScript>());
        Assert.Null(water.GetComponent<MeshCollider>());
        Assert.False(GameObject.FindGameObjectWithTag("Player").GetComponent<FirstPersonController>().ditchLevelHeight);
    }

    [Fact]
    public void EveryEntityKindIsCreated()
    {
        LoadObj loader = Play.Load();

        // The lights are read in child order; the first starts enabled and the second disabled.
        Light[] lights = loader.entityRoot.transform.Cast<Transform>().Select(t => t.GetComponent<Light>()).Where(l => l != null).ToArray();
        Assert.Equal(new[] { true, false }, lights.Select(l => l.enabled));
        Assert.NotNull(GameObject.Find("PlayerSpawn").GetComponent<PlayerStart>());
        Assert.Equal("dest1", GameObject.FindGameObjectWithTag("TeleportTarget").GetComponent<MapEntity>().info.targetname);
        EntityTrigger[] triggers = Object.FindObjectsOfType<EntityTrigger>();
        Assert.Equal(4, triggers.Length);
        // Each of the four triggers is an invisible volume: its BoxCollider is a trigger and its
        // renderer is off. The counter is hidden the same way.
        Assert.All(triggers, t => Assert.True(t.GetComponent<BoxCollider>().isTrigger && !t.GetComponent<MeshRenderer>().enabled));
        Assert.False(Object.FindObjectOfType<EntityTriggerCounter>().GetComponent<MeshRenderer>().enabled);
        Assert.Equal(2, Object.FindObjectsOfType<EntityDoor>().Length);
        Assert.NotNull(Object.FindObjectOfType<EntityPlatform>());
        Assert.NotNull(Object.FindObjectOfType<EntityButton>());
        Assert.NotNull(Object.FindObjectOfType<DoorOrdinary>());
    }

    [Fact]
    public void ChangeTexGivesItsOwnMaterialTheButtonTexture()
    {
        string log = Play.Log(() => Play.Load());

        // ChangeTex runs during the load. The button's first material is an instance, so the
        // texture change does not reach a material other objects share.
        Material material = GameObject.Find("TexturedButton").GetComponent<Renderer>().sharedMaterials[0];
        Assert.EndsWith("(Instance)", material.name);
        Assert.Equal("+2butnn", material.mainTexture.name);
        Assert.Contains(">>>0", log);
    }

    [Fact]
    public void CreateMaterialsSavesOneMaterialATextureThatALevelLoads()
    {
        Host.ClearScene();
        CreateMaterials maker = new GameObject("MaterialsMaker").AddComponent<CreateMaterials>();
        // With doIt set, CreateMaterials runs on the first frame and writes one .mat file per
        // texture found in AllQuakeTex into the named folder.
        maker.doIt = true;
        maker.texturesFolder = "AllQuakeTex";
        maker.saveMaterialsFolder = "CreatedByTest";
        string folder = "Assets/Resources/Textures/CreatedByTest";
        try
        {
            Host.RunFrame(SampleScene.FrameTime);

            Assert.Equal(new[] { "+2butnn.mat", "door1.mat", "floor1.mat", "plat1.mat", "trigger.mat", "wall1.mat" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal));
            LoadObj.LevelMaterials materials = new LoadObj.LevelMaterials("CreatedByTest");
            // The material is added under the upper-case name and looked up in lower case, and the
            // lookup is expected to find it anyway.
            materials.TryToAddMaterial("+2BUTNN");
            Material material = materials.GetByTextureName("+2butnn");
            Assert.Equal("+2butnn", material.mainTexture.name);
            Assert.Equal(0.2f, material.GetFloat("_Glossiness"));
        }
        finally
        {
            // The folder is deleted with its files even when an assertion fails, so later runs
            // start without it.
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void MapFileLoaderLogsTheFirstLineAndBuildsTheTestMesh()
    {
        string log = Play.Log(() => Play.Load());

        Assert.Contains("// Game: Quake", log);
        GameObject testMesh = GameObject.Find("go");
        // 18 indices make six triangles, and with 18 vertices none needs to be shared. Assert.Same
        // checks that the renderer holds the very material object set on LoadMapFile, not a copy.
        Assert.Equal(18, testMesh.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        Assert.Equal(18, testMesh.GetComponent<MeshFilter>().sharedMesh.triangles.Length);
        Assert.Same(GameObject.Find("MapFileReader").GetComponent<LoadMapFile>().material, testMesh.GetComponent<Renderer>().sharedMaterials[0]);
    }
}
