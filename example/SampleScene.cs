using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// Does what the game's Unity scene and the player loop would do, and no more: builds the scene the
/// scripts expect, then runs frames. Run it from the folder that holds Assets/.
/// </summary>
public static class SampleScene
{
    public const string SampleLevel = "sample";
    public const float FrameTime = 0.02f;

    public static void Main(string[] args)
    {
        Build(args.Length > 0 ? args[0] : SampleLevel);
        for (int frame = 0; frame < 5 / FrameTime; frame++)
        {
            Host.RunFrame(FrameTime);
        }
    }

    /// <summary>
    /// Creates the scene's objects in the order Unity would start them; returns the loader.
    /// </summary>
    public static LoadObj Build(string levelName)
    {
        // Added before the loader, so the level loads the materials it writes.
        CreateMaterials materialsMaker = new GameObject("MaterialsMaker").AddComponent<CreateMaterials>();
        materialsMaker.doIt = true;
        materialsMaker.texturesFolder = "AllQuakeTex";
        materialsMaker.saveMaterialsFolder = "AllQuakeMaterials";

        GameObject loader = new GameObject("Loader");
        LoadObj loadObj = loader.AddComponent<LoadObj>();
        loadObj.levelRoot = new GameObject("LevelRoot");
        loadObj.entityRoot = new GameObject("EntityRoot");
        loadObj.levelName = levelName;
        loadObj.divider = 32;
        loadObj.isWorking = true;
        InstantiateEntities instantiate = loader.AddComponent<InstantiateEntities>();
        instantiate.lightPrefab = new GameObject("LightPrefab");
        instantiate.lightPrefab.AddComponent<Light>();
        instantiate.playerSpawnPrefab = new GameObject("PlayerSpawnPrefab");
        instantiate.teleportDestination = new GameObject("TeleportDestinationPrefab");

        GameObject player = new GameObject("Player");
        player.tag = "Player";
        player.AddComponent<FirstPersonController>();
        player.AddComponent<PlayerFunctions>();
        player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        player.AddComponent<Rigidbody>().isKinematic = true;
        new GameObject("FirstPersonCharacter").transform.parent = player.transform;
        GameObject detector = new GameObject("Detector");
        detector.transform.parent = player.transform;
        detector.transform.position = new Vector3(0, 0.75f, 0);
        detector.AddComponent<BoxCollider>().size = new Vector3(0.25f, 0.25f, 0.25f);

        GameObject messages = new GameObject("MessageText");
        messages.AddComponent<Text>();
        messages.AddComponent<ShowMessage>();

        GameObject texturedButton = new GameObject("TexturedButton");
        texturedButton.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        texturedButton.AddComponent<ChangeTex>();

        new GameObject("MapFileReader").AddComponent<LoadMapFile>().material = new Material(Shader.Find("Standard"));
        return loadObj;
    }
}
