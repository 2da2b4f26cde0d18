using UnityEngine;

public class AudioControl : MonoBehaviour
{
    public static AudioControl Instance;

    public AudioClip[] clips;
    AudioSource source;

    void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Plays the clip of that name; a name that is not in the list plays nothing.
    /// </summary>
    public void OpenSound(string name)
    {
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name == name)
            {
                source.PlayOneShot(clips[i]);
                return;
            }
        }
    }
}
