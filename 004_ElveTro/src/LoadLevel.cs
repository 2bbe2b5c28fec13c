public class LoadLevel : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Takes one string so a UnityEvent in the inspector can call it.
    /// </summary>
    public void Load(string name)
    {
        LoadManager.Load(name);
    }
}
