using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElveTro.Common.Generic;
using UnityEngine;
using ElveTro.Common;
using Object = UnityEngine.Object;

namespace ElveTro.Gameplay.NeighborSystem
{
/// <summary>
/// Менеджер соседей - управляет построением пути до цели, учитывая ...
/// количество барьеров.
/// </summary>
public class NeighborManager : SingleObjectInScene<NeighborManager>
{
    /// <summary>
    /// completePath is false and path is null when the target cannot be reached.
    /// </summary>
    public struct PathResult
    {
        public bool completePath;
        public NeighborObject[] path;
    }

    /// <summary>
    /// Returns true only when to is not among from's reachable neighbours; a null end or the debug
    /// flag means no block.
    /// </summary>
    public static bool CheckBlock(NeighborObject from, NeighborObject to)
    {
        if (DebugHelperConsts.IsIgnoreBlocks)
        {
            return false;
        }

        if (from == null)
        {
            return false;
        }

        if (to == null)
        {
            return false;
        }

        return !GetNeighbors(from).Contains(to);
    }

    /// <summary>
    /// Получить путь от точки 1 до точки 2, обходя все существующие блоки.
    /// </summary>
    public static PathResult GetBlockedPath(NeighborObject from, NeighborObject to)
    {
        //алгоритм А*
        //open - список найденных мест, которые еще нужно обработать
        //close - список всех посещенных мест значения G и H по которым не требуется пересчитывать

        List<NeighborObject> openList = new List<NeighborObject>();
        // Visited points whose G and H are final.
        List<NeighborObject> closeList = new List<NeighborObject>();

        //еще нужно открыть родную точку
        openList.Add(from);
        // G, H and FromNode are written on the point objects themselves, so values from earlier
        // searches persist on points this search did not reset.
        PathResult result = new PathResult();

        while (openList.Count > 0)
        {
            NeighborObject current = FirstOptimal(openList);

            // Checked when a point is picked rather than when discovered, so the path found has
            // the fewest steps.
            if (to == current)
            {
                // The path is rebuilt from FromNode links set during this search.
                result.path = AStar.GetPathForNode(current, 1, 1);
                result.completePath = true;
                return result;
            }

            openList.Remove(current);
            closeList.Add(current);

            var neighbors = GetNeighbors(current);

            //Добавляем всех соседей
            foreach (NeighborObject point in neighbors)
            {
                if (ReferenceEquals(point, null))
                {
                    Debug.LogWarningFormat("У wp: {0} нет соседа!!!!", current.name);
                    continue;
                }

                //Защита от ненужных действий. Если мы уже проходили эту точку, то зачем она нам?                
                if (closeList.Contains(point))
                {
                    continue;
                }

                // Every neighbour hop costs 1 whatever the real distance; the straight-line
                // distance only acts as H.
                float pathLenght = current.G +
                                 1; //1 - растояние до одного соседа - все они находятся на один шаг друг от друга                
                float dist = Vector2.Distance(point.transform.position,
                    to.transform.position); //расстояние от искомой точки

                if (!openList.Contains(point))
                {
                    point.FromNode = current;
                    point.G = pathLenght;
                    point.H = dist;
                    openList.Add(point);
                }
                else if (point.G > pathLenght && point.G > 0)
                {
                    point.FromNode = current;
                    point.G = pathLenght;
                    point.H = dist;
                }
            }
        }

        result.completePath = false;
        return result;
    }

    /// <summary>
    /// Получить объект с минимальным F
    /// </summary>
    private static NeighborObject FirstOptimal(List<NeighborObject> source)
    {
        NeighborObject first = null;

        for (int i = 0; i < source.Count; i++)
        {
            // Strict less-than keeps the earliest point on ties.
            if (ReferenceEquals(first, null) || source[i].F < first.F)
            {
                first = source[i];
            }
        }

        return first;
    }

    /// <summary>
    /// Получить всех соседей данного объекта - то есть все объекты, достигаемые за
    /// один ход и не заблокированные (активные) объекты. А так же точки подкового входа.
    /// </summary>
    public static List<NeighborObject> GetNeighbors(NeighborObject sourceObject)
    {

        // Disabled points still waiting to be looked through.
        Queue<NeighborObject> objects = new Queue<NeighborObject>();        
        LinkedList<NeighborObject> founded = new LinkedList<NeighborObject>();
        LinkedList<NeighborObject> finisheds = new LinkedList<NeighborObject>();

        

        NeighborObject currentObject = sourceObject;
        objects.Enqueue(currentObject);
        
        int i = 0;
        // Breadth-first walk: active neighbours are direct results; disabled ones are passed
        // through to reach the active points beyond them.
        while (objects.Count != 0 && currentObject != null)
        {
            currentObject = objects.Dequeue();
            finisheds.AddLast(currentObject);

            foreach (var child in currentObject.Neighbors)
            {
                if (child == null)
                {
                    Debug.LogError("Объект " + currentObject.name + " имеет null ссылку в NeighborObject!", currentObject);
                    continue;
                }

                if (child.isActiveAndEnabled)
                {
                    if (!founded.Contains(child))
                    {
                        founded.AddLast(child);
                    }

                    continue;
                }

                // Skips points that are already direct neighbours of the point being expanded.
                foreach (var check in child.Neighbors.Where(x => x != null && x != currentObject && !currentObject.Neighbors.Contains(x)))
                {
                    if (!objects.Contains(check) && !finisheds.Contains(check))
                    {
                        if (check.isActiveAndEnabled)
                        {
                            if (!founded.Contains(check))
                            {
                                founded.AddLast(check);
                            }

                            continue;
                        }

                        objects.Enqueue(check);
                    }
                }
            }

            i++;

            // A limit of 1000 expansions stops runaway walks over bad link data with an exception.
            if (i > 1000)
            {
                throw new ApplicationException("С системой поиска связей что-то пошло не так. Зацикливание.");
            }
        }

        return founded.ToList();
    }
}
}
