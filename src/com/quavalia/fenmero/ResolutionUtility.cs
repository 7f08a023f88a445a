/*
 * Reads the monitor's current resolution and counts it as wide when its aspect ratio is at least
 * 1.7. It then sets either fullscreen at that resolution or a smaller window.
 */
namespace com.quavalia.fenmero
{
    using UnityEngine;

    public sealed class ResolutionUtility
    {
        public static bool IsWideScreen
        {
            get
            {
                float aspectRatio = ((float)Screen.currentResolution.width) / ((float)Screen.currentResolution.height);
                return (aspectRatio >= 1.7f);
            }
        }

        public static int ScreenWidth
        {
            get
            {
                return Screen.currentResolution.width;
            }
        }

        public static int ScreenHeight
        {
            get
            {
                return Screen.currentResolution.height;
            }
        }

        public static void SetResolution(bool isFullscreen = false)
        {
            if (isFullscreen)
            {
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
            else
            {
                // The window is 120 pixels shorter than the monitor, 16:9 when wide and 4:3
                // otherwise, in integer arithmetic. Example: 1920x1080 gives 960 high and 960*16/9
                // = 1706 wide; 1920x1200, with ratio 1.6, gives 1080 high and 1440 wide.
                int height = Screen.currentResolution.height - 120;
                int width;
                if (IsWideScreen)
                {
                    width = (height * 16) / 9;
                }
                else
                {
                    width = (height * 4) / 3;
                }
                Screen.SetResolution(width, height, false);
            }
        }

    }
}
