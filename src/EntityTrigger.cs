/*
 * Reacts to a collider entering a trigger volume according to the entity's class name. A teleport
 * moves an object tagged Player to a TeleportTarget-tagged entity whose targetname equals this
 * trigger's target, and turns the player's view to that entity's angle. The multiple, once and
 * secret kinds show their message, destroy every entity named by killtarget, and then activate
 * every entity named by target. The once and secret kinds then remove themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

[Serializable]
public class EntityTrigger : MapEntity
{
    void OnTriggerEnter(Collider other)
    {
        if (info.classnameEnum == EntityClassName.trigger_teleport) // телепорты
        {
            Debug.Log("Teleport entered " + other.tag + ", destination target name: " + info.target);
            if (info.classnameEnum == EntityClassName.trigger_teleport && other.gameObject.tag == "Player")
            {
                GameObject[] teleporttargets = GameObject.FindGameObjectsWithTag("TeleportTarget");
                if (teleporttargets.Length > 0)
                {
                    // The loop stops at the first match, so if several destinations share the
                    // name, only the first one returned by the tag search is used.
                    for (int i = 0; i < teleporttargets.Length; i++)
                    {
                        MapEntity temp = teleporttargets[i].GetComponent<MapEntity>();
                        if (temp != null &&
                            info.target == temp.info.targetname)
                        {
                            other.transform.position = teleporttargets[i].transform.position;
                            FirstPersonController controller = other.GetComponent<FirstPersonController>();
                            if (controller!=null)
                            {
                                // The controller is switched off while its look rotation is
                                // replaced, so after arriving the player faces along the
                                // destination's angle around the Y axis.
                                controller.enabled = false;
                                controller.m_MouseLook.m_CharacterTargetRot = Quaternion.Euler(0, temp.info.angle, 0);
                                controller.enabled = true;
                            }
                            break;
                        }
                    }
                }
            }
        }

        if (info.classnameEnum == EntityClassName.trigger_multiple || 
            info.classnameEnum == EntityClassName.trigger_once || 
            info.classnameEnum == EntityClassName.trigger_secret) // мультитриггеры
        {
            // An empty message, killtarget or target skips its step, so a trigger can do any mix
            // of the three.
            if (info.message != string.Empty) // если есть строка для вывода сообщения, вывести
            {
                ShowThisMessage(info.message);
            }

            if (info.killtarget != string.Empty) // есть команда изъятия объекта
            {
                List<MapEntity> entities = FindEntityWithTargetName(info.killtarget);
                if (entities.Count > 0)
                {
                    foreach (MapEntity temp in entities)
                    {
                        Destroy(temp.gameObject);
                    }
                }
            }

            if (info.target != string.Empty) // команда активации объекта
            {
                List<MapEntity> entities = FindEntityWithTargetName(info.target);
                if (entities.Count > 0)
                {
                    // Unlike the button's dispatch, this one has no platform case, so platforms
                    // named by target are left untouched.
                    foreach (MapEntity temp in entities)
                    {
                        switch (temp.info.classnameEnum)
                        {
                            case EntityClassName.light: // источники света
                                temp.gameObject.GetComponent<Light>().enabled = !temp.gameObject.GetComponent<Light>().enabled;
                                break;

                            // ---------------------------------------------------

                            case EntityClassName.trigger_counter:
                                (temp as EntityTriggerCounter).DoCount();
                                break;

                            case EntityClassName.func_door:
                                (temp as EntityDoor).OpenActionByPlayer(true);
                                break;
                        }
                    }
                }
            }

            // trigger_multiple is kept and fires again on every later entry.
            if (info.classnameEnum == EntityClassName.trigger_once || info.classnameEnum == EntityClassName.trigger_secret) // однократные триггеры - убрать после отработки.
            {
                Destroy(this.gameObject);
            }
        }
    }
}
