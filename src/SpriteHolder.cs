/*
 * Holds one sprite set in the inspector and returns it.
 */
using UnityEngine;

public class SpriteHolder : MonoBehaviour
{
    public Sprite sprite;

    public Sprite getSprite()
    {
        return sprite;
    }
}
