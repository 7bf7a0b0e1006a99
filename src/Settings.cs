/*
 * Reports mobile when the static flag is set or the runtime platform is mobile.
 */
using UnityEngine;

public class Settings
{
    private static bool isMobile = false;

    public static bool IsMobile()
    {
        return isMobile || Application.isMobilePlatform;
    }
}
