/*
 * Wraps GUI.Button with a stored rect and style. A click is reported for the current GUI pass, and
 * the stored AudioSource is played first when one was given.
 */
using UnityEngine;

namespace modUtilities {
    // The game's button: a rect and style, with an optional tap sound.
    class modGUI {
        Rect rect;
        GUIStyle style;
        AudioSource sound;

        public modGUI(Rect rect, GUIStyle style) {
            this.rect = rect;
            this.style = style;
        }

        public modGUI(Rect rect, GUIStyle style, AudioSource sound) {
            this.rect = rect;
            this.style = style;
            this.sound = sound;
        }

        public bool Button() {
            return Button(string.Empty);
        }

        public bool Button(string text) {
            if (GUI.Button(rect, text, style)) {
                // With the two-argument constructor, sound stays null and a click is silent.
                if (sound != null)
                    sound.Play();
                return true;
            }
            return false;
        }
    }
}
