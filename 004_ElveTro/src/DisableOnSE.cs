/// <summary>
/// Declares no members, so it adds no behaviour of its own to a GameObject.
/// </summary>
public class DisableOnSE : UnityEngine.MonoBehaviour
{
}
