/*
 * Plays one clip, chosen at random from the serialized array, as music when the object starts.
 */
using System;
using UnityEngine;
using ElveTro.Audio;

public class AudioRandomMusicInvoker : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] clips;
    
    void Start()
    {
        System.Random rand = new System.Random();
        // Next(Length) yields 0 to Length-1, so the array needs at least one clip.
        int n = rand.Next(clips.Length);
        AudioManager.PlayMusic(clips[n], true);
    }
}
