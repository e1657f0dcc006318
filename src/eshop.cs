using UnityEngine;

/// <summary>
/// In-game shop: shop_state 0 lists items of the chosen type with a live texture preview,
/// shop_state 1 shows details with cancel and buy buttons; leaving the shop restores the previewed
/// textures.
/// </summary>
public class eshop : MonoBehaviour 
{
    #region VARIABLES
    public AudioSource button;                              // sonido del boton
    public GUIStyle WhiteBox;                               // estilo del mostrar la info del modelo                              
    public Texture2D[] menu_icons;                          // iconos de los menus ( ORDEN MENUS ( A tipo boton, B tipo boton, C tipo boton, Menu Inventario, Boton Menu Inferior ) )
    public eshop_element[] equip_A;                         // array de todos los modelos tipo A [ miniaturas | editor -> lista maxima 512 items por tipo ]
    public eshop_element[] equip_B;                         // array de todos los modelos tipo B [ miniaturas | editor -> lista maxima 512 items por tipo ]
    public eshop_element[] equip_C;                         // array de todos los modelos tipo C [ miniaturas | editor -> lista maxima 512 items por tipo ]

    bool eshop_active;                                      // variable para saber si el eshop está activo o no
    GameObject Logo;                                        // mi logo de start_LogIn
    int userscore;                                          // los puntos disponibles para comprar
    bool restore;                                           // si toca un update de backup del estado actual del player
    int lista;                                              // el menu actual de equipamiento
    int shop_state;                                         // el estado actual del UI del eshop
    modUtilities.modGUI[] boton = new modUtilities.modGUI[8]; // los botones del eshop
    Rect boxwhite;                                          // rect de la ventana donde se muestran los datos
    GUIStyle text_boxwhite;                                 // estilo de letra de la ventana donde se muestran los datos
    eshop_element tmp_equip = new eshop_element();          // receptor del equipo actual para la compra
    GameObject player;                                      // el player actual
    /// <summary>
    /// Lengths of equip_A, equip_B and equip_C, cached so every loop stays within each array.
    /// </summary>
    int[] max_items = new int[3];                           // el máximo de elementos por tipo
    Vector3 player_angle;                                   // angulos del player (para mostrar elementos visuales /  ropas)
    #endregion

    #region MONOBEHAVIOUR-FUNCTIONS
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("player");
        player_angle = player.transform.rotation.eulerAngles;

