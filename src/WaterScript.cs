/*
 * Tracks whether the player's "Detector" collider is inside this water trigger and reports it to
 * the player's PlayerFunctions, which is looked up once in Start by the "Player" tag.
 */
using UnityEngine;

public class WaterScript : MonoBehaviour
{
    public PlayerFunctions pf = null;

    void Start()
    {
        GameObject playerGo = GameObject.FindGameObjectWithTag("Player");
        if (playerGo != null)
        {
            pf = playerGo.GetComponent<PlayerFunctions>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.name == "Detector")
        {
            MapEntity.ShowThisMessage("Player entered to water!");
            if (pf != null)
            {
                pf.SetUnderWater(true);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Restores the underwater flag while inside, for example after leaving one overlapping
        // water volume cleared it.
        if (other.name == "Detector" && pf != null && pf.isUnderWater == false)
        {
            pf.SetUnderWater(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.name == "Detector")
        {
            MapEntity.ShowThisMessage("Player EXIT from water!");
            if (pf != null)
            {
                pf.SetUnderWater(false);
            }
        }
    }
}
