/*
 * Shows or hides every object in activeGameObjects according to the activePlatform setting: Awake
 * applies it once, and Update reapplies it whenever activePlatform differs from the value last
 * applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivePlatformObject : MonoBehaviour
{
    [SerializeField]
    eActivePlatform activePlatform = eActivePlatform.All;

    /// <summary>
    /// Value applied by the last UpdateActivePlatformObject call; Update compares against it so
    /// SetActive runs only after a change.
    /// </summary>
    eActivePlatform lastActivePlatform;

    [SerializeField]
    List<GameObject> activeGameObjects;

    void Awake()
    {
        this.UpdateActivePlatformObject();
    }

    void UpdateActivePlatformObject()
    {
        // Values not handled by the switch leave isActive true.
        bool isActive = true;
        switch (this.activePlatform)
        {
            case eActivePlatform.None:
                isActive = false;
                break;
            case eActivePlatform.Android:
                break;
            case eActivePlatform.iOS:
                isActive = Application.platform == RuntimePlatform.IPhonePlayer;
                break;
            case eActivePlatform.UnityEditor:
                isActive = Application.isEditor;
                break;
        }

        this.activeGameObjects.ForEach(g =>
        {
            g.SetActive(isActive);
        });

        this.lastActivePlatform = this.activePlatform;
    }

    void Update()
    {
        if (this.activePlatform != this.lastActivePlatform)
        {
            this.UpdateActivePlatformObject();
        }
    }
}
