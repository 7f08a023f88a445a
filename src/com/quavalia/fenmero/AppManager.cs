/*
 * Handles the Escape key each frame, per platform: in the Windows player or editor it calls
 * ResolutionUtility.SetResolution with the opposite of the current full-screen state, and on
 * Android it calls AndroidUtility.OnBackHome.
 */
using UnityEngine;

namespace com.quavalia.fenmero
{
    public class AppManager : Singleton<AppManager>
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer
                || Application.platform == RuntimePlatform.WindowsEditor) {
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    ResolutionUtility.SetResolution(!Screen.fullScreen);
                }
            }
            else if (Application.platform == RuntimePlatform.Android) {
                // Unity reports the Android back button as KeyCode.Escape.
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    AndroidUtility.OnBackHome();
                }
            }
        }

        void OnDestroy()
        {
        }
    }
}
