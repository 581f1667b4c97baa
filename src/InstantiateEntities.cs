/*
 * Turns a list of parsed map entities into scene objects under one root transform.
 * CreateAllEntityes switches on each entity's class name and acts on only some of them: it
 * instantiates a prefab at the entity origin (lights, player spawn, teleport destinations), or it
 * calls a MakeObject helper. Those helpers do not build geometry; they look up existing brush
 * objects named "entity<number>_brush<n>", reparent them and add colliders, kinematic rigidbodies
 * and behaviour components. Every created or adopted object gets its own copy of the entity's
 * MapEntityData through CopyFrom, so each component reads its settings from its own info. The
 * named brush objects must already be in the scene before this runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantiateEntities : MonoBehaviour
{
    /// <summary>
    /// Prefab fields are assigned in the inspector; each must be set before an entity of the
    /// matching class is met, because Instantiate cannot clone a null original.
    /// </summary>
    public GameObject lightPrefab = null;
    public GameObject playerSpawnPrefab = null;
    public GameObject teleportDestination = null;

    /// <summary>
    /// Walks the list in order and handles each entity independently, so one entity's case never
    /// affects another's; an empty list only produces the log line.
    /// </summary>
    public void CreateAllEntityes(List<LoadObj.MapEntityClass> entities, Transform entitiesRoot)
    {
        Debug.Log("entity count: " + entities.Count);
        if (entities.Count > 0)
        {
            foreach(LoadObj.MapEntityClass mapEntity in entities)
            {
                // Most class names fall straight to break and produce nothing; only light,
                // info_player_start, the trigger classes, func_door, func_plat, func_button,
                // info_teleport_destination and door create or adopt objects.
                switch (mapEntity.info.classnameEnum)
                {
                    case MapEntity.EntityClassName.unknown:
                        break;
                    case MapEntity.EntityClassName.info_null:
                        break;
                    case MapEntity.EntityClassName.light:
                        {
                            // Rotation is always identity, so no angle from the entity data is
                            // applied to the instantiated light.
                            GameObject light = Instantiate(lightPrefab, mapEntity.info.origin, Quaternion.identity);
                            // Setting transform.parent keeps the world position, so the light
                            // stays at the entity origin after being moved under entitiesRoot.
                            light.transform.parent = entitiesRoot;
                            AddAndCopyMapEntity(light, mapEntity.info);
                            // Lowest spawnflags bit decides the start state: 1 or 3 leaves the
                            // Light component disabled, while 0 or 2 leaves it as the prefab had
                            // it.
                            if (mapEntity.info.spawnflags % 2 == 1)
                            {
                                light.GetComponent<Light>().enabled = false;
                            }
                        }
                        break;
                    case MapEntity.EntityClassName.light_flame_large_yellow:
                        break;
                    case MapEntity.EntityClassName.light_flame_small_white:
                        break;
                    case MapEntity.EntityClassName.light_flame_small_yellow:
                        break;
                    case MapEntity.EntityClassName.light_torch_small_walltorch:
                        break;
                    case MapEntity.EntityClassName.light_fluoro:
                        break;
                    case MapEntity.EntityClassName.light_fluorospark:
                        break;
                    case MapEntity.EntityClassName.light_globe:
                        break;
                    case MapEntity.EntityClassName.info_player_start:
                        {
                           GameObject ms = Instantiate(playerSpawnPrefab, mapEntity.info.origin, Quaternion.identity);
                           // Renaming drops the "(Clone)" suffix Instantiate gives, so the object
                           // is named exactly "PlayerSpawn".
                           ms.gameObject.name = "PlayerSpawn";
                           ms.AddComponent<PlayerStart>();
                           ms.transform.parent = entitiesRoot;
                            AddAndCopyMapEntity(ms, mapEntity.info);

                        }
                        break;
                    case MapEntity.EntityClassName.trigger_changelevel:
                        break;
                    case MapEntity.EntityClassName.info_intermission:
                        break;
                    case MapEntity.EntityClassName.item_armor1:
                        break;
                    case MapEntity.EntityClassName.item_armor2:
                        break;
                    case MapEntity.EntityClassName.item_armorInv:
                        break;
                    case MapEntity.EntityClassName.item_health:
                        break;
                    case MapEntity.EntityClassName.item_shells:
                        break;
                    case MapEntity.EntityClassName.weapon_supershotgun:
                        break;
                    case MapEntity.EntityClassName.weapon_grenadelauncher:
                        break;
                    case MapEntity.EntityClassName.weapon_rocketlauncher:
                        break;
                    case MapEntity.EntityClassName.item_rockets:
                        break;
                    case MapEntity.EntityClassName.weapon_nailgun:
                        break;
                    case MapEntity.EntityClassName.weapon_supernailgun:
                        break;
                    case MapEntity.EntityClassName.item_weapon:
                        break;
                    case MapEntity.EntityClassName.item_spikes:
                        break;
                    case MapEntity.EntityClassName.weapon_lightning:
                        break;
                    case MapEntity.EntityClassName.item_cells:
                        break;
                    case MapEntity.EntityClassName.item_artifact_invisibility:
                        break;
                    case MapEntity.EntityClassName.trigger_teleport:
                        // The four trigger classes share one helper, so any difference in their
                        // behaviour can only come from the copied info read by EntityTrigger.
                        MakeObjectTrigger(mapEntity.info.entityNumber, mapEntity.info, entitiesRoot);
                        break;
                    case MapEntity.EntityClassName.trigger_secret:
                        MakeObjectTrigger(mapEntity.info.entityNumber, mapEntity.info, entitiesRoot);
                        break;
                    case MapEntity.EntityClassName.trigger_once:
                        MakeObjectTrigger(mapEntity.info.entityNumber, mapEntity.info, entitiesRoot);
                        break;
                    case MapEntity.EntityClassName.trigger_multiple:
                        MakeObjectTrigger(mapEntity.info.entityNumber, mapEntity.info, entitiesRoot);
                        break;
                    case MapEntity.EntityClassName.trigger_counter:
                        MakeObjectCounter(mapEntity.info.entityNumber, mapEntity.info, entitiesRoot);
                        break;
                    case MapEntity.EntityClassName.trigger_relay:
                        break;
                    case MapEntity.EntityClassName.func_door_secret:
                        break;
                    case MapEntity.EntityClassName.func_door:
                        MakeObjectSlidingDoor(mapEntity.info.entityNumber, mapEntity.info, entitiesRoot);
                        break;
                    case MapEntity.EntityClassName.func_plat:
                        MakeObjectPlatform(mapEntity.info.entityNumber, mapEntity.info, entitiesRoot);
                        break;
                    case MapEntity.EntityClassName.func_button:
                        MakeObjectButton(mapEntity.info.entityNumber, mapEntity.info, entitiesRoot);
                        break;
                    case MapEntity.EntityClassName.info_teleport_destination:
                        {
                            GameObject tdest = Instantiate(teleportDestination, mapEntity.info.origin, Quaternion.identity);
                            tdest.transform.parent = entitiesRoot;
                            AddAndCopyMapEntity(tdest, mapEntity.info);

                            // Assigning a tag not defined in the project's tag list throws at
                            // runtime, so "TeleportTarget" must exist there.
                            tdest.tag = "TeleportTarget";

                        }
                        break;
                    case MapEntity.EntityClassName.trap_spikeshooter:
                        break;
                    case MapEntity.EntityClassName.monster_army:
                        break;
                    case MapEntity.EntityClassName.monster_boss:
                        break;
                    case MapEntity.EntityClassName.monster_demon1:
                        break;
                    case MapEntity.EntityClassName.monster_dog:
                        break;
                    case MapEntity.EntityClassName.monster_enforcer:
                        break;
                    case MapEntity.EntityClassName.monster_fish:
                        break;
                    case MapEntity.EntityClassName.monster_hell_knight:
                        break;
                    case MapEntity.EntityClassName.monster_knight:
                        break;
                    case MapEntity.EntityClassName.monster_ogre:
                        break;
                    case MapEntity.EntityClassName.monster_ogre_marksman:
                        break;
                    case MapEntity.EntityClassName.monster_oldone:
                        break;
                    case MapEntity.EntityClassName.monster_shalrath:
                        break;
                    case MapEntity.EntityClassName.monster_shambler:
                        break;
                    case MapEntity.EntityClassName.monster_tarbaby:
                        break;
                    case MapEntity.EntityClassName.monster_wizard:
                        break;
                    case MapEntity.EntityClassName.monster_zombie:
                        break;
                    case MapEntity.EntityClassName.path_corner:
                        break;
                    case MapEntity.EntityClassName.door:
                        // Unlike func_door, this class goes to a helper that looks up only brush0
                        // of the entity.
                        MakeObjectOrdinaryDoor(mapEntity.info.entityNumber, mapEntity.info, entitiesRoot);
                        break;

                    default:
                        break;
                }
            }
        }
    }




    /// <summary>
    /// Scans brush indices 0 to 31 and skips gaps instead of stopping, so brush0 and brush2 are
    /// both handled even if brush1 is missing; indices from 32 up are never looked at.
    /// </summary>
    void MakeObjectCounter(string entityNumber, MapEntity.MapEntityData info, Transform objRoot)
    {
        for(int n=0; n<32; n++)
        {
            GameObject entityObject = GameObject.Find("entity" + entityNumber + "_brush" + n.ToString());
            if (entityObject != null)
            {
                entityObject.transform.parent = objRoot;
                // Hides the brush but gives it no collider here, so it neither renders nor blocks
                // movement from this setup.
                entityObject.GetComponent<MeshRenderer>().enabled = false;

                EntityTriggerCounter entityComp = entityObject.AddComponent<EntityTriggerCounter>();
                entityComp.info.CopyFrom(info);
            }
        }
    }

    /// <summary>
    /// Each found brush becomes a separately moving platform piece with its own EntityPlatform and
    /// copy of the same info.
    /// </summary>
    void MakeObjectPlatform(string entityNumber, MapEntity.MapEntityData info, Transform objRoot)
    {
        for (int n = 0; n < 32; n++)
        {
            GameObject entityObject = GameObject.Find("entity" + entityNumber + "_brush" + n.ToString());
            if (entityObject != null)
            {
                entityObject.transform.parent = objRoot;
                entityObject.AddComponent<MeshCollider>();
                var entRigi = entityObject.AddComponent<Rigidbody>();
                // Kinematic with no gravity means physics never moves the body; only script code
                // changes its transform, while it still pushes against other rigidbodies.
                entRigi.useGravity = false;
                entRigi.isKinematic = true;

                EntityPlatform entityComp = entityObject.AddComponent<EntityPlatform>();
                entityComp.info.CopyFrom(info);
            }
        }
    }

    /// <summary>
    /// Buttons get a mesh collider but no rigidbody, unlike platforms and doors.
    /// </summary>
    void MakeObjectButton(string entityNumber, MapEntity.MapEntityData info, Transform objRoot)
    {
        for (int n = 0; n < 32; n++)
        {
            GameObject entityObject = GameObject.Find("entity" + entityNumber + "_brush" + n.ToString());
            if (entityObject != null)
            {
                entityObject.transform.parent = objRoot;
                entityObject.AddComponent<MeshCollider>();

                EntityButton entityComp = entityObject.AddComponent<EntityButton>();
                entityComp.info.CopyFrom(info);
            }
        }
    }

    /// <summary>
    /// Only brush0 is adopted; any further brushes of this entity are left where they are,
    /// unparented and without components.
    /// </summary>
    void MakeObjectOrdinaryDoor(string entityNumber, MapEntity.MapEntityData info, Transform objRoot)
    {
        GameObject entityObject = GameObject.Find("entity" + entityNumber + "_brush0");
        if (entityObject != null)
        {
            entityObject.transform.parent = objRoot;

            DoorOrdinary entityComp = entityObject.AddComponent<DoorOrdinary>();
            entityComp.info.CopyFrom(info);
            // SetPivot reads pivotAtMax and pivotNegative from the component's own info, so it has
            // to come after CopyFrom has filled it.
            entityComp.SetPivot(entityComp.info.pivotAtMax, entityComp.info.pivotNegative);

            entityObject.AddComponent<MeshCollider>();

            var entRigi = entityObject.AddComponent<Rigidbody>();
            entRigi.useGravity = false;
            entRigi.isKinematic = true;
        }
    }

    /// <summary>
    /// Scans all 32 indices without stopping at gaps; each brush gets its own EntityDoor holding
    /// the same info rather than sharing one door component.
    /// </summary>
    void MakeObjectSlidingDoor(string entityNumber, MapEntity.MapEntityData info, Transform objRoot)
    {
        for (int n = 0; n < 32; n++)
        {
            GameObject entityObject = GameObject.Find("entity" + entityNumber + "_brush" + n.ToString());
            if (entityObject != null)
            {
                entityObject.transform.parent = objRoot;

                entityObject.AddComponent<MeshCollider>();

                var entRigi = entityObject.AddComponent<Rigidbody>();
                entRigi.useGravity = false;
                entRigi.isKinematic = true;

                EntityDoor entityComp = entityObject.AddComponent<EntityDoor>();
                entityComp.info.CopyFrom(info);
               
            }
        }
    }

    /// <summary>
    /// Unlike the other multi-brush helpers this loop breaks at the first missing index, so with
    /// brush0, brush1 and brush3 present, brush3 is never made a trigger.
    /// </summary>
    void MakeObjectTrigger(string entityNumber, MapEntity.MapEntityData info, Transform objRoot)
    {
        for(int n=0; n<32; n++)
        {
            GameObject entityObject = GameObject.Find("entity" + entityNumber + "_brush" + n.ToString());
            if (entityObject != null)
            {
                entityObject.transform.parent = objRoot;
                // The box is a trigger, so it reports overlaps without blocking movement.
                var entBox = entityObject.AddComponent<BoxCollider>();
                entBox.isTrigger = true;
                MeshRenderer entRend = entityObject.GetComponent<MeshRenderer>();
                // Tolerates brushes with no MeshRenderer, whereas the counter helper assumes one
                // exists.
                if (entRend != null)
                {
                    entRend.enabled = false;
                }

                EntityTrigger entityComp = entityObject.AddComponent<EntityTrigger>();
                entityComp.info.CopyFrom(info);
            } else
            {
                break;
            }
        }
    
    }



    /// <summary>
    /// Used for prefab-based entities so they carry the same MapEntity data that brush entities
    /// carry through their own components.
    /// </summary>
    void AddAndCopyMapEntity(GameObject go, MapEntity.MapEntityData info)
    {
       
        MapEntity entity = go.AddComponent<MapEntity>();
        entity.info.CopyFrom(info);
    }
}
