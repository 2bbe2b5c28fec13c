/*
 * After startDelay, spawns spawnPrefab at each listed position in order, one every timeInterval,
 * and destroys each copy destroyTime after it appears; with three positions, startDelay 1 and
 * interval 2, spawns happen at 1, 3 and 5.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Times;

public class SpawnObjectsByTime : MonoBehaviour
{
    [SerializeField]
    private List<Vector3> positions;

    [SerializeField]
    private float startDelay;

    [SerializeField]
    private float timeInterval;

    [SerializeField]
    private float destroyTime;

    [SerializeField]
    private GameObject spawnPrefab;

    private int currentPosition = 0;

    public void Start()
    {
        TimeManager.PutTimeAction(startDelay, StartInterval);
    }

    private void StartInterval()
    {
        // An empty positions list makes this index throw on the first spawn.
        var go = Instantiate(spawnPrefab, positions[currentPosition], spawnPrefab.transform.rotation);
        Destroy(go, destroyTime);
        currentPosition++;
        if(currentPosition < positions.Count)
        {
            TimeManager.PutTimeAction(timeInterval, StartInterval);
        }
    }
}
