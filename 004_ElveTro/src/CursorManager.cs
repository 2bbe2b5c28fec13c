/*
 * Keeps the mouse cursor in line with the player's system-cursor setting, using either the OS
 * cursor or a software-drawn texture from the image buffer. Start stores this instance in a static
 * field, reads the saved setting if a profile exists, and subscribes to settings, training and
 * dialog events that reapply the cursor. The static SetCursor(cursorId) reads that field, so it
 * needs Start to have run first.
 */
using UnityEngine;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;
using ElveTro.Common.UserSettingsSystem;

public class CursorManager : MonoBehaviour
{
    bool isSystemCursor = false;
    private static CursorManager cursorManager;

    private void Start()
    {
        // The static SetCursor(cursorId) reaches the instance only through this field.
        cursorManager = this;
        
        EM.StartListening(UserSettingsEventTypes.Changed, OnUserSettingsChanged);
        EM.StartListening(EventTypes.BeforeTraining, OnBeforeTraining);
        EM.StartListening(UIEventTypes.UIDialogVisibileChanged, OnUIDialogVisibileChanged);

        if (ProfileManager.HasProfile)
        {
            CommonSettings settingsData = ProfileManager.GetProfileData<CommonSettings>();
            isSystemCursor = settingsData.systemCursor;
        }
        SetCursor();
    }
    
    private void OnUIDialogVisibileChanged(object data)
    {
        // Reapplies the cursor only when a dialog becomes visible, not when it hides.
        if ((bool)data)
        {
            SetCursor();
        }
    }
    
    private void OnBeforeTraining()
    {
        SetCursor();
    }
    
    private void OnUserSettingsChanged()
    {
        var settingsData = ProfileManager.GetProfileData<CommonSettings>();
        isSystemCursor = settingsData.systemCursor;
        SetCursor();
    }

    private void SetCursor()
    {
        if (isSystemCursor)
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
        else
        {
            Cursor.SetCursor(ImageBuffer.GetTexture("cursors/default"), Vector2.zero, CursorMode.ForceSoftware);
        }
    }
    
    public static void SetCursor(string cursorId)
    {
        if (cursorManager.isSystemCursor)
        {
            return;
        }
        
        if (string.IsNullOrEmpty(cursorId))
        {
            cursorManager.SetCursor();
            return;
        }
        
        // For example, "hand" loads "cursors/hand", and a missing texture falls back to
        // "cursors/default".
        var t = ImageBuffer.GetTexture("cursors/" + cursorId);
        if (t == null)
        {
            t = ImageBuffer.GetTexture("cursors/default");
        }
        
        Cursor.SetCursor(t, new Vector2(0, 0), CursorMode.ForceSoftware);
    }
    
}
