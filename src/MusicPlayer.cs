using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps one music object alive across scene loads and removes it once any scene other than build
/// index 1 becomes active.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
    public static MusicPlayer player;

    AudioSource music;

    private void Awake()
    {
        if (player == null)
        {
            player = this;
        }
        else
        {
            // A second copy destroys itself. DontDestroyOnLoad still runs on it after that, on an
            // object that is already going away.
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {
        music = GetComponent<AudioSource>();
        music.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if ( UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != 1)//MAIN MENU IS ON BUILD INDEX 1
            Destroy(gameObject);
    }
}
