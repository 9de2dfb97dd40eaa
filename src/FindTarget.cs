using UnityEngine;

/// <summary>
/// Holds no behaviour; attaching it has no effect.
/// </summary>
public class FindTarget : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
