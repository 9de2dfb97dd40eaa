using UnityEngine;

public class FollowCam : MonoBehaviour
{
    public float smoothSpeed = 0.125f;

    private GameObject playerObj;
    public Vector3 offset;

    // Start is called before the first frame update
    void Start()
    {
        playerObj = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        Vector3 desiredPosition = playerObj.transform.position + offset;
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
        transform.position = smoothedPosition;
    }
}
