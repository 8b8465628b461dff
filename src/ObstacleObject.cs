using UnityEngine;

public class ObstacleObject : MonoBehaviour
{
    public bool isDestructible;

    /// <summary>
    /// Takes the obstacle out of play.
    /// </summary>
    public void obstacleAttacked()
    {
        gameObject.SetActive(false);
    }
}
