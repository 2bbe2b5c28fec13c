/*
 * Plays the particle systems on this object, optionally setting every system's duration to a given
 * time first.
 */
using UnityEngine;

public class PlayUsingEffect : MonoBehaviour
{
  [SerializeField] bool duretionByTime = true;

  public void Play(float time)
  {
    if(duretionByTime)
    {
      // GetComponentsInChildren includes this object itself, and Play(true) also starts the
      // children; the root must have a ParticleSystem.
      foreach(var ps in GetComponentsInChildren<ParticleSystem>())
      {
        var main = ps.main;
        main.duration = time;
      }
      
      GetComponent<ParticleSystem>().Play(true);
    }
    else
      Play();
  }

  public void Play()
  {
    GetComponent<ParticleSystem>().Play(true);
  }
}
