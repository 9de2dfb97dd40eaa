using UnityEngine;

/// <summary>
/// Holds no behaviour; the detected flag is never read here.
/// </summary>
public class TestScript : MonoBehaviour
{
    public bool detected;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
