using UnityEngine;

/// <summary>
/// Holds the input lock shared by GameController, LightGrid and AdManager. It is one flag, not a
/// counter: StartGame's level start unlocks with no lock before it.
/// </summary>
public class UIManager : MonoBehaviour {

    public static UIManager Instance;

    private bool m_inputLocked = false;

    void Awake() {
        Instance = this;
    }

    public void LockInput() { m_inputLocked = true; }
    public void UnlockInput() { m_inputLocked = false; }
    public bool InputLocked() { return m_inputLocked; }
}
