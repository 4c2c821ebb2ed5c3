using UnityEngine;

/// <summary>
/// A customer who comes for the wifi: sits on a couch, gets angry while the router fails, and
/// leaves.
/// </summary>
public class CustomerWifi : MonoBehaviour
{
    public Animator animator;
    public GameObject angry_face;

    public void DoWifiIntro()
    {
        animator.SetTrigger("wifi");
    }

    public void SetAngry(bool is_angry)
    {
        angry_face.SetActive(is_angry);
    }

    /// <summary>
    /// Leaves the couch and the level.
    /// </summary>
    public void Exit()
    {
        transform.SetParent(null);
        Destroy(gameObject);
    }
}
