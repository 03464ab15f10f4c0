using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the active scene again, so that the level set in DataHandler is built.
/// </summary>
public class SceneChanger : MonoBehaviour {
    public void reload() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
