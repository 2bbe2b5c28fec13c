/*
 * Empty MonoBehaviour with no fields or logic of its own.
 */
using UnityEngine;

namespace ElveTro.Audio {
    public class AudioMainObject : MonoBehaviour {
    }
}
