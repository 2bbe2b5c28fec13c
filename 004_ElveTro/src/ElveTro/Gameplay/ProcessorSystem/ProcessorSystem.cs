/*
 * Keeps a registry of processors and listeners, fed by four EM events, and pairs them in both
 * directions. A new listener is started by every processor already registered, and a new processor
 * starts every listener already registered. Removing either one first ends all of its pairs and
 * then drops it from the list. Duplicate adds, and removals of items not in the list, are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElveTro.Gameplay.ProcessorSystem
{
/// <summary>
/// Отвечает за выполнение эффектов, которе может обладать магия.
/// Имеет глобальный доступ через EventsManager
/// </summary>
public class ProcessorSystem : MonoBehaviour
{
    private LinkedList<IProcessor> processors = new LinkedList<IProcessor>();
    private LinkedList<Listener> listners = new LinkedList<Listener>();

    public IEnumerable<IProcessor> Processors => processors;
    public IEnumerable<Listener> Listners => listners;

    /// <summary>
    /// Subscriptions last from Awake to OnDestroy, so events raised before this object wakes are
    /// not received by it.
    /// </summary>
    private void Awake()
    {
        EM.StartListening(ProcessorEventTypes.AddListener, OnAddListener);
        EM.StartListening(ProcessorEventTypes.RemoveListener, OnRemoveListener);
        EM.StartListening(ProcessorEventTypes.AddProcessor, OnAddProcessor);
        EM.StartListening(ProcessorEventTypes.RemoveProcessor, OnRemoveProcessor);
    }

    private void OnDestroy()
    {
        EM.StopListening(ProcessorEventTypes.AddListener, OnAddListener);
        EM.StopListening(ProcessorEventTypes.RemoveListener, OnRemoveListener);
        EM.StopListening(ProcessorEventTypes.AddProcessor, OnAddProcessor);
        EM.StopListening(ProcessorEventTypes.RemoveProcessor, OnRemoveProcessor);
    }

    private void OnAddListener(object data)
    {
        Listener listener = (Listener) data;

        if (listners.Contains(listener))
        {
            return;
        }

        foreach (var processor in processors)
        {
            processor.Start(listener);
        }

        listners.AddLast(listener);
    }

    private void OnRemoveListener(object data)
    {
        Listener listener = (Listener)data;

        // End is sent only for a listener that was added, so every End matches an earlier Start.
        if (listners.Contains(listener))
        {
            foreach (var processor in processors)
            {
                processor.End(listener);
            }

            listners.Remove(listener);
        }
    }

    private void OnAddProcessor(object data)
    {
        IProcessor processor = (IProcessor) data;

        if (!processors.Contains(processor))
        {
            processors.AddLast(processor);

            // Iterating a ToArray snapshot keeps the loop valid even if a Start call changes the
            // listener list.
            foreach (var listener in listners.ToArray())
            {
                processor.Start(listener);
            }
        }
    }

    private void OnRemoveProcessor(object data)
    {
        IProcessor processor = (IProcessor) data;

        if (processors.Contains(processor))
        {
            // The same snapshot is used here, and the processor is removed only after it has ended
            // every listener.
            foreach (var listener in listners.ToArray())
            {
                processor.End(listener);
            }

            processors.Remove(processor);
        }
    }
}
}
