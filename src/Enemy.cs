/*
 * Switches the enemy between two looks: blood prints while unseen and a visible spirit form while
 * seen. It starts unseen, and the player's flashlight check calls the switch methods every frame.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public GameObject bloodPrints;
    public GameObject spiritForm;

    void Start()
    {
        bloodPrints.SetActive(true);
        spiritForm.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
 
    }

    public void IsSeen()
    {
        bloodPrints.SetActive(false);
        spiritForm.SetActive(true);
    }

    public void UnSeen()
    {
        bloodPrints.SetActive(true);
        spiritForm.SetActive(false);
    }
}
