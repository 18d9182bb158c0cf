/*
 * Represents one grid tile that flips between lit and unlit colours with a half-turn animation. It
 * keeps a static count of lit tiles across every instance, which GameController reads to detect a
 * cleared board. A tile can also be highlighted, which darkens its colour and makes it pulse in
 * scale until SetUsed or SetUnused clears it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UnityEngine.UI.Image))]

public class LightBlock: MonoBehaviour {

    private bool m_lit;
    private UnityEngine.UI.Image m_sprite;
    public Color m_onColor;
    public Color m_offColor;
    public float m_flipDuration = 0.2f;
    public Tweener.Type m_flipTween;
    private bool m_used;
    private bool m_highLighted;
    private float m_highLightedTime;

    /// <summary>
    /// Shared by all tiles and changed only when a tile's state really changes, so repeated TurnOn
    /// or TurnOff calls do not skew it. Nothing in this class resets it.
    /// </summary>
    private static int s_lightsOn = 0;

    public bool IsHighlighted() { return m_highLighted; }
    public static int GetLightsOn() { return s_lightsOn; }

    public void Awake() {
        m_sprite = this.gameObject.GetComponent<UnityEngine.UI.Image>();
      
    }

    public bool IsUsed() { return m_used; }
    public void SetUnused() { m_used = false; if (m_highLighted) { m_highLighted = false; this.gameObject.transform.localScale = Vector3.one; } }
    public void SetUsed() { m_used = true; if (m_highLighted) { m_highLighted = false; this.gameObject.transform.localScale = Vector3.one; } }

    public void ToggleLight() {
        if (m_lit) {
            TurnOff();
        } else {
            TurnOn();
        }
    }

    public void TurnOff() {
        if (m_lit) {
            s_lightsOn -= 1;
        }
        m_lit = false;
        StartCoroutine(Flip());
    }

    public void TurnOn() {
        if (!m_lit) {
            s_lightsOn += 1;
        }
        m_lit = true;
        StartCoroutine(Flip());
    }

    /// <summary>
    /// Rotates the tile from 0 to 180 degrees about x and swaps the colour once the tween passes
    /// halfway, while the tile is edge-on. The block after the loop applies the colour if the loop
    /// ended before that point.
    /// </summary>
    IEnumerator Flip() {
        float time = 0;
        bool passedHalf = false;
        float progress = 0;

        while (time < m_flipDuration) {
            progress = Tweener.Tween(m_flipTween,time,0,1,m_flipDuration);
            transform.localRotation = Quaternion.Euler(progress * 180, 0, 0);
            time += Time.deltaTime;
            if (!passedHalf && progress > 0.5f) {
                passedHalf = true;
                if (m_lit) {
                    m_sprite.color = m_onColor;
                } else {
                    m_sprite.color = m_offColor;
                }
                // The highlight tint is applied again because setting the base colour above
                // replaced it.
                if (m_highLighted) {
                    Color newColor = m_sprite.color;
                    newColor.r -= 0.3f;
                    newColor.g -= 0.3f;
                    newColor.b -= 0.3f;
                    m_sprite.color = newColor;
                }
            }
            yield return null;
        }

        if (!passedHalf) {
            if (m_lit) {
                m_sprite.color = m_onColor;
            } else {
                m_sprite.color = m_offColor;
            }
            if (m_highLighted) {
                Color newColor = m_sprite.color;
                newColor.r -= 0.3f;
                newColor.g -= 0.3f;
                newColor.b -= 0.3f;
                m_sprite.color = newColor;
            }
        }

        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public void Highlight() {
        Color color = m_sprite.color;
        color.r -= 0.3f;
        color.g -= 0.3f;
        color.b -= 0.3f;
        m_sprite.color = color;
        m_highLighted = true;
        m_highLightedTime = 0;
    }

    void Update() {
        if (m_highLighted) {
            m_highLightedTime += Time.deltaTime;
            Vector3 scale = Vector3.one;
            // s runs from -0.1 to 0, so the scale pulses between 0.9 and 1.
            float s = (Mathf.Sin(m_highLightedTime * 15) -1) / 20;
            scale.x += s;
            scale.y += s;
            this.transform.localScale = scale;
        }
    }

    IEnumerator HintAnim() {
        float time = 0;
        float progress = 0;
        Vector3 scale = Vector3.one;
        while (time < 5) {
            progress = Tweener.Tween(Tweener.Type.None, time, 0, 180, 5);
            // Treats the tween value as an angle in degrees. As it goes from 0 to 180, the scale
            // goes from 1 up to 1.1 and back to 1.
            progress = 1 + Mathf.Sin(Mathf.Deg2Rad * progress) / 10;
            scale.x = progress;
            scale.y = progress;
            this.transform.localScale = scale;
            time += Time.deltaTime;
            yield return null;
        }
        transform.localScale = Vector3.one;
    }
}
