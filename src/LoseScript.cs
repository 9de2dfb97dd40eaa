/*
 * Ends the game when the player touches this trigger. The first touch while the player is alive
 * spawns the UI prefab, plays the death sound and marks the player dead, so later touches do
 * nothing.
 */
using UnityEngine;

public class LoseScript : MonoBehaviour
{
    public GameObject uiPrefab;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player") 
        {
            PlayerController playerController = col.gameObject.GetComponent<PlayerController>();

            if (playerController.GetStatus()) 
            {
                Instantiate(uiPrefab);
                FindObjectOfType<AudioManager>().Play("Death");
                playerController.SetStatus(false);
            }
        }
    }
}
