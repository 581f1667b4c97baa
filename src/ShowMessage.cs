/*
 * Shows a message in the Text component on the same object and clears it two seconds after the
 * latest call, since each call restarts the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowMessage : MonoBehaviour
{
	public void ProcessMessage (string msg)
    {
        StopCoroutine("WaitingToHide");
        GetComponent<Text>().text = msg;
        StartCoroutine("WaitingToHide");
    }

    IEnumerator WaitingToHide()
    {
        yield return new WaitForSeconds(2f);
        GetComponent<Text>().text = string.Empty;
    }
}
