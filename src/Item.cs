/*
 * Base asset for items: a tag, an in-world object and an inventory icon.
 */
using UnityEngine;

[System.Serializable]
public abstract class Item : ScriptableObject
{
    public string itemTag;
    public GameObject physicalRepresentation;
    [SerializeField] public Sprite icon;
}
