/*
 * Teaches three tricks in order (roll left, roll right, nosedive), then slides a GO text across
 * the screen and destroys itself. Nothing runs until check_logo sees modMath.FADE_FINISH and finds
 * UnityLogo. A profile already marked tutorial_completed removes the tutorial at once. Each
 * set_tutorial call advances TUT_STATE one step and sets the trick number that Update waits for in
 * the jumper's IA_trick_state.
 */
using UnityEngine;

public class tutorial : MonoBehaviour
{
    public GameObject finger;
    public GameObject arrow;
    public GameObject arrowUp;
    public GameObject GO;
    public GameObject GO_sh;
    /// <summary>
    /// Starts at -1 so that the first set_tutorial call, made silently from check_logo, lands on
    /// step 0.
    /// </summary>
    int TUT_STATE = -1;
    int TUT_TRICK = 2;
    float x = 0.9f;
    float speed = 0.125f;
    bool show_hide = true;
    GameObject tmplogo;
    GameObject player;
    string text_tmp = "TUTORIAL: ROLL LEFT";
    bool TUTORIAL_END;
    Rect uinfo_recback;
    float y;
    GUIStyle tmp_copy = new GUIStyle();
    int back_pressed;
    float endtime;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("player");
        back_pressed = player.GetComponent<jumper>().back_pressed;
        uinfo_recback = new Rect(0, modUtilities.modMath.resizeW(96), Screen.width, modUtilities.modMath.resizeW(48));

        float tmpecale = modUtilities.modMath.resizeW(224);
        finger.guiTexture.pixelInset = new Rect(tmpecale * -0.5f, 0, tmpecale, tmpecale);
        finger.SetActive(false);

        tmpecale = modUtilities.modMath.resizeW(128);
        arrow.guiTexture.pixelInset = new Rect(tmpecale * -0.5f, tmpecale * -0.5f, tmpecale, tmpecale);
        arrow.SetActive(false);

        arrowUp.guiTexture.pixelInset = new Rect(tmpecale * -0.5f, tmpecale * -0.5f, tmpecale, tmpecale);
        arrowUp.SetActive(false);

        GO.guiText.fontSize = (int)modUtilities.modMath.resizeW(128);
        GO_sh.guiText.fontSize = (int)modUtilities.modMath.resizeW(128);