        // ESPAÑOL: antes de empezar, defino las posiciones de los botones
        // ENGLISH: before going on, I set the buttons position
        float recsize = modUtilities.modMath.resizeW(120);
        float pad = modUtilities.modMath.resizeW(80);
        float iserttext = recsize * 0.85f;
        text_boxwhite = new GUIStyle();
        text_boxwhite.fontSize = (int)modUtilities.modMath.resizeW(24);
        int pd = (int)modUtilities.modMath.resizeW(10);
        text_boxwhite.padding = new RectOffset(pd, pd, pd, pd);
        // ESPAÑOL: los botones tipo equipo
        add_menu_boton(0, new Vector2(modUtilities.modMath.resizeW(48), iserttext), 0);
        add_menu_boton(1, new Vector2(modUtilities.modMath.resizeW(48), iserttext + recsize), 1);
        add_menu_boton(2, new Vector2(modUtilities.modMath.resizeW(48), iserttext + (recsize*2)), 2);
        // ESPAÑOL: la ventana de datos del modelo actual.
        boxwhite = new Rect(modUtilities.modMath.resizeW(48), iserttext, modUtilities.modMath.resizeW(340), (recsize * 2.8f));
        // ESPAÑOL: el botón de comprar y el de cancelar 
        add_menu_boton(3, new Vector2(modUtilities.modMath.resizeW(400), iserttext), 3);
        add_menu_boton(4, new Vector2(modUtilities.modMath.resizeW(400), iserttext + (recsize * 2)), 4);
        // ESPAÑOL: asigno el numero máximo de cada tipo de equipo encontrado en el inventario, pues siempre he de prevenir errores de índice 
        max_items[0] = equip_A.Length;
        max_items[1] = equip_B.Length;
        max_items[2] = equip_C.Length;
        // ESPAÑOL: después inicio los elementos del inventario
        // porque es mi manera de hacer listas personalizadas
        // intento lo inmediato que puedo hacer una grilla o otro modo
        // y así no hacer scripts individuales por elemento.
        // ajustes estéticos, pos/x pos/y ; miniatura, descripción, datos...
        int column = 1;
        int row = 0;
        // Two items per row: column goes 1, 2, then wraps to 1 and the next row, so x is pad +
        // recsize or pad + 2·recsize.
        for (int i = 0; i < max_items[0]; i++)
        {
            equip_A[i].Init_Element(pad + (recsize * column), iserttext + (recsize * row));
            column += 1;
            if (column == 3)
            {
                column = 1;
                row += 1;
            }
        }
        column = 1;
        row = 0;
        for (int i = 0; i < max_items[1]; i++)
        {
            equip_B[i].Init_Element(pad + (recsize * column), iserttext + (recsize * row));
            column += 1;
            if (column == 3)
            {
                column = 1;
                row += 1;
            }
        }
        column = 1;
        row = 0;
        for (int i = 0; i < max_items[2]; i++)
        {
            equip_C[i].Init_Element(pad + (recsize * column), iserttext + (recsize * row));
            column += 1;
            if (column == 3)
            {
                column = 1;
                row += 1;
            }
        }
    }

    void OnGUI()
    {
        if (eshop_active)
        {
            // Marks that textures may have been previewed, so closing the shop must restore them.
            restore = true;
            if (shop_state == 0)
            {
                // ESPAÑOL: la selección de equipo actual
                if (boton[0].Button())
                {
                    lista = 0;
                }
                else if (boton[1].Button())
                {
                    lista = 1;
                }
                else if (boton[2].Button())
                {
                    lista = 2;
                }

                // equipment stores pairs per type: [type*2] is the rented refID, [type*2+1] its
                // remaining uses.
                int renta_item = Logo.GetComponent<start_LogIn>().profile_data.equipment[lista * 2];

                // ESPAÑOL: la llamada a dibujar el inventario, por tipo de equipo
                switch (lista)
                {
                    case 0: // tipo 0
                        player.transform.rotation = Quaternion.Euler(player_angle);
                        for (int i = 0; i < max_items[0]; i++)
                        {
                            if ( equip_A[i].DrawElement(renta_item)) 
                            {
                                tmp_equip = equip_A[i];
                                Logo.GetComponent<start_LogIn>().player_part[0].SetMainTexture(tmp_equip.model_texture);
                                shop_state = 1;
                                button.Play();
                            }
                            
                        }
                        break;
                    case 1: // tipo 1
                        player.transform.rotation = Quaternion.Euler(player_angle);
                        for (int i = 0; i < max_items[1]; i++)
                        {
                            if (equip_B[i].DrawElement(renta_item)) 
                            {
                                tmp_equip = equip_B[i];
                                Logo.GetComponent<start_LogIn>().player_part[1].SetMainTexture(tmp_equip.model_texture);
                                shop_state = 1;
                                button.Play();
                            }
                        }
                        break;
                    case 2: // tipo 2
                        // Type C items are shown with the player turned to yaw 340 instead of its
                        // saved angle.
                        player.transform.rotation = Quaternion.Euler(new Vector3(player_angle.x, 340, player_angle.z));
                        for (int i = 0; i < max_items[2]; i++)
                        {
                            if (equip_C[i].DrawElement(renta_item)) 
                            {
                                tmp_equip = equip_C[i];
                                Logo.GetComponent<start_LogIn>().player_part[2].SetMainTexture(tmp_equip.model_texture);
                                Logo.GetComponent<start_LogIn>().player_part[2].SetExtraTexture(tmp_equip.extra_texture);
                                shop_state = 1;
                                button.Play();
                            }
                        }
                        break;
                }
            }
            else if (shop_state == 1)
            {
                // mostrar info de la compra
                GUI.Label(boxwhite, "", WhiteBox);
                // dibujar icono ( con esto no genero nuevas texturas por cada elemento, reutilizo el objeto visual )
                tmp_equip.DrawElementIcon(boxwhite.x + modUtilities.modMath.resizeW(10), boxwhite.y + modUtilities.modMath.resizeH(10));
                // mostrar nombre / referencia / duración
                text_boxwhite.alignment = TextAnchor.UpperRight;
                bool tmp_disponible = false;
                // Buying requires no remaining uses on the current item of this type; free items
                // also need the dr_jumpsuit flag for that type.
                if (Logo.GetComponent<start_LogIn>().profile_data.equipment[lista*2+1] == 0)
                {
                    if (tmp_equip.eshop_price == 0)
                    {
                        tmp_disponible = Logo.GetComponent<start_LogIn>().profile_data.dr_jumpsuit[lista];
                    }
                    else if (userscore >= tmp_equip.eshop_price)
                    {
                        tmp_disponible = true;
                    }
                }
                string tmptext = tmp_equip.name + "\n" + "ref: #" + tmp_equip.refID.ToString("0") + "\n" + tmp_equip.duration.ToString("0") + " usages\n";
                GUI.Label(boxwhite, tmptext, text_boxwhite);
                // mostrar descripcion / poderes
                text_boxwhite.clipping = TextClipping.Clip;
                text_boxwhite.alignment = TextAnchor.LowerLeft;
                text_boxwhite.wordWrap = true;
                tmptext = "Description:\n" + tmp_equip.description + "\n\nPower up:\n" + tmp_equip.powerup;
                GUI.Label(boxwhite, tmptext, text_boxwhite);
                // si quiere comprar, continua al shop_state0 para que dibuje el inventario sin llamar a las texturas visuales,
                // sino que puede volver al menú de selección de equipo.
                if (boton[3].Button())
                {
                    // Cancel drops the preview and puts back the saved texture.
                    Logo.GetComponent<start_LogIn>().player_part[lista].RestoreData();
                    shop_state = 0;
                }
                else if (tmp_disponible && boton[4].Button())
                {
                    // The buy button is only drawn while tmp_disponible holds, so it cannot be
                    // pressed otherwise.
                    BuyItem(tmp_equip, lista);
                    shop_state = 0;
                }
            }
        }
        else // RESTAURAR LAS TEXTURAS ORIGINALES 
        {
            if (restore)
            {
                // Runs once after closing, then waits for the next open; it resets the menu and
                // all three previews.
                restore = false;
                lista = 0;
                shop_state = 0;
                Logo.GetComponent<start_LogIn>().player_part[0].RestoreData();
                Logo.GetComponent<start_LogIn>().player_part[1].RestoreData();
                Logo.GetComponent<start_LogIn>().player_part[2].RestoreData();
                player.transform.rotation = Quaternion.Euler(player_angle);
            }
        }
    }
    #endregion

    #region INTERNALS
    // ESPAÑOL: para añadir la declaración del boton ceo que así es más simple
    // ces'ta vie [;)], todos con el mismo tamaño, por eso pongo el boton_position[0]
    void add_menu_boton(int n, Vector2 pos, int icon_index)
    {
        GUIStyle tmpStyle = new GUIStyle();
        tmpStyle.normal.background = menu_icons[icon_index]; // el icono
        // All menu buttons share the size of boton_position[0]; only the position changes.
        Rect tmprect = modUtilities.modMath.boton_position[0];
        tmprect.x = pos.x;
        tmprect.y = pos.y;
        boton[n] = new modUtilities.modGUI(tmprect, tmpStyle, button);
    }
    // ESPAÑOL: cuando el shop_state es 1 y el boton de comprar
    // compra el item
    void BuyItem(eshop_element EESHOP, int tipo_equipo)
    {
        int posicion_tipo = tipo_equipo * 2;
        Logo.GetComponent<start_LogIn>().player_part[tipo_equipo].ChangePlayerElement();
        if (EESHOP.eshop_price == 0)
        {
            // Taking the free item clears dr_jumpsuit, so it cannot be taken again while that flag
            // stays false.
            Logo.GetComponent<start_LogIn>().profile_data.dr_jumpsuit[tipo_equipo] = false; // guardo que ya no es una ropa por defecto.
        }
        // The current equipment is unset before its slot is overwritten.
        Logo.GetComponent<start_LogIn>().UnSetEquipment(posicion_tipo); // antes de configurar ningún elemento visual, desactivo el que se está utilizando actualmente
        // ESPAÑOL: guardo los datos en el perfil actual
        Logo.GetComponent<start_LogIn>().profile_data.equipment[posicion_tipo] = EESHOP.refID;
        Logo.GetComponent<start_LogIn>().profile_data.equipment[posicion_tipo + 1] = EESHOP.duration;
        // ESPAÑOL: se setea el equipamiento correspondiente en el start_LogIn
        Logo.GetComponent<start_LogIn>().SetEquipment(EESHOP.tipo, EESHOP.index, EESHOP.value);
        userscore = Logo.GetComponent<start_LogIn>().UpdateUserScore(EESHOP.eshop_price * -1); // y actualizo el score
        audio.Play();
    }
    #endregion

    #region INTERNALS
    /// <summary>
    /// Refreshes the logo reference and points each time the shop opens or closes.
    /// </summary>
    public void OnShop(bool state)
    {
        Logo = GameObject.Find("UnityLogo");
        userscore = Logo.GetComponent<start_LogIn>().profile_data.user_score;
        eshop_active = state;
    }
    // ESPAÑOL: obtener una referencia por parte de los demas objetos
    eshop_element FindEEshopByRef(eshop_element[] arr, int refID)
    {
        eshop_element tmpEE = null;
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i].refID == refID)
            {
                tmpEE = arr[i];
                break;
            }
        }
        return tmpEE;
    }
    // ESPAÑOL: y exportarla
    public eshop_element GetElementByRef(int refID) // se le pide al logo, y el logo le pregunta al eshop xD
    {
        // The refID range picks the array: 1001–1999 A, 2001–2999 B, 3001–3999 C; the bounds and
        // other values return null.
        if ((refID>1000) && (refID<2000))
        {
            return FindEEshopByRef(equip_A, refID);
        }
        else if ((refID > 2000) && (refID < 3000))
        {
            return FindEEshopByRef(equip_B, refID);
        }
        else if ((refID > 3000) && (refID < 4000))
        {
            return FindEEshopByRef(equip_C, refID);
        }
        return null;
    }
    #endregion
}

