using System.Collections;
using UnityEngine;

/// <summary>
/// Follows the player's furthest x to the right. Once it has gone distance past where it was
/// freed it stops and the next stage begins; it follows again when the stage is over.
/// </summary>
public class DeadzoneCamera : MonoBehaviour
{
    public static DeadzoneCamera Instance;

    public float MinX;
    public int countEnemy;
    public float distance;

    bool isMovePlayer = true;
    float startX;
    float posY;

    void Awake()
    {
        Instance = this;
        startX = transform.position.x;
        posY = transform.position.y;
    }

    void Update()
    {
        if (isMovePlayer)
        {
            float x = Mathf.Clamp(MinX, transform.position.x, startX + distance);
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
            if (x >= startX + distance)
            {
                isMovePlayer = false;
                CreateEnemyControl.Instance.ReadMap();
            }
        }
    }

    public void changeToMovePlayer()
    {
        isMovePlayer = true;
        startX = transform.position.x;
    }

    /// <summary>
    /// One enemy of the wave has died; the next wave comes when none is left.
    /// </summary>
    public void CheckEnemy()
    {
        countEnemy--;
        if (countEnemy <= 0)
        {
            CreateEnemyControl.Instance.ReadMap();
        }
    }

    public void rungCam()
    {
        StartCoroutine(rung());
    }

    IEnumerator rung()
    {
        for (int i = 0; i < 6; i++)
        {
            transform.position = new Vector3(transform.position.x, posY + Random.Range(-0.1f, 0.1f), transform.position.z);
            yield return new WaitForSeconds(0.02f);
        }
        transform.position = new Vector3(transform.position.x, posY, transform.position.z);
    }
}
