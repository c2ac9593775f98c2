/*
 * Editor-created asset that holds only an array of level thumbnail sprites.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/ThumbMapScriptableObject", order = 1)]
public class ThumbMapScriptableObject : ScriptableObject
{
    public Sprite[]                     LevelThumbs;
}
