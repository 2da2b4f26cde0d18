/*
 * Spawns enemy waves from a text resource named "map" plus the stored map number. Each line is a
 * section, ';' separates its waves, and ',' separates the enemy prefab indices in a wave.
 */
using UnityEngine;

public class CreateEnemyControl : MonoBehaviour {

    public static CreateEnemyControl Instance;

    public GameObject[] Enemy;

    /// <summary>
    /// countTurn starts at -1 and is incremented before use, so the first call reads wave 0.
    /// </summary>
    int countTurn;
    int countMap;

    void Awake()
    {
        Instance = this;   
    }

    // Use this for initialization
    void Start () {
        countTurn = -1;
        countMap = 0;
    }

    public void ReadMap()
    {

        if(GameManagerDemo.Instance.Go.activeInHierarchy)
        {
            GameManagerDemo.Instance.Go.SetActive(false);
        }

        countTurn++;
        TextAsset data = Resources.Load("map"+PlayerPrefs.GetInt("map",1)) as TextAsset;
        string[] dataMap = data.text.Split('\n');
        // Once every section line has been played, the level is won.
        if (countMap >= dataMap.Length)
        {
            GameManagerDemo.Instance.WinCall();
            // Unlocks the map after this one, keeping any later map already unlocked.
            PlayerPrefs.SetInt("unlock", Mathf.Max(PlayerPrefs.GetInt("unlock", 1), PlayerPrefs.GetInt("map", 1) + 1));
        }
        else
        {
            string[] map = dataMap[countMap].Split(';');
            // After the last wave of a section, the counters move to the next line. The Go object
            // is shown and the camera lets the player move on.
            if(countTurn >= map.Length)
            {
                countTurn = -1;
                countMap++;

                GameManagerDemo.Instance.Go.SetActive(true);

                DeadzoneCamera.Instance.changeToMovePlayer();
            }
            else
            {
                // For the line "0,1;2", the first call spawns prefabs 0 and 1, the second spawns
                // 2, and the third goes on to the next line.
                string[] _map = map[countTurn].Split(',');
                // The camera is told how many enemies are in this wave.
                DeadzoneCamera.Instance.countEnemy = _map.Length;
                for (int i = 0; i < _map.Length; i++)
                {
                    GameObject g = Instantiate(Enemy[System.Convert.ToInt32(_map[i])]);
                
                    // Each enemy appears about 7 units left or right of the camera, give or take
                    // 0.5, at y = 0.
                    if(Random.Range(0,2) == 0)
                    {
                        g.transform.position = new Vector2(Camera.main.transform.position.x - 7 + Random.Range(-0.5f, 0.5f), 0);
                    }
                    else
                    {
                        g.transform.position = new Vector2(Camera.main.transform.position.x + 7 + Random.Range(-0.5f, 0.5f), 0);
                    }
                }
            }
        }
    }
}
