/*
 * Swings a door mesh about a vertical hinge by roughly 90 degrees over one second. SetPivot shifts
 * the mesh vertices so the hinge sits on the bottom edge at one end of the longer horizontal side,
 * and sets the swing axis and angle. TriggerIt calls DecideWhatToDo unless the door is locked;
 * that picks the direction and target angle and starts the timer, and Update then turns the door
 * each frame and snaps it to the target. The collider is off while the door moves.
 */
using UnityEngine;

public class DoorOrdinary : MapEntity {

    public bool isOpened;
    public bool isLocked;

    public bool pivotAtMax;
    public bool pivotNegative;

    public bool isMoving;
    public Vector3 dir;
    public float targetAngle;
    public float timer;
    public float constOpeningAngle;
    public Vector3 constOpeningDir;

	// Update is called once per frame
	void Update () {
        if (!isMoving)
            return;
        timer -= Time.deltaTime;
        if (timer > 0)
        {
            // Turning constOpeningAngle degrees per second for the one-second timer gives about a
            // quarter turn; the snap below corrects any overshoot from the last frame.
            transform.Rotate(dir * constOpeningAngle * Time.deltaTime);
        }
        else
        {
            // The snap keeps only the Y angle, so any X or Z rotation is reset.
            transform.eulerAngles = new Vector3(0, targetAngle, 0);
            isOpened = !isOpened;
            isMoving = false;
            GetComponent<MeshCollider>().enabled = true;
        }
        
    }

    public void TriggerIt ()
    {
        
        if (isLocked)
        {
            // A locked door that is open stays open without a message.
            if (!isOpened)
            {
                ShowThisMessage("This door is locked");
            }
            return;
        }
        DecideWhatToDo ();
    }

    public void DecideWhatToDo ()
    {
        if (isOpened)
        {
            dir = -constOpeningDir;
            targetAngle = 0;
        }
        else
        {
            dir = constOpeningDir;
            targetAngle = constOpeningAngle;
        }
        GetComponent<MeshCollider>().enabled = false;
        isMoving = true;
        timer = 1f;
    }

    public void SetPivot(bool _pivotAtMax, bool _pivotNegative)
    {
        pivotAtMax = _pivotAtMax;
        pivotNegative = _pivotNegative;
        MeshFilter mf = GetComponent<MeshFilter>();
        if (mf != null)
        {
            Mesh mesh = mf.mesh;
            if (mesh != null && mesh.vertices.Length > 0)
            {

                Vector3 pivot = Vector3.zero;
                // With bounds 2 wide in x and 0.1 in z, the hinge goes at min or max x, mid z,
                // floor height.
                if (mesh.bounds.size.x > mesh.bounds.size.z)
                {
                    if (pivotAtMax)
                    {
                        pivot = new Vector3(mesh.bounds.max.x, mesh.bounds.min.y, mesh.bounds.center.z);
                    }
                    else
                    {
                        pivot = new Vector3(mesh.bounds.min.x, mesh.bounds.min.y, mesh.bounds.center.z);
                    }
                }
                else
                {
                    if (pivotAtMax)
                    {
                        pivot = new Vector3(mesh.bounds.center.x, mesh.bounds.min.y, mesh.bounds.max.z);
                    }
                    else
                    {
                        pivot = new Vector3(mesh.bounds.center.x, mesh.bounds.min.y, mesh.bounds.min.z);
                    }
                }

                Vector3[] newVertices = new Vector3[mesh.vertices.Length];
                for (int i = 0; i < mesh.vertices.Length; i++)
                {
                    newVertices[i] = mesh.vertices[i] - pivot;
                }
                mesh.vertices = newVertices;
                mesh.RecalculateBounds();
                this.transform.position = new Vector3(pivot.x, pivot.y, pivot.z);
                if (pivotAtMax)
                {
                    constOpeningAngle = 90;
                    constOpeningDir = transform.up;
                }
                else
                {
                    constOpeningAngle = -90;
                    constOpeningDir = transform.up;
                }
                if (pivotNegative)
                {
                    // For example, pivotAtMax with pivotNegative turns 90 into -90.
                    constOpeningAngle = -constOpeningAngle;
                }
            }
        }

    }

}
