using UnityEngine;

/// <summary>
/// Sits on the player spawn made from info_player_start; when it starts, the object tagged "Player"
/// is put at the spawn's position.
/// </summary>
public class PlayerStart : MonoBehaviour
{
    void Start()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            player.transform.position = transform.position;
        }
    }
}
