/*
 * Holds each tab's section plus static pending sections that ChatMenuElements reads on enable and
 * resets to unknown.
 */
using UnityEngine;

public class ChatMenuTab : MonoBehaviour
{
    public ChatMenuElements.Sections section;
    public static ChatMenuElements.Sections tabWhenChatOpen;
    public static ChatMenuElements.Sections platoonTabWhenChatOpen = ChatMenuElements.Sections.platoon2x2;
    public static ChatMenuElements.Sections currentSection;
}
