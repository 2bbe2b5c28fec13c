/*
 * Dialog with the id "TasksDialog" and a serialized list of quest item views; enabling it runs
 * only the base UIDialog behavior.
 */
using System.Collections.Generic;
using ElveTro.Common.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace ElveTro.Gameplay.QuestSystem
{
public class TasksDialog : UIDialog
{
    [SerializeField] private List<QuestItemView> taskItemViews;

    public override string DialogId => "TasksDialog";

    protected override void OnEnable()
    {
        base.OnEnable();
    }
}
}
