// Stand-in for the third-party SoundManager: only its global music volume, which is kept. No sound is played.
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static float globalMusicVolume { get; set; } = 1f;
}
