/*
 * A panel is open exactly while its own GameObject is active.
 */
using UnityEngine;

public class BasePanel : MonoBehaviour {

    public void BringIn() { gameObject.SetActive(true); }
    public void BringOut() { gameObject.SetActive(false); }
    public bool IsActive() { return gameObject.activeSelf; }
}
