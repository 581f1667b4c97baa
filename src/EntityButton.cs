/*
 * Moves a map button along one axis when the player presses it, fires its targets, and returns it
 * to rest after wait seconds unless wait is negative. Start picks the axis from the entity's angle
 * and caches both end positions. PressActionByPlayer moves to the pressed end, starts the
 * WaitingToUnpress coroutine and dispatches each matching target by class name. The alreadyPressed
 * flag, shared with the coroutine, blocks a second press until the button is back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EntityButton : MapEntity
{    
    /// <summary>
    /// Set by a press and cleared in the shown code only by WaitingToUnpress, so with a negative
    /// wait the button works once.
    /// </summary>
    [SerializeField] private bool alreadyPressed;

    // положения, между которыми перемещается кнопка
    // двигаем сам объект кнопки, не основание
    [SerializeField] private Vector3 unpressedPosition;
    [SerializeField] private Vector3 pressedPosition;

    [SerializeField] private Vector3 pressWay;

    private void Start()
    {
        // The angle is rounded first, so 89.6 counts as 90; any value not listed falls to the
        // default case.
        switch (Mathf.RoundToInt(info.angle))
        {
            case 0: // вперёд по оси Z
                pressWay = new Vector3(0, 0, 1);
                break;
            case 180: // назад по оси Z
                pressWay = new Vector3(0, 0, -1);
                break;
            case -90: // влево по оси X
                pressWay = new Vector3(-1, 0, 0);
                break;
            case 90: //вправо по оси X
                pressWay = new Vector3(1, 0, 0);
                break;
            case -88: // вниз по оси Y
                pressWay = new Vector3(0, -1, 0);
                break;
            case -89: // вверх по оси Y
                pressWay = new Vector3(0, 1, 0);
                break;
            default: // по умолчанию вниз
                Debug.Log("EntityDoor.cs: Used default door direction - down. Angle is: " + info.angle);
                pressWay = new Vector3(0, -1, 0);
                break;
        }
        // Travel is buttondistance divided by divider: with the defaults 4 and 1 the button moves
        // 4 units, and with a divider of 32 it moves 0.125 units along pressWay.
        pressedPosition = transform.position + (pressWay * (info.buttondistance / info.divider));
        unpressedPosition = transform.position;
    }

    public void PressActionByPlayer()
    {
        Debug.Log("Button " + gameObject.name + " clicked");

        List<MapEntity> entities = FindEntityWithTargetName(info.target);
        if (alreadyPressed == true)
            return;

        alreadyPressed = true;

        // перевести кнопку в нажатое положение
        transform.position = pressedPosition;

        // запустить таймер, если wait отрицательный, кнопка остаётся нажатой
        if (info.wait >= 0)
        {
            // Stopping the coroutine by name before starting it keeps at most one unpress timer
            // running.
            StopCoroutine("WaitingToUnpress");
            StartCoroutine("WaitingToUnpress");
        } 

        if (entities.Count > 0)
        {
            Debug.Log("Button targets count: " + entities.Count);

            // A light is toggled, and counters, doors and platforms each get their own call; any
            // other class name is ignored.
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

                    case EntityClassName.func_plat:
                        (temp as EntityPlatform).ActivateBy();
                        break;
                }
            }
        }
    }

    IEnumerator WaitingToUnpress()
    {
        yield return new WaitForSeconds(info.wait);
        transform.position = unpressedPosition;
        alreadyPressed = false;
    }
}
