/*
 * Draws a centred window on each GUI pass and turns a click into a code carrying the window's num,
 * so a caller can tell which window was answered. The layout depends on the constructor: Yes/No, a
 * five-day reward strip with OK, or a styled yes button with Cancel. num 5 instead shows the cloud
 * message until loading ends.
 */
using UnityEngine;

namespace modUtilities {
    // The game's question window. drawWIN returns 0 until answered, then
    // (num+1)*100+2 for yes and (num+1)*100+1 for no.
    class modWIN {
        int width;
        string text;
        int num;
        int reward;
        GUIStyle[] rewards;
        GUIStyle button;
        string button_text;

        public modWIN(string text) : this(400, text, 0) {
        }

        public modWIN(int width, string text, int num) {
            this.width = width;
            this.text = text;
            this.num = num;
        }

        // Daily reward window: five day labels and an OK button.
        public modWIN(int width, string text, int num, int reward, GUIStyle[] rewards) : this(width, text, num) {
            this.reward = reward;
            this.rewards = rewards;
        }

        // Google+ window: the yes button has its own style and text.
        public modWIN(int width, string text, int num, GUIStyle button, string button_text) : this(width, text, num) {
            this.button = button;
            this.button_text = button_text;
        }

        public int drawWIN() {
            // For num 2, yes is 302 and no is 301; even num 0 gives 102 and 101, so 0 can only
            // mean no answer yet.
            int yes_answer = (num + 1) * 100 + 2;
            int no_answer = (num + 1) * 100 + 1;

            float w = modMath.resizeW(width);
            // The reward window is 440 design pixels tall, the others 360; both are scaled to the
            // screen.
            float h = modMath.resizeH(rewards != null ? 440 : 360);
            Rect win = new Rect((Screen.width - w) / 2f, (Screen.height - h) / 2f, w, h);

            // Window 5 waits for the cloud data, or for its sign-in to fail, and has no buttons.
            if (num == 5) {
                bool loaded = modSocial.WaitLoadingData() || modSocial.SocialError;
                GUI.Label(win, modSocial.SystemMsg, GUI.skin.window);
                // Returns yes once loading is done or sign-in has failed; until then it returns 0
                // every pass.
                return loaded ? yes_answer : 0;
            }

            GUI.Label(win, text, GUI.skin.window);

            float pad = modMath.resizeW(24);
            float bw = modMath.resizeW(160);
            float bh = modMath.resizeH(64);
            float by = win.y + h - pad - bh;
            float cx = win.x + w / 2f;

            if (rewards != null) {
                float size = modMath.resizeW(128);
                float gap = modMath.resizeW(16);
                // Five 128-wide slots with four 16-wide gaps take 704 design pixels, so at 1280
                // wide the strip starts 352 left of centre.
                float x = cx - (5 * size + 4 * gap) / 2f;
                float y = by - pad - size;
                for (int i = 0; i < 5; i++) {
                    string day = "DAY " + (i + 1);
                    // Only the day equal to reward is marked TODAY; a reward of 0 or above 5 marks
                    // none.
                    if (i + 1 == reward)
                        day += "\nTODAY";
                    GUI.Label(new Rect(x + i * (size + gap), y, size, size), day, rewards[i]);
                }
                // The reward window has only OK, so it never returns the no code.
                if (GUI.Button(new Rect(cx - bw / 2f, by, bw, bh), "OK"))
                    return yes_answer;
                return 0;
            }

            // Yes sits left and No right of centre, with pad between them.
            Rect yes_rect = new Rect(cx - pad / 2f - bw, by, bw, bh);
            Rect no_rect = new Rect(cx + pad / 2f, by, bw, bh);
            bool yes;
            bool no;

            if (button != null) {
                yes = GUI.Button(yes_rect, button_text, button);
                no = GUI.Button(no_rect, "Cancel");
            } else {
                yes = GUI.Button(yes_rect, "Yes");
                no = GUI.Button(no_rect, "No");
            }

            // If both buttons report a click in one pass, yes wins.
            if (yes)
                return yes_answer;
            if (no)
                return no_answer;
            return 0;
        }
    }
}
