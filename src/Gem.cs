/*
 * An item asset kind that also records which of five gem types it is.
 */
using UnityEngine;

public class Gem : Item {
    public GemType gemType;

    public enum GemType {
        GemA,
        GemB,
        GemC,
        GemD,
        GemE
    }
}
