/*
 * Shows player messages on a text element for a set time. Start hides the text and subscribes to
 * the player's display event. Each message resets the countdown, and Update hides the text once it
 * runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_manager : MonoBehaviour
{
    public Text msg;
    private float timer;

    public GameObject player;

    void Start()
    {
        msg.gameObject.SetActive(false);

        player = GameObject.FindWithTag("Player");
        player.GetComponent<PlayerController>().displayTextToUI += DisplayAndShowMsg;
    }

    void Update()
    {
        timer -= Time.deltaTime;

        if (timer <= 0)
        {
            msg.gameObject.SetActive(false);
        }
    }

    public void DisplayAndShowMsg(string _msg, float duration)
    {
        timer = duration;

        msg.text = _msg;
        msg.gameObject.SetActive(true);
    }
}
