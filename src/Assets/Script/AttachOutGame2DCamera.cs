/*
 * At Start, switches this Canvas to the camera tagged OutGameCamera and disables its previous
 * world camera, which must exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttachOutGame2DCamera : MonoBehaviour
{
	void Start ()
	{
		Canvas canvas = this.GetComponent<Canvas> ();
		Camera tempCamera = canvas.worldCamera;

		GameObject camera = GameObject.FindGameObjectWithTag ("OutGameCamera");
		Camera worldCamera = camera.GetComponent<Camera> ();
		canvas.worldCamera = worldCamera;

		tempCamera.enabled = false;
	}
}