#region EXTERNAL-BUT-RELATED
// ESPAÑOL: esta clase funciona como un backup
// de los datos visuales reemplazados
// para que sea mas fácil controlar esto desde otros archivos
public class player_element
{
    #region VARIABLES
    string MyTag;                                                   // explicito mi tag
    GameObject E_object;                                            // el objeto actual

    Mesh E_mesh;                                                    // la malla actual
    Texture E_texture;                                              // la textura actual;
    Texture Extra_texture;                                          // por si tengo un plus de texturación ( cintas pelo etc)

    Mesh NEW_mesh;                                                  // la malla preparada nueva
    Texture NEW_texture;                                            // la textura preparada nueva
    Texture NEW_Extra;                                               // la extra preparada nueva

    Mesh Def_mesh;                                                   // la malla por defecto
    Texture Def_texture;                                             // la textura por defecto
    Texture Def_Extra;                                               // la extra por defecto
    #endregion

    #region CONSTRUCTOR
    // establecer el tag que identifica el objeto
    public player_element(string Tag)
    {
        MyTag = Tag;
        E_object = GameObject.FindGameObjectWithTag(Tag);
        // Snapshots the object's look at construction; Extra_texture is still null here, so the
        // NEW and Def extras start null.
        E_texture = E_object.renderer.material.mainTexture;
        if (E_object.GetComponent<MeshFilter>())
        {
            E_mesh = E_object.GetComponent<MeshFilter>().mesh;
        }

        NEW_texture = E_texture;
        NEW_mesh = E_mesh;
        NEW_Extra = Extra_texture;

        Def_texture = E_texture;
        Def_mesh = E_mesh;
        Def_Extra = Extra_texture;
    }
    #endregion

