/*
 * Keeps a pool of pending object actions and a list of registered worker characters, and hands
 * each pending action to the nearest free worker allowed for it. AddAction and UpdateQueue only
 * raise a flag. The assignment pass runs on the next OnUpdate tick, so several additions in one
 * frame are handled in a single pass. Bonus characters become candidates only while the magic
 * events have recorded "MagicBonusWorker", either as the current magic or as an invoked one.
 * CheckPossibility is a separate check of whether any ready listed worker can reach a sender, and
 * it can show block indicators and draw a path. The instance is set in Awake, and every static
 * member reads it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Common;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.NeighborSystem;
using ElveTro.PathFind;
using ElveTro.Gameplay.MagicSystem;


public sealed class ActionQueue : UpdateBehaviour
{
    /// <summary>
    /// Holds the id of the one magic started through StartUsing; an empty string means none is
    /// running.
    /// </summary>
    public static string currentMagic = "";
    /// <summary>
    /// Gets one entry per StartUsingByInvoker event, and each EndUsingByInvoker removes one
    /// matching entry. An id that was started twice stays listed until both starts are ended.
    /// </summary>
    public static List<string> currentInvokedMagics = new List<string>();

    /// <summary>
    /// Assigned in Awake. The static members dereference it without a check, so calling them before
    /// Awake throws a NullReferenceException.
    /// </summary>
    private static ActionQueue _inst;
    private static ActionQueue instance
    {
        get
        {
            return _inst;
        }
    }
    public static List<Character> Workers
    {
        get
        {

            return instance.workers;
        }
    }
  
    /// <summary>
    /// Copied onto each added action as the key that _UpdateQueue sorts by.
    /// </summary>
    private int indexElement;
    /// <summary>
    /// Raised by UpdateQueue and consumed by OnUpdate, so at most one assignment pass runs per
    /// tick.
    /// </summary>
    private bool needUpdateQueue = false;

    private void Awake()
    {
        _inst = this;
        EM.StartListening(CharacterEventTypes.ClearActions, ClearActionList);
        EM.StartListening(MagicEventTypes.StartUsing, OnStartMagic);
        EM.StartListening(MagicEventTypes.EndUsing, OnEndMagic);
        EM.StartListening(MagicEventTypes.StartUsingByInvoker, OnStartMagicByInvoker);
        EM.StartListening(MagicEventTypes.EndUsingByInvoker, OnEndMagicByInvoker);

    }
    /// <summary>
    /// Returns true as soon as any registered worker is free, bonus characters included, whatever
    /// magic is active. It returns false when no workers are registered.
    /// </summary>
    public static bool HasFreeWorker
    {
        get
        {
            for (int i = 0; i < instance.workers.Count; i++)
            {
                if (instance.workers[i].IsFree)
                {
                    return  true;
                }
            }
            return false;
        }
    }
    private List<Character> workers = new List<Character>();

    public static void AddWorker(Character worker)
    {
        if (!instance.workers.Contains(worker))
        {
            instance.workers.Add(worker);
        }
    }

    public static void RemoveWorker(Character worker)
    {
        if (instance.workers.Contains(worker))
        {
            instance.workers.Remove(worker);
        }
    }

    /// <summary>
    /// Holds actions not yet handed to a worker. AddAction's check keeps it to one entry per
    /// ObjectControl.
    /// </summary>
    private List<PoolItemData> Pool = new List<PoolItemData>();

    /// <summary>
    /// A second action for an object that is already pending is ignored, and the existing entry
    /// keeps its data.
    /// </summary>
    public static void AddAction(PoolItemData data)
    {
        if (instance.Pool.Any(x => x.obj == data.obj)) return;
        
        data.index = instance.indexElement;
        instance.Pool.Add(data);
        UpdateQueue();

    }
    
    /// <summary>
    /// Returns false and logs an error when no pending entry exists, for example because
    /// _UpdateQueue already gave the action to a worker. SingleOrDefault would throw if two entries
    /// matched, which AddAction's duplicate check prevents.
    /// </summary>
    public static bool RemoveAction(ObjectControl instanceObj)
    {
        var item = instance.Pool.SingleOrDefault(x => x.obj == instanceObj);

        if (item != null)
        {
            instance.Pool.Remove(item);
            return true;
        }
        else
        {
            Debug.LogError("Попытка удалить действие неудачна!");
            return false;
        }

    }

    private ActionQueue()
    {
        this.indexElement = 0;
    }

    /// <summary>
    /// Goes through pending actions in index order. For each one it picks, among free workers
    /// listed in item.workers, the worker with the shortest path from its position to the object's
    /// BlockedWaypoint. Assigned actions leave the pool, and the rest wait for the next UpdateQueue
    /// call.
    /// </summary>
    private static void _UpdateQueue()
    {
        if (instance.Pool.Count == 0) return;
        
        // OrderBy is a stable sort, so actions with equal indexes keep the order in which they
        // were added.
        instance.Pool = instance.Pool.OrderBy(x => x.index).ToList();

        // Loops over a copy because Pool.Remove runs inside the loop, and changing a List during
        // its own foreach would throw.
        foreach (var item in instance.Pool.ToArray())
        {
            Character appropriateWorker = null;
            float pathToObject = -1;
            List<string> objWorkers = item.workers;

            IEnumerable<Character> workers = null;

            if(currentMagic == "MagicBonusWorker" || currentInvokedMagics.Contains("MagicBonusWorker"))
            {
                workers = instance.workers.Where(x => objWorkers.Contains(x.ObjectId)
                && x.IsFree);
            }
            else
            {
                workers = instance.workers.Where(x => objWorkers.Contains(x.ObjectId)
                && x.IsFree 
                && !x.IsBonusCharacter);
            }

            bool isBlocked = false;

            foreach (var worker in workers)
            {
                PathApproaches approaches = item.obj.GetComponentInParent<PathApproaches>();

               PathResult approachResult = PathFinder.GetPath(worker.Position, approaches.BlockedWaypoint);

                // The first worker is always taken, because pathToObject starts at -1. A later
                // worker wins only with a strictly shorter path. Example: lengths 5 then 3 pick
                // the second worker, while lengths 3 then 3 keep the first.
                if(pathToObject == -1 || approachResult.length < pathToObject)
                {
                    pathToObject = approachResult.length;
                    appropriateWorker = worker;
                    isBlocked = false;
                }
                else
                {
                    isBlocked = true;
                }
            }

            if(appropriateWorker != null)
            {
                PathApproaches approaches = item.obj.GetComponentInParent<PathApproaches>();

                appropriateWorker.PutAction(approaches, item.obj, item.activationAction);
                instance.Pool.Remove(item);
            }
            else if(isBlocked)
            {
                Debug.LogError($"Путь до объекта заблокирован!");
            }
            else
            {
                Debug.Log("Нет доступного персонажа!");
            }
                
        }

        // Raised after every pass over a non-empty pool, even when no action was assigned.
        EM.Trigger(EventTypes.ActionQueueUpdate, instance.workers);
    }

    /// <summary>
    /// Returns NoWorkers for a null list or when no listed worker is ready. It returns OK at the
    /// first worker whose neighbor object is not blocked from sender. Otherwise it returns
    /// PathNotAvailable. It checks IsReady, not IsFree as the queue does.
    /// </summary>
    public static ActionQueueResult CheckPossibility(NeighborObject sender, List<string> activationCharacters, bool showBlocked)
    {
        if (activationCharacters == null) return ActionQueueResult.NoWorkers;

        var workers = instance.workers.Where(x => x.IsReady 
        && activationCharacters.Contains(x.ObjectId));

        NeighborObject lastBlockedObject = null;

        // Where never returns null, so the real test here is Any.
        if (workers != null && workers.Any())
        {
            Character lastCharacterBlocked = null;

            foreach (var worker in workers)
            {
                var workerNeighborObject = worker.GetNeighborObject();

                if (!NeighborManager.CheckBlock(workerNeighborObject, sender))
                {
                    // A reachable worker clears any previously drawn blocked path.
                    if (showBlocked)
                        PathRendererPool.ResetRender();

                    return ActionQueueResult.OK;
                }
                else
                {
                    var blockedPath = NeighborManager.GetBlockedPath(workerNeighborObject, sender);
                    if(blockedPath.path != null)
                    {
                        // Overwritten on each blocked worker, so only the last blocked worker's
                        // final path node gets highlighted below.
                        lastBlockedObject = blockedPath.path.LastOrDefault();
                    }

                    if (showBlocked)
                    {
                        // BroadcastMessage reaches every component on the object and its children.
                        // Handlers such as CharacterBlockInformationControl.OnBlocked pick it up,
                        // and the option avoids an error when nothing handles it.
                        sender.BroadcastMessage("OnBlocked", sender.GetComponent<ObjectControl>(), SendMessageOptions.DontRequireReceiver);
                        worker.BroadcastMessage("OnBlocked", SendMessageOptions.DontRequireReceiver);

                        lastCharacterBlocked = worker;
                    }
                }
            }

            if (showBlocked)
            {
                if(lastBlockedObject != null)
                {
                    lastBlockedObject.BroadcastMessage("OnBlocked", sender.GetComponent<ObjectControl>(), SendMessageOptions.DontRequireReceiver);
                }

                if(lastCharacterBlocked != null)
                {
                    // Draws the path from the first approach of the last blocked worker's base to
                    // the sender's approaches.
                    var target =  lastCharacterBlocked.characterBase.GetComponentInParent<PathApproaches>().Approaches.FirstOrDefault();
                    var pathApproaches = sender.GetComponent<PathApproaches>();

                    if(target != null && pathApproaches != null)
                    {
                        PathFinder.DrawPath(target.Position, pathApproaches);
                    }
                }
            }

            return ActionQueueResult.PathNotAvailable;
        }
        return ActionQueueResult.NoWorkers;
    }

    public void OnStartMagic(object data)
    {
        // Throws InvalidCastException if the payload is not a MagicData.
        currentMagic = ((ElveTro.Gameplay.MagicSystem.MagicData)data).Id;
    }

    public void OnEndMagic(object data)
    {
        // Any EndUsing clears the value, whichever magic ended.
        currentMagic = "";
    }

    public void OnStartMagicByInvoker(object data)
    {
        string magic = (string)data;
        currentInvokedMagics.Add(magic);
    }

    public void OnEndMagicByInvoker(object data)
    {
        string magic = (string)data;
        currentInvokedMagics.Remove(magic);
    }

    public static void UpdateQueue()
    {
        instance.needUpdateQueue = true;
    }

    /// <summary>
    /// Checks only pending actions, so an action already handed to a worker no longer counts for
    /// that character.
    /// </summary>
    public static bool HasActions(string characterId)
    {
        for (int i = 0; i < instance.Pool.Count; i++)
        {
           if(instance.Pool[i].workers.Contains(characterId))
            {
                return true;
            }
        }
        return false;
    }

    public override void OnUpdate(float dt)
    {
        if (needUpdateQueue)
        {
            // The flag is cleared before the pass runs. An UpdateQueue call made during the pass
            // therefore schedules another pass on the next tick instead of being lost.
            needUpdateQueue = false;
            _UpdateQueue();
        }
    }

    public void ClearActionList()
    {
        // Drops only pending entries. Actions already given to workers through PutAction are
        // untouched.
        instance.Pool.Clear();
    }
}
