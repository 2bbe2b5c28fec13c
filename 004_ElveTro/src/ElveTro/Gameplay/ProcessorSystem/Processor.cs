/*
 * Typed base for processors. The untyped Start and End, which accept any Listener, forward only
 * listeners of type T to the typed overrides. An exception thrown by an override is logged against
 * that listener and does not propagate to the caller.
 */
using System;
using UnityEngine;

namespace ElveTro.Gameplay.ProcessorSystem
{
/// <summary>
/// Управляет магией.
/// </summary>
public abstract class Processor<T> : IProcessor where T : Listener
{
    public abstract void Start(T obj);
    public abstract void End(T obj);

    public void Start(Listener influencedMagic)
    {
        // Listeners of any other type are skipped silently.
        if (influencedMagic is T)
        {
            try
            {
                Start(influencedMagic as T);
            }
            catch (Exception e)
            {
                Debug.LogError(e, influencedMagic);
            }
        }
    }

    public void End(Listener influencedMagic)
    {
        if (influencedMagic is T)
        {
            try
            {
                End(influencedMagic as T);
            }
            catch (Exception e)
            {
                Debug.LogError(e, influencedMagic);
            }
        }
    }
}
}