    #region INTERNALS
    // ESPAÑOL: restaurar los datos originales del objeto, por cualquier cosa
    public void RestoreData()
    {
        // Only the main texture and mesh are put back; the extra texture is not reapplied to any
        // object here.
        E_object.renderer.material.mainTexture = E_texture;
        if (E_object.GetComponent<MeshFilter>())
        {
            E_object.GetComponent<MeshFilter>().mesh = E_mesh;
        }
        NEW_texture = E_texture;
        NEW_mesh = E_mesh;
        NEW_Extra = Extra_texture;
    }
    // ESPAÑOL: esto es para que el eshop lo vaya probando con cada botón visual
    public void SetMainTexture(Texture newmain)
    {
        E_object.renderer.material.mainTexture = newmain;
        NEW_texture = newmain;
    }
    // ESPAÑOL: para agregar una extra texture, tipo cintas de cabello ( TOP ), y demás cosas que se me ocurran
    public void SetExtraTexture(Texture extra)
    {
        // Only stored for a later commit; nothing is shown until UpdateVisual is given an extra
        // tag.
        NEW_Extra = extra;
    }
    // ESPAÑOL: para cambiar la malla tambien xD
    public void SetModelMesh(Mesh newmesh)
    {
        if (E_object.GetComponent<MeshFilter>())
        {
            E_object.GetComponent<MeshFilter>().mesh = newmesh;
        }
        NEW_mesh = newmesh;
    }
    // ESPAÑOL: para cambiar el visual cuando se realice una compra del item
    public void ChangePlayerElement()
    {
        // Commits whatever was last previewed, making it what RestoreData returns to.
        E_texture = NEW_texture;
        E_mesh = NEW_mesh;
        Extra_texture = NEW_Extra;
    }
    // ESPAÑOL: asigna la textura por defecto ( en caso de error por transacción, supongo )
    public void SetDefaultElement()
    {
        if (Def_texture)
        {
            SetMainTexture(Def_texture);
            E_texture = Def_texture;
            NEW_texture = Def_texture;
        }
        if (Def_mesh)
        {
            SetModelMesh(Def_mesh);
            E_mesh = Def_mesh;
            NEW_mesh = Def_mesh;
        }

        Extra_texture = Def_Extra;
        NEW_Extra = Def_Extra;
    }
    // ESPAÑOL: para cambiar la textura y malla base en tiempo de ejecución xD
    public void ChangePlayerElement(Texture newmain, Mesh newmesh, Texture extra)
    {
        // Null arguments leave that part unchanged.
        if (newmain)
        {
            SetMainTexture(newmain);
            E_texture = NEW_texture;
        }
        if (newmesh)
        {
            SetModelMesh(newmesh);
            E_mesh = NEW_mesh;
        }
        if (extra)
        {
            Extra_texture = extra;
        }
    }
    // ESPAÑOL: la actualización de texturas por objeto "player"
    public void UpdateObject()
    {
        // With an empty extra tag, the extra texture is not applied.
        E_object = UpdateVisual(MyTag, string.Empty);

    }
    // ESPAÑOL: la actualización de texturas principales
    public GameObject UpdateVisual(string Tag, string Tag_Extra)
    {
        GameObject tmp_visual = GameObject.FindGameObjectWithTag(Tag);
        tmp_visual.renderer.material.mainTexture = E_texture;
        if (tmp_visual.GetComponent<MeshFilter>())
        {
            tmp_visual.GetComponent<MeshFilter>().mesh = E_mesh;
        }
        // si se le ha asignado un tag de texturación extra también, se acopla 
        // es de un recurso individual por si es menester compartir el tag
        if (Tag_Extra != string.Empty)
        {
            UpdateVisualExtra(Tag_Extra);
        }
        return tmp_visual;
    }
    // ESPAÑOL: para actualización de texturas extras
    void UpdateVisualExtra(string Tag)
    {
        // With no extra texture set, the extra object's texture is left untouched.
        if (Extra_texture)
        {
            GameObject tmp_visualExtra = GameObject.FindGameObjectWithTag(Tag);
            tmp_visualExtra.renderer.material.mainTexture = Extra_texture;
        }
    }
    #endregion

}
#endregion

