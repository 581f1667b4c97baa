using System;
using UnityEngine;

[Serializable]
public class EntityPlatform : MapEntity
{
    [SerializeField] public Vector3 moveWay;
    /// <summary>
    /// The direction comes from the same angle codes as the button, but an unknown angle defaults
    /// to up here, not down.
    /// </summary>
    void Start()
    {
        switch (Mathf.RoundToInt(info.angle))
        {
            case 0: // вперёд по оси Z
                moveWay = new Vector3(0, 0, 1);
                break;
            case 180: // назад по оси Z
                moveWay = new Vector3(0, 0, -1);
                break;
            case -90: // влево по оси X
                moveWay = new Vector3(-1, 0, 0);
                break;
            case 90: //вправо по оси X
                moveWay = new Vector3(1, 0, 0);
                break;
            case -88: // вниз по оси Y
                moveWay = new Vector3(0, -1, 0);
                break;
            case -89: // вверх по оси Y
                moveWay = new Vector3(0, 1, 0);
                break;
            default: // по умолчанию вверх
                Debug.Log("EntityPlatform: Used default platform direction - up. Angle: " + info.angle);
                moveWay = new Vector3(0, 1, 0);
                break;
        }
    }

    /// <summary>
    /// Only logs for now; moveWay is computed but this method does not read it.
    /// </summary>
    public void ActivateBy()
    {
        Debug.Log("Platform " + gameObject.name + " Activated!");
    }

}
