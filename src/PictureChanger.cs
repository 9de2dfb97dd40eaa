/*
 * Swaps the sprite on this object's SpriteRenderer to the assigned changed sprite when called.
 */
using UnityEngine;

public class PictureChanger : MonoBehaviour
{
    public Sprite defaultSprite;
    public Sprite changedSprite;

    public void ChangeSprite()
    {
        this.GetComponent<SpriteRenderer>().sprite = changedSprite;
    }
}
