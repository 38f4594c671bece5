/*
 * A tappable chat word: Setup stores the word id and shows its translation in upper case, and a
 * click sends that id through SocketServerLink, then tells the parent Chat.
 */
using System;
using UnityEngine;


public class ChatWord : MonoBehaviour
{
    public int word_id;
    public tk2dTextMesh mesh;
    public tk2dSlicedSprite border;
    public tk2dSlicedSprite fill;
    public float width;

    void Start()
    {
        GetComponent<tk2dUIItem>().OnClick += OnClick;
    }

    void OnClick()
    {
        SocketServerLink.Instance.GameChat(word_id);
        transform.GetComponentInParent<Chat>().OnSelectClick();
    }

    public void Setup(GameChat.Word word)
    {
        word_id = word.id;
        mesh.text = word.translation.ToUpper();
        mesh.maxChars = word.translation.Length;
        mesh.Commit();
    }

    void Update()
    {
        // Both sprites stay 60 wider than width, recomputed every frame; for example, a width of
        // 100 gives 160.
        border.dimensions = new Vector2(width + 60f, border.dimensions.y);
        fill.dimensions = new Vector2(width + 60f, fill.dimensions.y);
    }


}
