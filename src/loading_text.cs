/*
 * While the GUIText is enabled, reveals text one character every fourth frame, then clears it and
 * starts over once every character has shown.
 */
using UnityEngine;

public class loading_text : MonoBehaviour {

    public string text;
    int i;
    float wait;

    void Update() {
        if (GetComponent<GUIText>().enabled) {
            wait += 1;
            // wait counts frames, not seconds.
            if (wait > 3) {
                i += 1;
                if (i > text.Length) {
                    i = 0;
                    GetComponent<GUIText>().text = string.Empty;
                } else {
                    GetComponent<GUIText>().text += text.Substring(i - 1, 1);
                }
                wait = 0;
            }
        }
    }
}
