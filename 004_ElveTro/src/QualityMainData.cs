/*
 * Serializable main-data record with one flag, stored under module name QualityMain.
 */
using UnityEngine;
using ElveTro.Common.Profile;

[System.Serializable]
public class QualityMainData : IMainData
{
    public bool previousQuality;
    public string ModuleName => "QualityMain";
}
