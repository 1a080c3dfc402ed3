/*
 * Popup component whose Start hook contains no statements.
 */
using UnityEngine;

public class LoadPopup : MonoBehaviour
{

	void Start ()
	{
		

	}
}
