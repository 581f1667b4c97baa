/*
 * Base component for entities loaded from a map; it holds each entity's key values in a
 * serializable record and provides static lookups shared by buttons, triggers and counters.
 * Entities refer to each other by name: a source's target or killtarget string is matched against
 * other entities' targetname by scanning all loaded MapEntity objects. Messages go to the first
 * ShowMessage found in the scene. The data record is built with defaults and can be overwritten
 * field by field from another record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapEntity : MonoBehaviour
{
    /// <summary>
    /// Unity stores enum fields by their numeric value, which follows declaration order, so
    /// inserting or reordering members changes what saved entities read back.
    /// </summary>
    [Serializable]
    public enum EntityClassName
    {
        unknown,
        info_null,
        light,
        light_flame_large_yellow, // обычные
        light_flame_small_white,
        light_flame_small_yellow,
        light_torch_small_walltorch,
        light_fluoro, // люминесцентные
        light_fluorospark,
        light_globe, // фонарный столб
        info_player_start,
        trigger_changelevel,
        info_intermission,
        item_armor1,
        item_armor2,
        item_armorInv,
        item_health,
        item_shells,
        weapon_supershotgun,
        weapon_grenadelauncher,
        weapon_rocketlauncher,
        item_rockets,
        weapon_nailgun,
        weapon_supernailgun,
        item_weapon, // гвоздодёр
        item_spikes,
        weapon_lightning,
        item_cells,
        item_artifact_invisibility,
        trigger_teleport,
        trigger_secret,
        trigger_once,
        trigger_multiple,
        trigger_counter,
        trigger_relay,
        func_door_secret, // квэйковская дверь-секрет
        func_door,
        func_plat,
        func_button,
        info_teleport_destination,
        trap_spikeshooter,
        monster_army, // эти типы живых пока не производим!!!
        monster_boss,
        monster_demon1,
        monster_dog,
        monster_enforcer,
        monster_fish,
        monster_hell_knight,
        monster_knight,
        monster_ogre,
        monster_ogre_marksman,
        monster_oldone,
        monster_shalrath,
        monster_shambler,
        monster_tarbaby,
        monster_wizard,
        monster_zombie,
        path_corner, // оставить как есть в коде...
        door
    }

    [Serializable]
    public class MapEntityData
    {
        /// <summary>
        /// Scale factor between map units and scene units; the button divides its travel distance
        /// by it, and info starts with 1, which leaves distances unchanged.
        /// </summary>
        [SerializeField] public float divider;
        [SerializeField] public string entityNumber; // в Квейке не нужен, порядковый номер прорастает сам. В Текст_Менеджере - нужен.

        [SerializeField] public EntityClassName classnameEnum;
        [SerializeField] public string classnameString;
        [SerializeField] public Vector3 origin;
        [SerializeField] public int spawnflags;
        [SerializeField] public string target;
        [SerializeField] public string targetname;
        [SerializeField] public string killtarget;
        [SerializeField] public float wait;
        [SerializeField] public float delay;
        [SerializeField] public float lightValue;
        [SerializeField] public float angle; // направление взгляда
        [SerializeField] public Vector3 mangle; // направления взгляда по осям нелинейных моделей
        [SerializeField] public float dmg;
        [SerializeField] public float speed;
        [SerializeField] public string message;
        [SerializeField] public int count; // количество наступлений события до выполнения.

        [SerializeField] public float maxdistance; // максимальное расстояние перемещения 
        [SerializeField] public float buttondistance; // от кнопки; (не путать с ТАРГЕТ)
        [SerializeField] public bool pivotAtMax; // шарнир для подъёмника

        [SerializeField] public bool pivotNegative; // отрицательное направление движения (подсчитывается по ОРИГИН)
                                     // отрицательное направление в принципе можно определить относительно стартового положения (если есть)
                                     // если нет стартового положения, плоды этой функции непредсказуемы...
        public MapEntityData(string _entityNumber, float _divider)
        {
            // These defaults cover any key absent from the data: for example, wait 3 makes a
            // button return after three seconds, and count 0 makes a counter complete on its first
            // call.
            divider = _divider;
            entityNumber = _entityNumber;
            angle = 0;
            classnameEnum = EntityClassName.unknown;
            classnameString = string.Empty;
            delay = 0;
            dmg = 2;
            lightValue = 300;
            mangle = Vector3.zero;
            origin = Vector3.zero;
            spawnflags = 0;
            speed = 100;
            target = string.Empty;
            targetname = string.Empty;
            killtarget = string.Empty;
            wait = 3f;
            message = string.Empty;
            count = 0;
            maxdistance = 160;
            buttondistance = 4;
            pivotAtMax = false;
            pivotNegative = false;
        }

        /// <summary>
        /// Copies every field, including divider and entityNumber. The vector components are set
        /// one by one, and since Vector3 is a struct and strings are immutable, the two records
        /// share nothing afterwards.
        /// </summary>
        public void CopyFrom(MapEntityData other)
        {
            divider = other.divider;
            entityNumber = other.entityNumber;
            angle = other.angle;
            classnameEnum = other.classnameEnum;
            classnameString = other.classnameString;
            delay = other.delay;
            dmg = other.dmg;
            lightValue = other.lightValue;
            mangle.x = other.mangle.x;
            mangle.y = other.mangle.y;
            mangle.z = other.mangle.z;
            origin.x = other.origin.x;
            origin.y = other.origin.y;
            origin.z = other.origin.z;
            spawnflags = other.spawnflags;
            speed = other.speed;
            target = other.target;
            targetname = other.targetname;
            killtarget = other.killtarget;
            wait = other.wait;
            message = other.message;
            count = other.count;
            maxdistance = other.maxdistance;
            buttondistance = other.buttondistance;
            pivotAtMax = other.pivotAtMax;
            pivotNegative = other.pivotNegative;
        }
    }

    /// <summary>
    /// Every entity starts with an empty entityNumber and a divider of 1 until its data is replaced
    /// or copied in.
    /// </summary>
    [SerializeField] public MapEntityData info = new MapEntityData(string.Empty, 1);

    /// <summary>
    /// Returns a new list and never null, so callers can test Count directly; an empty name returns
    /// an empty list, so an empty target never matches the entities that have no targetname.
    /// </summary>
    public static List<MapEntity> FindEntityWithTargetName(string targetName)
    {
        List<MapEntity> result = new List<MapEntity>();

        if (targetName == string.Empty)
        {
            return result;
        }

        // FindObjectsOfType scans the scene on every call and returns only active objects, so
        // disabled entities can't be targeted.
        MapEntity[] entities = FindObjectsOfType<MapEntity>();
        if (entities.Length > 0)
        {
            foreach (MapEntity te in entities)
            {
                if (te.info.targetname == targetName)
                {
                    result.Add(te);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// This lookup has no empty-name guard: an empty entityNumber matches every entity whose own
    /// entityNumber is empty, including any still holding the default.
    /// </summary>
    public static List<MapEntity> FindEntityWithEntityNumber(string entityNumber)
    {
        List<MapEntity> result = new List<MapEntity>();

        MapEntity[] entities = FindObjectsOfType<MapEntity>();
        if (entities.Length > 0)
        {
            foreach (MapEntity te in entities)
            {
                if (te.info.entityNumber ==  entityNumber)
                {
                    result.Add(te);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Does nothing when the scene has no ShowMessage component.
    /// </summary>
    public static void ShowThisMessage(string msg)
    {
        ShowMessage temp = FindObjectOfType<ShowMessage>();
        if (temp != null)
        {
            temp.ProcessMessage(msg);
        }
    }
}
