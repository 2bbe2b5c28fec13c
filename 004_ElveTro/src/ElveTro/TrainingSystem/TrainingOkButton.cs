/*
 * Pressing this button closes the enclosing TrainingCase's training, fires ConfirmMenuClick, runs
 * afterAction and customAction, and then hides the case, so puzzle and comics cases run their
 * follow-ups too. Needs a TrainingCase on this object or a parent.
 */
namespace ElveTro.TrainingSystem
{
    public class TrainingOkButton : WorldUIButton
    {
        protected override void OnDown()
        {
            var trainingCase = GetComponentInParent<TrainingCase>();

            TrainingSystem.CloseTraining(trainingCase.TrainingId);
            EM.Trigger(EventTypes.ConfirmMenuClick);
            trainingCase.afterAction.Invoke();
            trainingCase.customAction?.Invoke();
            trainingCase.gameObject.SetActive(false);
        }

        protected override void OnEnter()
        {
        }

        protected override void OnExit()
        {
        }
    }
}
