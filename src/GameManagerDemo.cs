/*
 * Keeps the latest awakened instance in Instance and activates the win or lose screen on request,
 * and GameScene's Over checks those screens to stop.
 */
using UnityEngine;

public class GameManagerDemo : MonoBehaviour
{
    public static GameManagerDemo Instance;

    /// <summary>
    /// The go-on sign, shown between stages.
    /// </summary>
    public GameObject Go;
    public GameObject Win;
    public GameObject Lose;

    void Awake()
    {
        Instance = this;
    }

    public void WinCall()
    {
        Win.SetActive(true);
    }

    public void LoseCall()
    {
        Lose.SetActive(true);
    }
}
