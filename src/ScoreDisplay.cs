/*
 * Shows the saved best score in the attached Text once, when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ScoreDisplay : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
        gameObject.GetComponent<Text>().text = ScoreManager.Instance.GetBestScore().ToString();
	}

    void Update()
    {

    }
}
