using UnityEngine;
using UnityEngine.Events;
using ElveTro.Gameplay.LevelResultSystem.UI;
using ElveTro.Gameplay.LevelResultSystem;

public class VictoryFireworks : MonoBehaviour
{
    [SerializeField] private GameObject obj = default;
    private UnityAction<object> onLevelResult;

    /// <summary>
    /// Turns obj on when a level result arrives. The listener is removed at destroy.
    /// </summary>
    void Start()
    {
        EM.StartListening(LevelResultEventTypes.LevelResult, onLevelResult = data =>
        {
            obj.SetActive(true);
        });
    }

    void OnDestroy()
    {
        EM.StopListening(LevelResultEventTypes.LevelResult, onLevelResult);
    }
}
