/*
 * Shows and flips the sound effects switch on a UI button, reading the current state from
 * SoundManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundToggleButton : MonoBehaviour {

    public Image m_buttonImage;
    public Sprite m_offSprite, m_onSprite;

	void Start () 
    {
        if(SoundManager.Get().m_bSFXEnabled == true)
        {
            m_buttonImage.sprite = m_onSprite;
        }
        else
        {
            m_buttonImage.sprite = m_offSprite;
        }
	}
    /// <summary>
    /// Brings the sprite back in line when the switch has changed elsewhere.
    /// </summary>
    public void UpdateState()
    {
        if(SoundManager.Get().m_bSFXEnabled == true)
        {
            m_buttonImage.sprite = m_onSprite;
        }
        else
        {
            m_buttonImage.sprite = m_offSprite;
        }
    }

    public void Pressed()
    {
        // The click plays before the switch flips, so it is heard when turning effects off but
        // plays silently when turning them on.
        SoundManager.Get().PlaySoundEffect(MelriLio_Enums.SFX.BUTTON_PRESS, false);
        SoundManager.Get().ToggleSFX(!SoundManager.Get().m_bSFXEnabled);
        if(SoundManager.Get().m_bSFXEnabled == true)
        {
            m_buttonImage.sprite = m_onSprite;
        }
        else
        {
            m_buttonImage.sprite = m_offSprite;
        }
    } 
}
