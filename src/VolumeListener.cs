/*
 * Applies Toolbox's music and effect volumes to MasterAudio when VolumeChanged is called, doing
 * nothing until MasterAudio reports its sounds are ready.
 */
using UnityEngine;

public class VolumeListener : MonoBehaviour
{

    private CustomAudioEvents         _customAudioEvents;

    private void Awake()
    {
        _customAudioEvents       = GetComponent<CustomAudioEvents>();
    }

    public void VolumeChanged()
    {
        if (!DarkTonic.MasterAudio.MasterAudio.SoundsReady) return;
        // Playlist volumes are reset before the master levels are set from Toolbox.
        _customAudioEvents.ResetPlayListVolumes();
        DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume      = Toolbox.Instance.VolumeMusic;
        DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel         = Toolbox.Instance.VolumeSFX;
    }
}
