/*
 * Puts a given string into the linked Text; NoticeItem calls it per line.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentTextController : MonoBehaviour
{
    public Text ContentText;

    public void init(string text)
    {
        ContentText.text = text;
    }
}
