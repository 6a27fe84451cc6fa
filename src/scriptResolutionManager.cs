/*
 * At Awake, picks the tk2d sprite platform from the screen width, saves that choice with ES2 under
 * selectedResolution, caps the frame rate at 60 and logs the result.
 */
using UnityEngine;

public class scriptResolutionManager : MonoBehaviour 
{
    void Awake()
    {
        Application.targetFrameRate = 60;

        // Widths above 1136 pick 4x, widths from 481 to 1136 pick 2x, and 480 or less pick 1x.
        if (Screen.width > 1136)
        {
            tk2dSystem.CurrentPlatform = "4x";
            ES2.Save("4x", "selectedResolution");
        }
        else if (Screen.width > 480)
        {
            tk2dSystem.CurrentPlatform = "2x";
            ES2.Save("2x", "selectedResolution");
        }
        else
        {
            tk2dSystem.CurrentPlatform = "1x";
            ES2.Save("1x", "selectedResolution");
        }

        Debug.Log("CURRENT PLATFORM (main) : " + tk2dSystem.CurrentPlatform);

        Debug.Log("Device data:");
        Debug.Log("Screen resolution: " + Screen.width + " x " + Screen.height);
    }
}
