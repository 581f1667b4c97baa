/*
 * Builds a level at runtime from two text resources: a map file listing entities and brush face
 * planes, and an OBJ-style mesh file holding the brush geometry. LoadLevel clears the previous
 * level and resets the entity list, the brush texture list and the material cache. It must then
 * call LoadMapFile before LoadObjFile, because the mesh pass looks up each object's per-face
 * texture names and materials that the map pass collects. The mesh pass groups each object's faces
 * by texture into submeshes and gives world brushes either a mesh collider or a liquid trigger.
 * The parsed entity records are then handed to InstantiateEntities.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Random = System.Random;

/// <summary>
/// Work starts in Start when isWorking is set, or when LoadLevel is called directly; the nested
/// classes only hold data gathered while parsing.
/// </summary>
public class LoadObj : MonoBehaviour {
    /// <summary>
    /// Tells which section of the mesh file is being read. It switches on the "# vertices", "#
    /// texture coordinates" and "# objects" header lines, and stays _skip until the first header,
    /// so earlier lines are ignored.
    /// </summary>
    public enum LoadObjMode
    {
        _skip, vertices, texture_coordinates, objects
    };
    /// <summary>
    /// _skip is used between blocks, entity inside a non-world entity's braces, and brush inside
    /// one world brush block.
    /// </summary>
    public enum LoadMapMode
    {
        _skip, entity, brush
    };
    
    [Serializable]
    public class MapEntityClass {
        public MapEntity.MapEntityData info;

        /// <summary>
        /// The divider is stored with the data so that SetProperty can scale "origin" into scene
        /// units.
        /// </summary>
        public MapEntityClass(string _entityNumber, float _divider) {
            info = new MapEntity.MapEntityData(_entityNumber, _divider);
        }

        /// <summary>
        /// Matches by exact, case-sensitive string comparison; any name not listed gives unknown.
        /// Both "item_weapon" and "item_spikes" map to item_spikes.
        /// </summary>
        public MapEntity.EntityClassName ParseClassName(string className)
        {
            if (className == "info_null") return MapEntity.EntityClassName.info_null;
            if (className == "light") return MapEntity.EntityClassName.light;
            if (className == "light_flame_large_yellow") return MapEntity.EntityClassName.light_flame_large_yellow;
            if (className == "light_flame_small_white") return MapEntity.EntityClassName.light_flame_small_white;
            if (className == "light_flame_small_yellow") return MapEntity.EntityClassName.light_flame_small_yellow;
            if (className == "light_torch_small_walltorch") return MapEntity.EntityClassName.light_torch_small_walltorch;
            if (className == "light_fluoro") return MapEntity.EntityClassName.light_fluoro;
            if (className == "light_fluorospark") return MapEntity.EntityClassName.light_fluorospark;
            if (className == "light_globe") return MapEntity.EntityClassName.light_globe;
            if (className == "info_player_start") return MapEntity.EntityClassName.info_player_start;
            if (className == "trigger_changelevel") return MapEntity.EntityClassName.trigger_changelevel;
            if (className == "info_intermission") return MapEntity.EntityClassName.info_intermission;
            if (className == "item_armor1") return MapEntity.EntityClassName.item_armor1;
            if (className == "item_armor2") return MapEntity.EntityClassName.item_armor2;
            if (className == "item_armorInv") return MapEntity.EntityClassName.item_armorInv;
            if (className == "item_health") return MapEntity.EntityClassName.item_health;
            if (className == "item_shells") return MapEntity.EntityClassName.item_shells;
            if (className == "weapon_supershotgun") return MapEntity.EntityClassName.weapon_supershotgun;
            if (className == "weapon_grenadelauncher") return MapEntity.EntityClassName.weapon_grenadelauncher;
            if (className == "weapon_rocketlauncher") return MapEntity.EntityClassName.weapon_rocketlauncher;
            if (className == "item_rockets") return MapEntity.EntityClassName.item_rockets;
            if (className == "weapon_nailgun") return MapEntity.EntityClassName.weapon_nailgun;
            if (className == "weapon_supernailgun") return MapEntity.EntityClassName.weapon_supernailgun;
            if (className == "item_weapon") return MapEntity.EntityClassName.item_spikes;
            if (className == "item_spikes") return MapEntity.EntityClassName.item_spikes;
            if (className == "weapon_lightning") return MapEntity.EntityClassName.weapon_lightning;
            if (className == "item_cells") return MapEntity.EntityClassName.item_cells;
            if (className == "item_artifact_invisibility") return MapEntity.EntityClassName.item_artifact_invisibility;
            if (className == "trigger_teleport") return MapEntity.EntityClassName.trigger_teleport;
            if (className == "trigger_secret") return MapEntity.EntityClassName.trigger_secret;
            if (className == "trigger_once") return MapEntity.EntityClassName.trigger_once;
            if (className == "trigger_multiple") return MapEntity.EntityClassName.trigger_multiple;
            if (className == "trigger_counter") return MapEntity.EntityClassName.trigger_counter;
            if (className == "trigger_relay") return MapEntity.EntityClassName.trigger_relay;
            if (className == "func_door_secret") return MapEntity.EntityClassName.func_door_secret;
            if (className == "func_door") return MapEntity.EntityClassName.func_door;
            if (className == "func_plat") return MapEntity.EntityClassName.func_plat;
            if (className == "func_button") return MapEntity.EntityClassName.func_button;
            if (className == "info_teleport_destination") return MapEntity.EntityClassName.info_teleport_destination;
            if (className == "trap_spikeshooter") return MapEntity.EntityClassName.trap_spikeshooter;
            if (className == "monster_army") return MapEntity.EntityClassName.monster_army;
            if (className == "monster_boss") return MapEntity.EntityClassName.monster_boss;
            if (className == "monster_demon1") return MapEntity.EntityClassName.monster_demon1;
            if (className == "monster_dog") return MapEntity.EntityClassName.monster_dog;
            if (className == "monster_enforcer") return MapEntity.EntityClassName.monster_enforcer;
            if (className == "monster_fish") return MapEntity.EntityClassName.monster_fish;
            if (className == "monster_hell_knight") return MapEntity.EntityClassName.monster_hell_knight;
            if (className == "monster_knight") return MapEntity.EntityClassName.monster_knight;
            if (className == "monster_ogre") return MapEntity.EntityClassName.monster_ogre;
            if (className == "monster_ogre_marksman") return MapEntity.EntityClassName.monster_ogre_marksman;
            if (className == "monster_oldone") return MapEntity.EntityClassName.monster_oldone;
            if (className == "monster_shalrath") return MapEntity.EntityClassName.monster_shalrath;
            if (className == "monster_tarbaby") return MapEntity.EntityClassName.monster_tarbaby;
            if (className == "monster_wizard") return MapEntity.EntityClassName.monster_wizard;
            if (className == "monster_zombie") return MapEntity.EntityClassName.monster_zombie;
            if (className == "path_corner") return MapEntity.EntityClassName.path_corner;
            if (className == "door") return MapEntity.EntityClassName.door;
            return MapEntity.EntityClassName.unknown;
        }

        /// <summary>
        /// Quotes are trimmed from both key and value, and keys that match none of the checks are
        /// ignored. Floats parse with the invariant culture, so "1.5" reads the same under any
        /// locale. A malformed number throws FormatException. A repeated key overwrites the earlier
        /// value.
        /// </summary>
        public void SetProperty(string propertyName, string propertyValue) {
            propertyName = propertyName.Trim('"');
            propertyValue = propertyValue.Trim('"');
            
            // The map angle is turned by 90 degrees, wrapped, then negated. For example, 0 gives
            // 90 and then -90; 90 gives 180, wraps to -180 and ends as 180; 270 gives 360, wraps
            // to 0 and ends as 0.
            if (propertyName == "angle") {
                info.angle = float.Parse(propertyValue, CultureInfo.InvariantCulture.NumberFormat);
                info.angle += 90;
                if (info.angle >= 360) info.angle -= 360;
                if (info.angle >= 180) info.angle -= 360;
                info.angle = -info.angle;
            }
            if (propertyName == "classname") {
                info.classnameEnum = ParseClassName(propertyValue);
                info.classnameString = propertyValue;
            }
            if (propertyName == "delay") {
                info.delay = float.Parse(propertyValue, CultureInfo.InvariantCulture.NumberFormat);
            }
            if (propertyName == "dmg") {
                info.dmg = float.Parse(propertyValue, CultureInfo.InvariantCulture.NumberFormat);
            }
            if (propertyName == "light") {
                info.lightValue = float.Parse(propertyValue, CultureInfo.InvariantCulture.NumberFormat);
            }
            // Needs at least three space-separated numbers; with fewer, the indexing throws.
            if (propertyName == "mangle") {
                string[] valueArr = propertyValue.Split(' ');
                info.mangle.x = float.Parse(valueArr[0], CultureInfo.InvariantCulture.NumberFormat);
                info.mangle.y = float.Parse(valueArr[1], CultureInfo.InvariantCulture.NumberFormat);
                info.mangle.z = float.Parse(valueArr[2], CultureInfo.InvariantCulture.NumberFormat);
            }
            // Axes are remapped as well as scaled: map x becomes -x, map y becomes -z, and map z
            // becomes y. With divider 32, "64 -128 32" gives (-2, 1, 4).
            if (propertyName == "origin") {
                string[] valueArr = propertyValue.Split(' ');
                info.origin.x = -float.Parse(valueArr[0], CultureInfo.InvariantCulture.NumberFormat)/info.divider;
                info.origin.z = -float.Parse(valueArr[1], CultureInfo.InvariantCulture.NumberFormat)/info.divider;
                info.origin.y = float.Parse(valueArr[2], CultureInfo.InvariantCulture.NumberFormat) /info.divider;
            }
            if (propertyName == "spawnflags") {
                info.spawnflags = Int32.Parse(propertyValue);
            }
            if (propertyName == "speed") {
                info.speed = float.Parse(propertyValue, CultureInfo.InvariantCulture.NumberFormat);
            }
            if (propertyName == "target") {
                info.target = propertyValue;
            }
            if (propertyName == "targetname") {
                info.targetname = propertyValue;
            }
            if (propertyName == "killtarget") {
                info.killtarget = propertyValue;
            }
            if (propertyName == "wait") {
                info.wait = float.Parse(propertyValue, CultureInfo.InvariantCulture.NumberFormat);
            }
            if (propertyName == "message") {
                info.message = propertyValue;
            }
            if (propertyName == "count") {
                info.count = Int32.Parse(propertyValue);
            }
            if (propertyName == "maxdistance") {
                info.maxdistance = float.Parse(propertyValue, CultureInfo.InvariantCulture.NumberFormat);
            }
            if (propertyName == "buttondistance") {
                info.buttondistance = float.Parse(propertyValue, CultureInfo.InvariantCulture.NumberFormat);
            }
            // Only the integer 1 gives true. Other integers give false, and non-integers throw.
            if (propertyName == "pivotatmax")
            {
                info.pivotAtMax = Int32.Parse(propertyValue) == 1;
            }
            if (propertyName == "pivotnegative")
            {
                info.pivotNegative = Int32.Parse(propertyValue) == 1;
            }
        }
    }

    /// <summary>
    /// One record is kept per brush face plane in the map file. objName is the key that
    /// GetBrushMaterialNames compares against the object names in the mesh file.
    /// </summary>
    [Serializable]
    public class BrushTextureName {
        [SerializeField]public string brushNumber;
        [SerializeField]public string brushTextureName;
        [SerializeField]public string objName;


        public BrushTextureName(string _brushNumber, string _brushTextureName, string entityNum, string brushNum) {
            this.brushNumber = _brushNumber;
            // Uses the same '*' to '-' and lowercase normalization as TryToAddMaterial, so the
            // stored name equals the name of the material loaded for it. A texture named "*water"
            // becomes "-water", which isItLiquid later detects by its leading '-'.
            this.brushTextureName = _brushTextureName.Replace('*', '-').ToLower();
            // For example, entityNum "3" and brushNum "5" give "entity3_brush5".
            this.objName = "entity" + entityNum + "_brush" + brushNum;
        }
    }

    /// <summary>
    /// Caches materials loaded from Resources under Textures/&lt;materialsFolder&gt;/, one per
    /// distinct normalized texture name.
    /// </summary>
    [Serializable]
    public class LevelMaterials {
        [SerializeField] public List<Material> materials;
        [HideInInspector] [SerializeField] public string materialsFolder;
        public LevelMaterials(string _materialsFolder) {
            this.materials = new List<UnityEngine.Material>();
            this.materialsFolder = _materialsFolder;
        }

        /// <summary>
        /// Returns early when a non-null material with the same normalized name is already cached;
        /// otherwise it loads the material and adds it. Null entries are skipped in the name check,
        /// so a name whose asset is not found is loaded and added again on every call.
        /// </summary>
        public void TryToAddMaterial(string textureName) {
            textureName = textureName.Replace('*', '-').ToLower();
            if (this.materials.Count > 0) {
                foreach (var material in this.materials) {
                    if (material != null && material.name == textureName) {
                        return;
                    }
                }
            }
            var mat =  Resources.Load<Material>("Textures/" + this.materialsFolder + "/" + textureName); 
            this.materials.Add(mat);
        }

        /// <summary>
        /// Expects a name that is already normalized, which is true of names taken from
        /// BrushTextureName. It returns the first non-null match, or null when nothing matches; the
        /// null is then placed in the renderer's material slot.
        /// </summary>
        public Material GetByTextureName(string textureName) {
            if (this.materials.Count == 0) {
                return null;
            }
            for (int i=0;i<this.materials.Count;i++) {
                if (materials[i] != null && this.materials[i].name == textureName) {
                    return this.materials[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Parent of the generated brush objects; its children are destroyed on each LoadLevel.
    /// </summary>
    public GameObject levelRoot;
    /// <summary>
    /// Parent for the instantiated entities, also emptied on each LoadLevel.
    /// </summary>
    public GameObject entityRoot;
    public string levelName;
    /// <summary>
    /// Both map coordinates and mesh vertices are divided by this value; zero would give infinite
    /// or NaN positions.
    /// </summary>
    public float divider;
    public bool isWorking;

    /// <summary>
    /// Filled by LoadMapFile. Property lines always go to the last element added.
    /// </summary>
    private List<MapEntityClass> entities;
    /// <summary>
    /// Holds one entry per face plane, in map file order. The mesh pass relies on this order
    /// matching the order of faces under each OBJ object.
    /// </summary>
    public List<BrushTextureName> brushTextureNames;
    public LevelMaterials materials;

    private string levelMaterialsFolder;
                    
    private void Start() {
        if (isWorking) {
            LoadLevel(levelName);
        }
        
    }

    /// <summary>
    /// Resource names get a suffix: level "level1" reads Maps/level1map and Maps/level1obj. Names
    /// starting with "ditch" choose the DitchMaterials folder and also pass true to
    /// SetPlayerHeight.
    /// </summary>
    public void LoadLevel(string _levelName) {
        if (_levelName.IndexOf("ditch") == 0) {
            this.levelMaterialsFolder = "DitchMaterials";
        }
        else {
            this.levelMaterialsFolder = "AllQuakeMaterials";
        }
        
        levelRoot.transform.localScale = Vector3.one;
        
        Debug.Log("Loading level " + _levelName + "map, " + _levelName + "obj");

        // Children are collected first and destroyed afterwards, so the transform's child list is
        // not changed while it is being iterated. DestroyImmediate removes them at once rather
        // than at the end of the frame.
        List<GameObject> allChildren = new List<GameObject>();
        foreach (Transform child in levelRoot.transform) {
            allChildren.Add(child.gameObject);
        }
        foreach (Transform child in entityRoot.transform) {
            allChildren.Add(child.gameObject);
        }
        allChildren.ForEach(child => { DestroyImmediate(child); });
        
        transform.position = new Vector3(0,0,0);
        
        // These must be reset before the loaders run, because both passes append to them.
        entities = new List<MapEntityClass>();
        brushTextureNames = new List<BrushTextureName>();
        this.materials = new LevelMaterials(this.levelMaterialsFolder);
        
        LoadMapFile(_levelName + "map");
        LoadObjFile(_levelName + "obj", levelRoot);
        // Requires an InstantiateEntities component on this object and a Player-tagged object with
        // a FirstPersonController; if either is missing, these calls throw.
        GetComponent<InstantiateEntities>()	.CreateAllEntityes(entities, entityRoot.transform);
        GameObject.FindGameObjectWithTag("Player").GetComponent<FirstPersonController>().SetPlayerHeight(_levelName.IndexOf("ditch") == 0);
    }


    /// <summary>
    /// The global vertices and uv lists hold every "v" and "vt" line, indexed from 1 by the face
    /// lines. Each face corner is copied into the per-brush lists, so faces never share vertices. A
    /// blank or one-character line completes the current object.
    /// </summary>
    private void LoadObjFile(string objName, GameObject root) {
        var textAsset = Resources.Load<TextAsset>("Maps/" + objName);
        // The text is decoded as ASCII and split on newline only. The loop below removes a
        // trailing carriage return so that files with CRLF line endings parse the same way.
        var splittedFile = System.Text.Encoding.ASCII.GetString(textAsset.bytes).Split('\n');

        var vertices = new List<Vector3>();
        var uv = new List<Vector2>();
        GameObject brush = null;

        var brushVertices = new List<Vector3>();
        var brushUv = new List<Vector2>();
        var brushTriangles = new List<int>();
        var polygonTriangles = new List<List<int>>();

        int verticesCount = 0;


        if (splittedFile.Length > 0) {
            for (int i = 0; i < splittedFile.Length; i++) {
                if (splittedFile[i].Length > 0 &&
                    splittedFile[i][splittedFile[i].Length - 1] == '\r')
                    splittedFile[i] = splittedFile[i].Remove(splittedFile[i].Length - 1);
            }
            var mode = LoadObjMode._skip;
            for (int i = 0; i < splittedFile.Length; i++) {
                // An object is built only in objects mode and only when it has collected vertices
                // and triangles. Otherwise its GameObject stays under root without a mesh.
                if (splittedFile[i].Length < 2) { //empty string or empty brush
                    if ((mode == LoadObjMode.objects) && (brush != null) && 
                        (brushVertices.Count > 0) && (brushTriangles.Count > 0)) { //add new brush with collected stack
                        // Face j is paired with texture name j, so the number of map planes for
                        // this object must match its faces. Faces beyond texNames.Count are left
                        // out; more names than faces, or no names at all, throws.
                        var texNames = this.GetBrushMaterialNames(brush.name);
                        var mesh = new Mesh();
                        mesh.name = "mesh";
                        mesh.vertices = brushVertices.ToArray();
                        var polygonTexTriangles = new List<PolyTex>();
                        for (int j=0;j<texNames.Count;j++) {
                            polygonTexTriangles.Add(new PolyTex(polygonTriangles[j], texNames[j]));
                        }
                        // Sorting by name puts faces with the same texture next to each other, so
                        // each run becomes one submesh. For textures b, a, b the sorted order is
                        // a, b, b, which gives submesh 0 for the a face, submesh 1 for both b
                        // faces, and materials [a, b].
                        polygonTexTriangles.Sort((a, b) => a.polygonTexture.CompareTo(b.polygonTexture));
                        var previousTexturePoly = polygonTexTriangles[0].polygonTexture;
                        int polyCount = 0;
                        var previousPolyTriangles = new List<int>();
                        List<Material> brushMaterials = new List<Material>();
                        // The first run's material is added before the loop, so material index i
                        // always matches submesh index i.
                        brushMaterials.Add(this.materials.GetByTextureName(previousTexturePoly));
                        foreach (var pt in polygonTexTriangles) {
                            if (previousTexturePoly == pt.polygonTexture) {
                                previousPolyTriangles.AddRange(pt.polygonTriangles);
                            }
                            else {
                                // When the texture changes, the finished run is written to the
                                // current submesh and subMeshCount is raised, so the next index is
                                // valid when it is written.
                                mesh.SetTriangles(previousPolyTriangles, polyCount );
                                polyCount++;
                                mesh.subMeshCount++;
                                brushMaterials.Add(this.materials.GetByTextureName(pt.polygonTexture));
                                previousTexturePoly = pt.polygonTexture;
                                previousPolyTriangles = new List<int>();
                                previousPolyTriangles.AddRange(pt.polygonTriangles);
                            }
                        }
                        // The last run is never closed inside the loop, so it is written here.
                        mesh.SetTriangles(previousPolyTriangles, polyCount );
                        brush.GetComponent<MeshFilter>().sharedMesh = mesh;
                        brush.GetComponent<MeshRenderer>().sharedMaterials = brushMaterials.ToArray();
                        // One uv is added per corner, so the uv count always equals the vertex
                        // count. uv2 and uv3 are filled with the same coordinates only when there
                        // are more than one or more than two submeshes.
                        mesh.uv = brushUv.ToArray();
                        if (brush.GetComponent<MeshFilter>().sharedMesh.subMeshCount > 1) {
                            mesh.uv2 = brushUv.ToArray();
                        }
                        if (brush.GetComponent<MeshFilter>().sharedMesh.subMeshCount > 2) {
                            mesh.uv3 = brushUv.ToArray();
                        }
                        // RecalculateNormals averages only over shared vertices. Because each face
                        // has its own copies, every face gets a flat normal.
                        brush.GetComponent<MeshFilter>().sharedMesh.RecalculateBounds();
                        brush.GetComponent<MeshFilter>().sharedMesh.RecalculateNormals();
                        brush.GetComponent<MeshFilter>().sharedMesh.RecalculateTangents();

                        // Only world brushes, whose names start with "entity0_", get a collider or
                        // a liquid trigger here. isItLiquid reads the renderer materials assigned
                        // above, so this check must follow that assignment.
                        if (brush.name.IndexOf("entity0_") == 0) {
                            if (isItLiquid(brush)) {
                                MakeObjectLiquid(brush);
                            }
                            else {
                                brush.AddComponent<MeshCollider>();
                            }
                        }
                        // This running total is used only for the log line at the end.
                        verticesCount += mesh.vertices.Length;
                        brush = null;
                    }
                    continue;
                }
                // Header lines are matched before the switch, so they are never parsed as data
                // lines.
                if (splittedFile[i].IndexOf("# vertices") == 0) {
                    mode = LoadObjMode.vertices;
                    continue;
                }

                if (splittedFile[i].IndexOf("# texture coordinates") == 0) {
                    mode = LoadObjMode.texture_coordinates;
                    continue;
                }

                if (splittedFile[i].IndexOf("# objects") == 0) {
                    mode = LoadObjMode.objects;
                    continue;
                }

                switch (mode) {
                    case LoadObjMode._skip: {
                        break;
                    }
                    // x is negated and all three parts are divided by divider. With divider 32, "v
                    // 64 32 -16" gives (-2, 1, -0.5).
                    case LoadObjMode.vertices: {
                        if (splittedFile[i].IndexOf("v ") == 0) {
                            var vertex = new Vector3();
                            var splittedVertLine = splittedFile[i].Split(' ');
                            vertex.x = -float.Parse(splittedVertLine[1], CultureInfo.InvariantCulture.NumberFormat) / divider;
                            vertex.y =  float.Parse(splittedVertLine[2], CultureInfo.InvariantCulture.NumberFormat) / divider;
                            vertex.z = float.Parse(splittedVertLine[3], CultureInfo.InvariantCulture.NumberFormat) / divider;
                            vertices.Add(vertex);
                        }
                        break;
                    }
                    // The second coordinate is negated: "vt 0.25 0.75" gives (0.25, -0.75).
                    case LoadObjMode.texture_coordinates: {
                        if (splittedFile[i].IndexOf("vt ") == 0) {
                            var textureCoords = new Vector2();
                            var splittedCoordsLine = splittedFile[i].Split(' ');
                            textureCoords.x = float.Parse(splittedCoordsLine[1], CultureInfo.InvariantCulture.NumberFormat);
                            textureCoords.y = -float.Parse(splittedCoordsLine[2], CultureInfo.InvariantCulture.NumberFormat);
                            uv.Add(textureCoords);
                        }
                        break;
                    }      
                    case LoadObjMode.objects: {
                        // Only the first token after "o" becomes the name, and it must equal an
                        // objName such as "entity0_brush5" for textures to be found. The per-brush
                        // lists are reset here, so an object not closed by a short line loses its
                        // collected geometry.
                        if (splittedFile[i].IndexOf("o ") == 0) {
                            var splittedObjLine = splittedFile[i].Split(' ');
                            brush = new GameObject(splittedObjLine[1]); //push object name (temp)
                            brush.transform.position = new Vector3(0, 0, 0);
                            brush.AddComponent<MeshFilter>();
                            var meshRenderer = brush.AddComponent<MeshRenderer>();
                            meshRenderer.allowOcclusionWhenDynamic = true;
                            brush.transform.parent = root.transform;
                            brushVertices = new List<Vector3>();
                            brushTriangles = new List<int>();
                            brushUv = new List<Vector2>();
                            polygonTriangles = new List<List<int>>();
                        }
                        // The tokens are "f" followed by corners in v/vt form, with 1-based
                        // indices into the global lists. A face needs at least three corners, and
                        // a corner without a vt index throws.
                        if (splittedFile[i].IndexOf("f ") == 0) {
                            var splittedFaceLine = splittedFile[i].Split(' ');
                            if (splittedFaceLine.Length > 3) {
                                var tmpPolyTriangles = new List<int>();
                                var firstPolyVertice = brushVertices.Count;
                                for (int t = 1; t < splittedFaceLine.Length; t++) {
                                    var indices = splittedFaceLine[t].Split('/');
                                    var bufVertice = vertices[int.Parse(indices[0]) - 1];
                                    brushVertices.Add(bufVertice);
                                    var bufUv = uv[int.Parse(indices[1]) - 1];
                                    brushUv.Add(bufUv);
                                }
                                
                                // Builds a fan of n-2 triangles for n corners, in the order
                                // (first, t+1, t), which is reversed from the file's corner order.
                                // Negating x mirrors the geometry and flips triangle facing, and
                                // this reversal offsets that. A quad stored at brush indices 8 to
                                // 11 gives (8,10,9) and (8,11,10).
                                for (int t = 1; t < splittedFaceLine.Length-2; t++) {
                                    brushTriangles.Add(firstPolyVertice);
                                    brushTriangles.Add(firstPolyVertice + t + 1);
                                    brushTriangles.Add(firstPolyVertice + t);
                                    tmpPolyTriangles.Add(firstPolyVertice);
                                    tmpPolyTriangles.Add(firstPolyVertice + t + 1);
                                    tmpPolyTriangles.Add(firstPolyVertice + t);
                                }
                                // Holds one list per face in file order; its index is the one
                                // paired with texNames.
                                polygonTriangles.Add(tmpPolyTriangles);
                            }
                        }
                        break;
                    }
                }
            }
        }
        Debug.Log("Level vertices: " + verticesCount);
    }

    /// <summary>
    /// Reads the "// entity N" and "// brush N" comment lines instead of parsing nested braces. The
    /// world entity's "// entity 0" line is skipped, so the world is never added to entities and
    /// its brushes go through the brush mode.
    /// </summary>
    void LoadMapFile(string fname) {
        var textAsset = Resources.Load<TextAsset>("Maps/" + fname);
        var splittedFile = System.Text.Encoding.ASCII.GetString(textAsset.bytes).Split('\n');

        if (splittedFile.Length > 0) {
            for (int i = 0; i < splittedFile.Length; i++) {
                if (splittedFile[i].Length > 0 &&
                    splittedFile[i][splittedFile[i].Length - 1] == '\r')
                    splittedFile[i] = splittedFile[i].Remove(splittedFile[i].Length - 1);
            }
            var mode = LoadMapMode._skip;
            string buffEntityNum = string.Empty;
            int bracketsInEntity = 0;

            for (int i = 0; i < splittedFile.Length; i++) {
                if (splittedFile[i].Length > 0) {
                    if (splittedFile[i].IndexOf("// entity 0") == 0) continue;
                    switch (mode) {
                        case LoadMapMode._skip: {
                            // The third space-separated token is the number; "// entity 3" gives
                            // "3".
                            if (splittedFile[i].IndexOf("// entity") == 0) {
                                mode = LoadMapMode.entity;
                                var splittedBrushLine = splittedFile[i].Split(' ');
                                MapEntityClass bufEntity = new MapEntityClass(splittedBrushLine[2], divider);
                                entities.Add(bufEntity);
                                bracketsInEntity = 0;
                            } else if (splittedFile[i].IndexOf("// brush") == 0) {
                                mode = LoadMapMode.brush;
                                var splittedBrushLine = splittedFile[i].Split(' ');
                                buffEntityNum = splittedBrushLine[2];
                            }
                            break;
                        }
                        case LoadMapMode.entity: {
                            // Counts the entity's own brace and the brace of every brush inside
                            // it; the entity ends when the count returns to zero. A "}" line then
                            // falls through to the checks below, none of which match it.
                            if (splittedFile[i].IndexOf("{") == 0) {
                                bracketsInEntity += 1;
                                continue;
                            }
                            else if (splittedFile[i].IndexOf("}") == 0) {
                                bracketsInEntity -= 1;
                                if (bracketsInEntity == 0) {
                                    mode = LoadMapMode._skip;
                                }
                            }
                            // Splitting '"key" "value"' on quotes gives an empty string, key, a
                            // space, value and an empty string, so the key and value sit at
                            // indices 1 and 3.
                            if (splittedFile[i].IndexOf('"') == 0) {
                                var splittedPropLine = splittedFile[i].Split('"');
                                entities[entities.Count-1].SetProperty(splittedPropLine[1], splittedPropLine[3]);
                            }

                            // Brushes inside an entity update the brush number, so their planes
                            // are recorded under this entity's number.
                            if (splittedFile[i].IndexOf("// brush") == 0) {
                                var splittedBrushLine = splittedFile[i].Split(' ');
                                buffEntityNum = splittedBrushLine[2];
                                continue;
                            }
                            
                            // On a plane line the texture name is the sixth token from the end,
                            // followed by five numeric tokens. Lines with seven or fewer tokens
                            // are ignored.
                            if (splittedFile[i].IndexOf("(") == 0 && splittedFile[i].Length > 5)
                            {
                                var splittedBrushPlaneLine = splittedFile[i].Split(' ');
                                if (splittedBrushPlaneLine.Length > 7)
                                {
                                    var texName = splittedBrushPlaneLine[splittedBrushPlaneLine.Length - 6];
                                    // This gives objName "entity<entityNumber>_brush<brushNum>",
                                    // for example "entity3_brush0".
                                    this.brushTextureNames.Add(new BrushTextureName("entity", texName, entities[entities.Count - 1].info.entityNumber, buffEntityNum.ToString()));
                                    this.materials.TryToAddMaterial(texName);
                                }
                            }
                            break;
                        }
                        // Any line longer than five characters with more than seven tokens counts
                        // as a plane. The brush's opening "{" is too short and is ignored, and a
                        // lone "}" ends the brush. Entity "0" makes the key "entity0_brushN".
                        case LoadMapMode.brush: {
                            if (splittedFile[i].Length > 5) {
                                var splittedBrushPlaneLine = splittedFile[i].Split(' ');
                                if (splittedBrushPlaneLine.Length > 7) {
                                    var texName = splittedBrushPlaneLine[splittedBrushPlaneLine.Length - 6];
                                    this.brushTextureNames.Add(new BrushTextureName(buffEntityNum, texName, "0", buffEntityNum.ToString()));
                                    this.materials.TryToAddMaterial(texName);
                                }
                            } else {
                                if (splittedFile[i] == "}") {
                                    mode = LoadMapMode._skip;
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }
        Debug.Log("Level brushes: " + brushTextureNames.Count);
        Debug.Log("Level entityes: " + entities.Count);
    }

    /// <summary>
    /// Pairs one face's triangle index list with its texture name so faces can be sorted by
    /// texture. The list reference is stored, not copied.
    /// </summary>
    public class PolyTex {
        public List<int> polygonTriangles;
        public string polygonTexture;

        public PolyTex(List<int> _polygonTriangles, string _polygonTexture) {
            polygonTriangles = _polygonTriangles;
            polygonTexture = _polygonTexture;
        }
    };

    /// <summary>
    /// Adds the trigger only when both a Player-tagged object and an object named
    /// FirstPersonCharacter exist. Otherwise the liquid brush gets no collider, because the mesh
    /// collider is skipped for liquids. A BoxCollider added to an object with a mesh is sized to
    /// the mesh bounds.
    /// </summary>
    void MakeObjectLiquid(GameObject brush) {
        var player = GameObject.FindGameObjectWithTag("Player");
        var camera = GameObject.Find("FirstPersonCharacter");
        if (player != null && camera != null) {
            var collider = brush.AddComponent<BoxCollider>();
            collider.isTrigger = true;
            brush.AddComponent<WaterScript>();
        }
    }

    /// <summary>
    /// An object counts as liquid when any material name starts with '-', which is how texture
    /// names that began with '*' were normalized. Reading Renderer.materials creates per-renderer
    /// copies of the materials; their names keep the same first character.
    /// </summary>
    public static bool isItLiquid(GameObject obj) {
        if (obj != null) {
            var mesh = obj.GetComponent<Renderer>();
            if (mesh != null && mesh.materials.Length>0) {
                foreach (Material mat in mesh.materials)
                {
                    if ((mat != null) && (mat.name.IndexOf("-") == 0)) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects the trailing digits, so "brush12" gives "12". The loop stops before index 0, so the
    /// first character is never included; "7" gives an empty string, as does any string without
    /// trailing digits.
    /// </summary>
    private string ExtractLastNumber(string s) {
        var result = string.Empty;
        for (int i = s.Length - 1; (i > 0) && (s[i] >= '0') && (s[i] <= '9'); i--)
            result = s[i] + result;
        return result;
    }

    /// <summary>
    /// Returns the texture of the first record with this objName, or an empty string when none
    /// matches.
    /// </summary>
    private string FindTextureName(string brushName) {
        var result = string.Empty;
        for (int i = 0; i < brushTextureNames.Count; i++) {
            if (brushTextureNames[i].objName == brushName) {
                result = brushTextureNames[i].brushTextureName;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns every matching texture in insertion order, which is the order of the planes in the
    /// map file; LoadObjFile pairs these names with faces by index.
    /// </summary>
    private List<string> GetBrushMaterialNames(string brushName) {
        var result = new List<string>();
        for (int i = 0; i < brushTextureNames.Count; i++) {
            if (brushTextureNames[i].objName == brushName) {
                result.Add(brushTextureNames[i].brushTextureName);
            }
        }
        return result;
    }
}