#region TOOL
// ESPAÑOL: el elemento de la tienda ElementoShop es menos de largo escribir eshop_element
[System.Serializable]
public class eshop_element // clase para declarar un objeto tipo shop
{
    #region TOOL
    public string name;                                     // nombre del item
    public int refID;                                       // código del item
    public Texture2D eshop_icons;                           // icono del item
    public int eshop_price;                                 // precio del item
    public int tipo;                                        // participación en un daño efectivo (no ha de ser 100% efectivo y demás cuento chino)
    public float value;                                     // valor numérico de la participación del daño efectivo
    public int index;                                       // referencia dentro de la lista del player_element
    public int duration;                                    // la duración efectiva del item una vez se compra (acuerdense de darle el plus de creditos a quien no rompa nada)
    public string description;                              // descripción del item
    public string powerup;                                  // descripción del daño y potencial del item
    public Texture2D model_texture;                         // textura visual del modelo
    public Mesh model_mesh;                                 // malla visual del modelo
    public Texture2D extra_texture;                         // textura visual extra ( pelo en cabeza, no sé, lo que se me ocurra)
    #endregion
    #region VARIABLES
    modUtilities.modGUI boton;                              // referencia a il botón de la lista de eshop
    GUIStyle tmp_style;                                     // copiar de modoOpciones, el estilo global de botones del juego (es la m.isma cosa)
    Rect tmp_rec;                                           // referencia al rectángulo del boton
    #endregion
    #region METHODS
    // esta función la llamaré desde el start del eshop
    // para inicializar la pos base de cada botón
    public void Init_Element(float x, float y)
    {
        tmp_style = new GUIStyle();
        tmp_style.normal.background = eshop_icons; // el icono
        tmp_style.padding.right = (int)modUtilities.modMath.resizeW(10);
        tmp_style.fontSize = (int)modUtilities.modMath.resizeH(20);
        tmp_style.alignment = TextAnchor.LowerRight;
        tmp_style.normal.textColor = Color.white;
        tmp_rec = modUtilities.modMath.boton_position[0];
        tmp_rec.x = x;
        tmp_rec.y = y;
        boton = new modUtilities.modGUI(tmp_rec, tmp_style); // boton de tipo tienda (modo nocturno)
    }
    // la función que dibuja el botón con el precio en letras
    public bool DrawElement(int rentID)
    {
        tmp_style.normal.textColor = Color.white;
        // The "#,#" format gives 1500 as "1,500".
        string tmptext = eshop_price.ToString("#,#");
        if (rentID == refID)
        {
            tmp_style.normal.textColor = Color.red;
            tmptext = "Rented";
        }
        else if (eshop_price == 0)
        {
            tmp_style.normal.textColor = Color.black;
            tmptext = "Reward";
        }
        return boton.Button(tmptext); // el botón en si mismo
    }
    // esta me muestra el visual ne la caja en la que pondré toda la información del item
    public void DrawElementIcon(float x, float y)
    {
        // Reuses this element's button style as a label, so no new textures are made per item.
        tmp_rec = modUtilities.modMath.boton_position[0];
        tmp_rec.x = x;
        tmp_rec.y = y;
        string tmptext = eshop_price.ToString("#,#");
        if (eshop_price == 0)
        {
            tmp_style.normal.textColor = Color.black;
            tmptext = "Reward";
        }
        GUI.Label(tmp_rec, tmptext, tmp_style);
    }
    #endregion
}
#endregion
