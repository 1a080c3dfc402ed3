/*
 * Wires the Button on this object so that a tap destroys the whole game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWelcome3 : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(OnTap);
    }

    void OnTap()
    {
        Destroy(gameObject);
    }
}
