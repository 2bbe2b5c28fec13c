using UnityEngine;
using ElveTro.Gameplay.LevelResultSystem.UI;
using ElveTro.Gameplay.LevelResultSystem;

public class VictoryFireworks : MonoBehaviour
{
    [SerializeField] private GameObject obj = default;

    /// <summary>
    /// Turns obj on when a level result arrives. The listener is never removed.
    /// </summary>
    void Start()
    {
        EM.StartListening((int) LevelResultEventTypes.LevelResult, data =>
        {
            obj.SetActive(true);
        });
    }
}
