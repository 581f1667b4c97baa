// Stand-in for the engine maker's first-person character controller asset, with the player height
// call this game added to it. Input, movement and the camera are not rebuilt: it keeps the look
// rotation it is given and what SetPlayerHeight was told.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class MouseLook
    {
        public Quaternion m_CharacterTargetRot = Quaternion.identity;
    }

    public class FirstPersonController : MonoBehaviour
    {
        public MouseLook m_MouseLook = new MouseLook();
        public bool ditchLevelHeight;

        public void SetPlayerHeight(bool ditchLevel)
        {
            ditchLevelHeight = ditchLevel;
            Debug.Log("Player height set for " + (ditchLevel ? "a ditch level" : "a Quake level"));
        }
    }
}
