/*
 * Test component that initializes the cloud service and, once initialization completes, opens the
 * achievements overlay; OnGUI prints the sign-in state and whether completion has arrived.
 */
using UnityEngine;

public class CloudOneceTest : MonoBehaviour {
    private bool isInitialize = false;

    private void Awake()
    {
        Trollpants.CloudOnce.Cloud.OnInitializeComplete += DoneInitialize;

        Trollpants.CloudOnce.Cloud.Initialize(false, true, false);
    }

    public void DoneInitialize()
    {
        // Unsubscribing here means later completions no longer reach this handler.
        Trollpants.CloudOnce.Cloud.OnInitializeComplete -= DoneInitialize;

        isInitialize = true;

        ShowAchievements();
    }

    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 200, 300), Trollpants.CloudOnce.Cloud.IsSignedIn.ToString());
        GUI.Label(new Rect(0, 300, 200, 300), isInitialize.ToString());
    }

    void ShowAchievements()
    {
        Trollpants.CloudOnce.Cloud.Achievements.ShowOverlay();
    }
}
