// Stand-in for CameraPlay (camera effects package): MangaFlash; nothing is drawn.
using UnityEngine;

public static class CameraPlay
{
    public static void MangaFlash(float x, float y, float duration, int speed, Color32 color)
    {
    }
}
