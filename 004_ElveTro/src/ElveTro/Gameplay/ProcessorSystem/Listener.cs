/*
 * Registers this component with the processor system through EM events: first on OnStart2, then
 * again on each later enable, and it is unregistered on every disable.
 */
using ElveTro.Gameplay.ObjectBehaviourSystem;
using UnityEngine;

namespace ElveTro.Gameplay.ProcessorSystem
{
/// <summary>
/// Дает магии возможность управлять собой.
/// Добавляем на механику.
/// </summary>
public class Listener : ObjectBehaviour
{
    private bool isStarted;

    public override void OnStart2()
    {
        if (!isStarted)
        {
            EM.Trigger(ProcessorEventTypes.AddListener, this);
            isStarted = true;
        }
    }

    private void OnEnable()
    {
        // Enabling before the first OnStart2 does nothing, so the first registration always comes
        // from OnStart2.
        if (isStarted)
        {
            EM.Trigger(ProcessorEventTypes.AddListener, this);
        }
    }

    private void OnDisable()
    {
        EM.Trigger(ProcessorEventTypes.RemoveListener, this);
    }
}
}
