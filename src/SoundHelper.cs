/*
 * Plays the upgrade clip from Resources once at the world origin.
 */
using UnityEngine;

public static class SoundHelper
{
    public static void Upgrade()
    {
        AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sounds/upgrade"), Vector3.zero);
    }
}
