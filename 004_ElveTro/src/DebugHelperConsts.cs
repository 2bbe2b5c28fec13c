using UnityEngine;

public static class DebugHelperConsts
{
    /// <summary>
    /// These are static fields, so their values outlive scene loads. A timeScale of 1 means normal
    /// speed.
    /// </summary>
    public static float timeScale = 1f;
    
    // Super speed move mode enabled
    public static bool IsSuperSpeedMoveMode = false;

    // Super speed activate mode enabled
    public static bool IsSuperSpeedActivateMode = false;

    // Super recharge mode enabled
    public static bool IsSuperRechargeMode = false;

    public static bool IsEndlessResources = false;
    
    public static bool IsIgnoreBlocks = false;
}
