using UnityEngine;

namespace modUtilities {
    static class modMath {
        // Time.timeScale is 0 in the menu and in the jump, so motion runs on real time.
        public static float RDT_delta;
        static float RDT_last;

        public static bool FADE_FINISH;
        static GUITexture FADE;

        static bool back_pressed;

        public static float RealDeltaTime() {
            float now = Time.realtimeSinceStartup;
            RDT_delta = now - RDT_last;
            RDT_last = now;
            return RDT_delta;
        }

        public static float incangle(float angle, float inc) {
            return Mathf.Repeat(angle + inc, 360f);
        }

        public static float radians2degrees(float r) {
            return r * 180f / Mathf.PI;
        }

        // Heading from a to b in the x-z plane, in radians.
        public static float angle2points(Vector3 a, Vector3 b) {
            return Mathf.Atan2(b.z - a.z, b.x - a.x);
        }

        public static bool collision2player(Vector3 a, Vector3 b, float width, float height) {
            float dx = b.x - a.x;
            float dz = b.z - a.z;
            return Mathf.Sqrt(dx * dx + dz * dz) < width && Mathf.Abs(b.y - a.y) < height;
        }

        // Lengths are designed for 1280 x 720.
        public static float resizeW(float x) {
            return x * Screen.width / 1280f;
        }

        public static float resizeH(float y) {
            return y * Screen.height / 720f;
        }

        public static float percent_on_x(float v) {
            return v / Screen.width;
        }

        public static float percent_on_y(float v) {
            return v / Screen.height;
        }

        // Six square slots across the bottom of the screen, slot i centred in the i-th sixth.
        public static Rect[] boton_position {
            get {
                float size = resizeW(112);
                float y = Screen.height - resizeH(24) - size;
                Rect[] slots = new Rect[6];
                for (int i = 0; i < slots.Length; i++) {
                    float center = (i + 0.5f) * Screen.width / 6f;
                    slots[i] = new Rect(center - size / 2f, y, size, size);
                }
                return slots;
            }
        }

        public static string string_add_zero(string s, int n) {
            return s.PadLeft(n, '0');
        }

        public static void InitFloatArray(float[] array, float value, bool add) {
            for (int i = 0; i < array.Length; i++) {
                if (add)
                    array[i] += value;
                else
                    array[i] = value;
            }
        }

        public static void InitIntArray(int[] array, int value, bool add) {
            for (int i = 0; i < array.Length; i++) {
                if (add)
                    array[i] += value;
                else
                    array[i] = value;
            }
        }

        // The scene's full-screen fade; covered means alpha 1, clear means alpha 0.
        public static void FADE_CONFIG(GUITexture fade, bool covered) {
            FADE = fade;
            FADE.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
            FADE_FINISH = !covered;
            SetFadeAlpha(covered ? 1f : 0f);
        }

        // Uncovers over one second; FADE_FINISH turns true once clear.
        public static void FADE_OUT() {
            float alpha = FADE.color.a - RDT_delta;
            if (alpha <= 0f) {
                alpha = 0f;
                FADE_FINISH = true;
            }
            SetFadeAlpha(alpha);
        }

        // Covers over one second; FADE_FINISH turns false once covered.
        public static void FADE_IN() {
            float alpha = FADE.color.a + RDT_delta;
            if (alpha >= 1f) {
                alpha = 1f;
                FADE_FINISH = false;
            }
            SetFadeAlpha(alpha);
        }

        static void SetFadeAlpha(float alpha) {
            Color c = FADE.color;
            c.a = alpha;
            FADE.color = c;
            FADE.enabled = alpha > 0f;
        }

        // Android back key: this frame's key-down, noted in Update and read once from OnGUI; a
        // press that no screen reads in its frame is lost.
        public static void DeviceBackButton() {
            back_pressed = Input.GetKeyDown(KeyCode.Escape);
        }

        public static bool isDeviceBackPress() {
            bool pressed = back_pressed;
            back_pressed = false;
            return pressed;
        }
    }
}
