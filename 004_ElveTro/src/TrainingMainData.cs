/*
 * Serializable main-data record with one flag, stored under module name TrainingMain.
 */
using UnityEngine;
using ElveTro.Common.Profile;

[System.Serializable]
public class TrainingMainData : IMainData
{
    public bool complexityTrainingCompleted;
    public string ModuleName => "TrainingMain";
}
