/*
 * Animates a door from the player entering and leaving its 2D trigger. It sets two opposite
 * animator flags each time and plays an opening sound only on entry.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public Animator doorAnimator;
   
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player") {
            doorAnimator.SetBool("Approaching", true);
            doorAnimator.SetBool("Leaving", false);
            FindObjectOfType<AudioManager>().Play("Door_open");
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player") {
            doorAnimator.SetBool("Leaving", true);
            doorAnimator.SetBool("Approaching", false);           
        }
    }
}
