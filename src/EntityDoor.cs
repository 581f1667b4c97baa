/*
 * A sliding door moves along one axis chosen from its map angle. It opens when the player triggers
 * it and closes after a wait. Start sets the direction, travel distance and end positions, and
 * OpenActionByPlayer starts the opening. Update moves the door each frame and, once it is fully
 * open, runs WaitingToClose to switch it to closing. A negative wait sets isBlocked, which freezes
 * the door open.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EntityDoor : MapEntity {
	[SerializeField]
	public bool isOpening;
	[SerializeField]
	public bool isClosing;
	[SerializeField]
	public bool isWaiting;
	[SerializeField]
	public bool isClosed = true;
	[SerializeField]
	public bool isBlocked;
	[SerializeField]
	public float distanceToGo;
	[SerializeField]
	private float DISTTOGO;
	[SerializeField]
	private Vector3 openWay;
	[SerializeField]
	private Vector3 closedPosition, openedPosition;
	[SerializeField]
	private bool minusDone;
	private void Start() {
		// Any angle not listed falls back to moving down.
		switch (Mathf.RoundToInt(info.angle)) {
			case 0:
				openWay = new Vector3(0, 0, 1);
				break;
			case 180:
				openWay = new Vector3(0, 0, -1);
				break;
			case -90:
				openWay = new Vector3(-1, 0, 0);
				break;
			case 90:
				openWay = new Vector3(1, 0, 0);
				break;
			case -88:
				openWay = new Vector3(0, -1, 0);
				break;
			case -89:
				openWay = new Vector3(0, 1, 0);
				break;
			default:
				Debug.Log("EntityDoor.cs: Used default door direction - down. Angle is: " + info.angle);
				openWay = new Vector3(0, -1, 0);
				break;
		}
		// For example, maxdistance 64 with divider 32 gives 2 units of travel.
		DISTTOGO = info.maxdistance / info.divider;
		openedPosition = transform.position + openWay * DISTTOGO;
		closedPosition = transform.position;
		// With odd spawnflags the two positions swap and distanceToGo is still zero. The first
		// Update therefore snaps the door to closedPosition and marks it closed.
		if (info.spawnflags % 2 == 1) {
			isClosed = false;
			isClosing = true;
			openedPosition = transform.position;
			closedPosition = transform.position + openWay * DISTTOGO;
		}
	}
	public void OpenActionByPlayer(bool forceOpen = false) {
		// A closed door with a message shows the message instead of opening, unless forceOpen is
		// set.
		if (info.message != string.Empty && isClosed && !forceOpen) {
			ShowThisMessage(info.message);
		} else {
			if (isClosed) {
				Debug.Log("Trying to open!");
				isOpening = true;
				isClosed = false;
				distanceToGo = DISTTOGO;
				// With odd spawnflags the closed spot lies along openWay, so the direction is
				// flipped once to travel back.
				if (info.spawnflags % 2 == 1 && !minusDone) {
					openWay = -openWay;
					minusDone = true;
				}
			}
		}		
	}
	private void Update() {
		if (!isClosed) {
			if (isBlocked) {
				return;
			}
			if (isOpening) {
				float delta = info.speed / info.divider * Time.deltaTime;
				transform.Translate(openWay * delta);
				distanceToGo -= delta;
				// Snapping to the end position removes the last frame's overshoot.
				if (distanceToGo <= 0) {
					transform.position = openedPosition;
					isOpening = false;
					if (Mathf.RoundToInt(info.wait) < 0) {
						isBlocked = true;
					} else {
						isWaiting = true;
						// Stopping first keeps only one wait running.
						StopCoroutine("WaitingToClose");
						StartCoroutine("WaitingToClose");
					}
				}
			} else if (isClosing) {
				float delta = info.speed / info.divider * Time.deltaTime;
				transform.Translate(-openWay * delta);
				distanceToGo -= delta;
				if (distanceToGo <= 0) {
					transform.position = closedPosition;
					isClosing = false;
					isClosed = true;
					if (info.spawnflags % 2 == 0 && Mathf.RoundToInt(info.wait) < 0) {
						isBlocked = true;
					}
				}
			} 
		}
	}
	private IEnumerator WaitingToClose() {
		yield return new WaitForSeconds(info.wait);
		isWaiting = false;
		isClosing = true;
		distanceToGo = DISTTOGO;
	}
	private void OnCollisionEnter(Collision collision) {
		Debug.Log ("HOBA");
	}
}
