using UnityEngine;

/// <summary>
/// One image in a chained splash sequence: when active it fades in, holds, then hands over to
/// next_img and disables itself.
/// </summary>
public class logo_image : MonoBehaviour {
    #region VARIABLES
    public bool active_me;                          // si está activa la imagen
    public GameObject next_img;                     // la siguiente imagen que se activará
    public float show_time = 5;                     // el tiempo que estará activa
    
    float mydelta;                                  // mi delta de este frame ( deltatime )
    float alpha;                                    // mi alpha
    float waittime;                                 // el tiempo que ya me he pasado activa
    bool finish;                                    // si ya he terminado, ya no necesito más calculos
    bool state;                                     // el estado en el que me encuentro. true -> FADE-OUT, false -> FADE-IN
    Color base_color;                               // mi color actual
    #endregion

    #region MONOBEHAVIOUR-FUNCTIONS
    // Use this for initialization
	void Start () 
    {
        // Only alpha changes later; the grey RGB is kept for the whole fade.
        base_color = new Color(0.5f, 0.5f, 0.5f, 0); // el color, pero con el alpha en cero
	}
	
	// Update is called once per frame
	void Update () 
    {
        if ((!finish) && (active_me))
        {
            mydelta = modUtilities.modMath.RDT_delta;
            if (state == false)
            {
                // The wait counter includes the fade-in time, so show_time counts from activation,
                // not from full opacity.
                waittime += mydelta;

                // Alpha rises 0.5 per delta unit, so the fade-in takes 2 units.
                alpha += mydelta * 0.5f;
                if (alpha >= 1)
                {
                    alpha = 1;
                    if (waittime > show_time)
                    {
                        state = true;
                    }
                }
                base_color.a = alpha;
                guiTexture.color = base_color;
            }
            else // FADE-OUT
            {
                // Without next_img the chain simply ends here.
                if (next_img)
                {
                    next_img.GetComponent<logo_image>().active_me = true;
                }
                finish = true;
                gameObject.SetActive(false);
            }
        }
	}
    #endregion
}
