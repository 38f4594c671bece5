/*
 * Queues words with their colors and shows them one at a time, each for showTime seconds; Update
 * counts the timer down and takes the next word only once it has run out.
 */
using UnityEngine;
using System.Collections.Generic;

// The scope's kill-series words ("+10 HEADSHOT"), shown one after another.
public class SerialMessages : MonoBehaviour
{
    public tk2dTextMesh textMesh;
    public float showTime = 1.5f;

    private Queue<KeyValuePair<string, Color>> words = new Queue<KeyValuePair<string, Color>>();
    private float timer;

    public void AddWord(string word, Color color)
    {
        words.Enqueue(new KeyValuePair<string, Color>(word, color));
    }

    public Color GetRPColor()
    {
        return GameBooster.GetColors().orange;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer > 0)
        {
            return;
        }
        // An empty queue blanks the text, and since the timer stays below zero, a word added later
        // shows on the following frame.
        if (words.Count == 0)
        {
            textMesh.text = string.Empty;
            return;
        }
        KeyValuePair<string, Color> word = words.Dequeue();
        textMesh.text = word.Key;
        textMesh.color = word.Value;
        timer = showTime;
    }
}
