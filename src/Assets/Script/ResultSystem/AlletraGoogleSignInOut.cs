/*
 * Lets the player sign in to or out of the cloud service with a button, and keeps two indicator
 * objects matching the CloudOnce signed-in state. OnEnable subscribes to the change event and
 * syncs the indicators at once. A click disables the button, and it is enabled again in
 * OnSignedInChanged.
 */
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AlletraGoogleSignInOut : MonoBehaviour
{
    [SerializeField]
    private GameObject offObject;

    [SerializeField]
    private GameObject onObject;

    [SerializeField]
    private Button button;

    private AlletraCloud alletraCloud;

    private void OnEnable()
    {
        Cloud.OnSignedInChanged += OnSignedInChanged;
        if (alletraCloud == null)
        {
            alletraCloud = AlletraCloud.Instance;
        }
        onObject.SetActive(Cloud.IsSignedIn);
        offObject.SetActive(!Cloud.IsSignedIn);
    }

    private void OnDisable()
    {
        Cloud.OnSignedInChanged -= OnSignedInChanged;
    }

    private void OnSignedInChanged(bool isSignedIn)
    {
        onObject.SetActive(isSignedIn);
        offObject.SetActive(!isSignedIn);
        button.interactable = true;
    }

    public void OnClickGPGSButton()
    {
        button.interactable = false;
        if (Cloud.IsSignedIn)
        {
            // The auto-sign-in preference is saved before the sign-out or sign-in request, so it
            // matches the chosen state.
            alletraCloud.UpdateAutoSignIn(false);
            Cloud.SignOut();
        }
        else
        {
            alletraCloud.UpdateAutoSignIn(true);
            alletraCloud.Initialize();
        }
    }
}
