/*
 * Row view that writes already formatted name, time and score strings into its three text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordItem : MonoBehaviour
{
    [SerializeField] private Text nameText;
    [SerializeField] private Text timeText;
    [SerializeField] private Text scoreText;

    public void Init(string name, string time, string score)
    {
        nameText.text = name;
        timeText.text = time;
        scoreText.text = score;
    }
}
