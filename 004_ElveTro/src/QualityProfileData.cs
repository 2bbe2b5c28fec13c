/*
 * Profile record of the low-quality choice and whether the optimization prompt was shown.
 */
using UnityEngine;
using ElveTro.Common.Profile;

[System.Serializable]
public class QualityProfileData : IProfileData
{
    public string ModuleName => "Quiality";

    public bool isLowQuality;
    public bool messageReceived;

}
