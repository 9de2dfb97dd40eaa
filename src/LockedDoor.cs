/*
 * Unlocks the door by logging and then deactivating its game object.
 */
using UnityEngine;

public class LockedDoor : MonoBehaviour
{
    public void unLock() {
        Debug.Log("Door unlocked");
        this.gameObject.SetActive(false);
    }
}
