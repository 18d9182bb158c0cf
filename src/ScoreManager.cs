/*
 * Keeps the best score and game count, loading both from PlayerPrefs on Awake and writing each
 * back when it changes.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour 
{
    public static ScoreManager Instance;


    private int m_score;
    private int m_gameCount = 0;
    private int m_bestScore = 1;

    void Awake()
    {
        // Each Awake overwrites Instance, so the most recently awoken manager is the one other
        // code reaches.
        Instance = this;

        m_bestScore = PlayerPrefs.GetInt("BestScore", 1);
        m_gameCount = PlayerPrefs.GetInt("GameCount", m_gameCount);
    }

    void Update()
    {
    }

    public void SetBestScore(int score)
    {
        // Only a strictly higher score is kept, submitted and stored; with the default of 1,
        // scores of 1 or less never count.
        if (score > m_bestScore)
        {
            m_bestScore = score;
            DeviceSpecificActions.SubmitScore(score);
            PlayerPrefs.SetInt("BestScore", score);
        }
    }

    public void SetScore()
    {

    }

    public void IncrementGameCount()
    {
        m_gameCount++;

        PlayerPrefs.SetInt("GameCount", m_gameCount );
    }

    public int GetScore()
    {
        return m_score;
    }

    public int GetGameCount()
    {
        return m_gameCount;
    }

    public int GetBestScore()
    {
        return m_bestScore;
    }
}
