using UnityEngine;

/// <summary>
/// The player's own state that the level's scripts change; WaterScript marks it under water.
/// </summary>
public class PlayerFunctions : MonoBehaviour
{
    public bool isUnderWater = false;

    public void SetUnderWater(bool underWater)
    {
        isUnderWater = underWater;
    }
}