        GO.transform.position = new Vector3(-1, 0.5f, 1);
        GO.SetActive(false);
    }
    void OnGUI()
    {
        // The hint label shows only after the logo is found, while visible, and for steps 0 to 2;
        // step 3 shows the GO text instead.
        if ((tmplogo) && (show_hide) && (!TUTORIAL_END))
        {
            if (TUT_STATE < 3)
            {
                GUI.Label(uinfo_recback, text_tmp, tmp_copy);
            }
        }
        // Any change in the jumper's counter, whatever its size, toggles visibility once, and the
        // cached value is refreshed so the same press is not counted again.
        if (back_pressed != player.GetComponent<jumper>().back_pressed)
        {
            show_hide_tutorial();
            back_pressed = player.GetComponent<jumper>().back_pressed;
        }
    }

    void Update()
    {
        if (check_logo())
        {
            // While hidden, neither the animation nor trick detection runs, so the step cannot
            // advance.
            if (show_hide)
            {
                if (TUTORIAL_END)
                {
                    DestroyObject(gameObject);
                }
                else
                {
                    draw_tutorial();
                    if (TUT_STATE < 3)
                    {
                        finger.transform.position = new Vector3(x, y, 2);
                        // Doing the current step's trick advances to the next step with a sound;
                        // from step 3 on, this check no longer runs.
                        if (player.GetComponent<jumper>().IA_trick_state == TUT_TRICK)
                        {
                            set_tutorial(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true once the fade is finished and the logo is present; on the first find, it either
    /// starts step 0 or destroys an already completed tutorial.
    /// </summary>
    bool check_logo()
    {
        if (modUtilities.modMath.FADE_FINISH)
        {
            if (!tmplogo)
            {
                tmplogo = GameObject.Find("UnityLogo");
                if (tmplogo)
                {
                    tmp_copy = tmplogo.GetComponent<start_LogIn>().main_copy;
                    if (tmplogo.GetComponent<start_LogIn>().profile_data.tutorial_completed)
                    {
                        DestroyObject(gameObject);
                        return false;
                    }
                    else
                    {
                        set_tutorial(false);
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    void set_tutorial(bool playsound)
    {
        TUT_STATE++;
        switch (TUT_STATE)
        {
            case 0:
                text_tmp = "TUTORIAL: ROLL LEFT TRICK";
                TUT_TRICK = 2;

                y = 0;
                x = 0.9f;
                float tmpecale2 = modUtilities.modMath.resizeW(128);
                arrow.guiTexture.pixelInset = new Rect(tmpecale2 * -0.5f, tmpecale2 * -0.5f, tmpecale2, tmpecale2);
                arrow.transform.position = new Vector3(0.85f, 0.5f, 2);
                finger.SetActive(true);
                arrow.SetActive(true);
                break;
            case 1:
                text_tmp = "TUTORIAL: ROLL RIGHT TRICK";
                TUT_TRICK = 3;

                y = 0;
                x = 0.1f;
                float tmpecale3 = modUtilities.modMath.resizeW(128);
                // Starts at +half size with a negative width, so it covers the same square around
                // the anchor as step 0 but runs right to left.
                arrow.guiTexture.pixelInset = new Rect(tmpecale3*0.5f, tmpecale3 * -0.5f, tmpecale3* -1, tmpecale3);
                arrow.transform.position = new Vector3(0.15f, 0.5f, 2);

                break;
            case 2:
                text_tmp = "TUTORIAL: NOSEDIVE TRICK";
                TUT_TRICK = 1;

                x = 0.85f;
                y = -0.3f;
                // speed goes from 0.125 to 0.25 here, and then to 2.5 at step 3.
                speed *= 2;
                arrow.SetActive(false);
                arrowUp.SetActive(true);
                break;
            case 3:
                tmplogo.GetComponent<start_LogIn>().profile_data.tutorial_completed = true;
                finger.SetActive(false);
                arrowUp.SetActive(false);
                GO.SetActive(true);

                x = -1;
                speed *= 10;
                break;
                
        }
        if (playsound)
        {
            audio.Play();
        }
    }

    void draw_tutorial()
    {
        switch (TUT_STATE)
        {
            // The finger loops from x 0.9 down to 0.7; at speed 0.125, one sweep takes 0.2 / 0.125
            // = 1.6 units of RDT_delta.
            case 0:
                x -= speed * modUtilities.modMath.RDT_delta;
                if (x < 0.7f)
                {
                    x = 0.9f;
                }
                break;
            case 1:
                x += speed * modUtilities.modMath.RDT_delta;
                if (x > 0.3f)
                {
                    x = 0.1f;
                    
                }
                break;
            case 2:
                // At speed 0.25, the finger rises from -0.3 to 0 in 1.2 units before restarting.
                y += speed * modUtilities.modMath.RDT_delta;
                if (y > 0)
                {
                    y = -0.3f;
                    
                }
                break;
            case 3:
                x += speed * modUtilities.modMath.RDT_delta;
                // At speed 2.5, GO travels from -1 to the centre in 0.6 units and is held at 0.5
                // while endtime is under 2. It then moves on and sets TUTORIAL_END at x 1, after
                // which Update destroys the object.
                if (x>=0.5f)
                {
                    endtime += modUtilities.modMath.RDT_delta;
                    if (endtime<2)
                    {
                        x = 0.5f;
                    }
                    if (x>=1)
                    {
                        TUTORIAL_END = true;
                    }
                }
                GO.transform.position = new Vector3(x, 0.5f, 1);
                break;

        }
       
    }

    void show_hide_tutorial()
    {
        show_hide = !show_hide;
        // The finger belongs to steps below 3, the arrow to steps below 2, arrowUp to step 2, and
        // GO to the rest.
        if (TUT_STATE < 3)
        {
            finger.SetActive(show_hide);
        }
        if (TUT_STATE<2)
        {
            arrow.SetActive(show_hide);
        }
        else if (TUT_STATE == 2)
        {
            arrowUp.SetActive(show_hide);
        }
        else
        {
            GO.SetActive(show_hide);
        }
    }
}
