/*
 * Reads the Dialogues sheet through DialogueDataConverter and replaces the Blocks of the shared
 * DialogueSettings with the result. It saves the settings only when a saver is passed.
 */
using System.Linq;
using SYROVIO.GoogleSheets;

public class DialogueSettingsGoogleLoader : IGoogleDataLoader
{
    #region Public methods
    public void Load(GoogleSheetsManager manager, ISheetSaver saver = null)
    {
        var items = manager.LoadData<DialogueBlock>("Dialogues", new DialogueDataConverter(), "Dialogues");
        DialogueSettings settings = SGContainer.Get<DialogueSettings>();
        settings.Blocks = items.ToList();
        saver?.Save(settings);
    }
    #endregion Public methods
}
