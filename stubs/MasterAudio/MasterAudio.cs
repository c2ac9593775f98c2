// Stand-in for Master Audio (Dark Tonic): MasterAudio, PlaylistController, EventSounds; nothing is played.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        public static float PlaylistMasterVolume = 1f;
        public static float MasterVolumeLevel = 1f;
        /// <summary>
        /// SoundsReady is fixed to true in this stub, while Master Audio's stays false until it has
        /// finished initializing.
        /// </summary>
        public static bool SoundsReady => true;
        public static bool IsWarming => false;

        public static void PlaySound(string sType)
        {
        }
    }

    // A music player whose object outlives scene loads.
    public class PlaylistController : MonoBehaviour
    {
        private static readonly List<PlaylistController> _instances = new List<PlaylistController>();
        public float PlaylistVolume = 1f;

        public static List<PlaylistController> Instances
        {
            get
            {
                _instances.RemoveAll(p => !p);
                return _instances;
            }
        }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            _instances.Add(this);
        }

        private void OnDestroy()
        {
            _instances.Remove(this);
        }

        public void ChangePlaylist(string playlistName, bool playFirstClip = true)
        {
        }

        public void StopPlaylist(bool onlyFadingClip = false)
        {
        }

        public void PlayNextSong()
        {
        }
    }

    public class EventSounds : MonoBehaviour
    {
        public bool disableSounds;
    }
}
