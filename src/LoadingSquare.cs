/*
 * Animates a loading indicator by flipping its image endlessly. The angle grows by m_speed degrees
 * per second, and the axis alternates between a Y turn and an X turn every 180 degrees. The colour
 * steps through m_colors at the 90 degree mark, when the square is edge-on.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingSquare : MonoBehaviour 
{
    public Color[] m_colors;
    public float m_speed = 1.0f;
    private int m_direction;
    private float m_oldAngle;
    private float m_angle;
    public Image m_image;
    private int m_colorIndex;

    void Update()
    {
        if (gameObject.activeSelf)
        {
            switch (m_direction)
            {
                case 0:    //Going up
                {
                    m_oldAngle = m_angle;
                    // The rate is in degrees per second, so the default speed of 1 takes 180
                    // seconds per flip, while 360 would take half a second.
                    m_angle += Time.deltaTime * m_speed;
                    // Past 180 the next flip restarts at 0 on the other axis; otherwise the colour
                    // changes only on the frame the angle crosses 90, because the old angle must
                    // still be below it.
                    if (m_angle > 180.0f)
                    {
                        m_direction = 1;
                        m_angle = 0;
                    }
                    else if (m_angle > 90.0f && m_oldAngle < 90.0f)
                    {
                        //change colours
                        m_colorIndex++;
                        // Wraps back to the first colour after the last one.
                        if(m_colorIndex >= m_colors.Length)
                        {
                            m_colorIndex = 0;
                        }
                        m_image.color = m_colors[m_colorIndex];
                    }

                    transform.localRotation = Quaternion.Euler(0,m_angle,0);
                } break;
                case 1:    //Going Down
                {
                    m_oldAngle = m_angle;
                    m_angle += Time.deltaTime * m_speed;
                    if (m_angle > 180.0f)
                    {
                        m_direction = 0;
                        m_angle = 0;
                    }
                    else if (m_angle > 90.0f && m_oldAngle < 90.0f)
                    {
                        //change colours
                        m_colorIndex++;
                        if(m_colorIndex >= m_colors.Length)
                        {
                            m_colorIndex = 0;
                        }
                        m_image.color = m_colors[m_colorIndex];
                    }
                    transform.localRotation = Quaternion.Euler(m_angle,0,0);
                } break;
            }
        }
    }
}
