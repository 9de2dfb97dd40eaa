/*
 * Activates the assigned enemy object and logs that it was generated.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject enemy;

    public void EnemyGenerator(Vector3 position) {
        enemy.SetActive(true);
        Debug.Log("Enemy Generated!");
    }
}
