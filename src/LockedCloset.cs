/*
 * Unlocks the closet by deactivating its whole game object.
 */
using UnityEngine;

public class LockedCloset : MonoBehaviour
{
    public void unLock() {
        this.gameObject.SetActive(false);        
    }

}
