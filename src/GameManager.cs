/*
 * Holds the instance set in Awake and loads scenes by name through Unity's SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    void Awake()
    {
        instance = this;
    }

    public void GotoScene(string scene_name)
    {
        SceneManager.LoadScene(scene_name);
    }
}
