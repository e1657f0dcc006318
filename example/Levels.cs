// The game's levels, built in code as the editor's scenes held them: only the objects, tags, names,
// components and inspector values that the scripts look up or read. Art, sound and animation
// clips are blank placeholders with a name.
using UnityEngine;

public static class Levels {
    /// <summary>
    /// Index 0 is the splash and 1 the menu; levels 2 to 4 are the three stages, which receive
    /// stage indices 0 to 2.
    /// </summary>
    public static void Register() {
        Application.levels[0] = Splash;
        Application.levels[1] = Menu;
        Application.levels[2] = () => Stage(0, "Airport");
        Application.levels[3] = () => Stage(1, "City Beach");
        Application.levels[4] = () => Stage(2, "Lighthouse");
    }

    static void Splash() {
        var second = new GameObject("logo_engine");
        // Both logos start at alpha 0, so Show lists neither until its alpha is raised.
        second.AddComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0);
        second.AddComponent<logo_image>().show_time = 2;
        var first = new GameObject("logo_studio");
        first.AddComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0);
        // Only the first logo gets active_me and a next_img, which points at the second one.
        var logo = first.AddComponent<logo_image>();
        logo.active_me = true;
        logo.next_img = second;
        logo.show_time = 2;
        var loading = new GameObject("loading");
        loading.AddComponent<GUIText>();
        loading.AddComponent<loading_text>().text = "LOADING...";
        // SplashEnd watches the second logo, the last one in the chain.
        new GameObject("splash").AddComponent<SplashEnd>().last = second;
    }

    static void Menu() {
        var buttonAudio = new GameObject("button_audio") { tag = "BUTTON_AUDIO" };
        AudioSource click = Sound(buttonAudio, "button");

        // The menu's figure is tagged "player" and has one clip; the stage's jumper uses its own
        // tags.
        var player = Model("player", "player", null, "anim_caida");
        player.transform.rotation = Quaternion.Euler(0, 160, 0);
        // With the parachute, all four part objects are made, player_parachute included.
        Parts(player.transform, true);

        // The shop's button sound is the same AudioSource as the menu's tagged click.
        GameObject shop = Shop(click);

        Text("highscores", "highscores");
        // Created last to first: main_menu reads them in reverse order.
        Text("bestscore_lighthouse", "bestscore");
        Text("bestscore_beach", "bestscore");
        Text("bestscore_airport", "bestscore");
        Renderer(new GameObject("QuadLight"), "quad_light");
        new GameObject("title").AddComponent<title>();

        // STAGES keeps the order of stageNames, and each entry gets its own "unlock" sound.
        var stages = new GameObject[5];
        string[] stageNames = { "stage_airport", "stage_beach", "stage_lighthouse", "menu_scenery", "first_launch_scenery" };
        for (int i = 0; i < stages.Length; i++) {
            stages[i] = new GameObject(stageNames[i]);
            Sound(stages[i], "unlock");
        }

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        // This start position equals the first waypoint of points_to_menu.
        camera.transform.position = new Vector3(0, 0.69f, 18.8f);
        var menu = camera.AddComponent<main_menu>();
        // Each LogoPrefab call builds a separate prefab, so the menu and every stage get their own
        // copy.
        menu.prefabLogo = LogoPrefab();
        menu.fade = Fade();
        menu.menu_icons = Textures("icon_play", "icon_highscores", "icon_close", "icon_left", "icon_right", "icon_shop",
            "icon_unlock", "icon_restore", "icon_jump", "icon_leaderboard", "icon_google", "icon_achievements");
        // Style(null) leaves the background unset.
        menu.stage_price_style = Style(null);
        menu.user_info_text = Style(null);
        menu.popup_style = Style("popup");
        menu.google_plus_button = Style("google_button");
        menu.popup_button_img = Tex("popup_button");
        menu.hs_camera_pos = new Vector3(0, 2, 10);
        menu.hs_camera_rot = new Vector3(10, 180, 0);
        menu.pf_camera_pos = new Vector3(2, 1, 14);
        menu.pf_camera_rot = new Vector3(0, 200, 0);
        // Each Waypoints call adds new objects named "waypoint" to the level; only the arrays tell
        // them apart.
        menu.points_to_airport = Waypoints(new Vector3(10, 5, 30), new Vector3(20, 8, 60));
        menu.points_to_beach = Waypoints(new Vector3(-10, 5, 70), new Vector3(-20, 8, 90));
        menu.points_to_far = Waypoints(new Vector3(0, 10, 80), new Vector3(0, 15, 110));
        menu.points_to_menu = Waypoints(new Vector3(0, 0.69f, 18.8f), new Vector3(0, 1, 10));
        menu.STAGES = stages;
        menu.SHOP = shop;
    }

    static void Stage(int index, string name) {
        var player = new GameObject("jumper") { tag = "player" };
        Sound(player, "wind");
        // The jumper's model holds three clips; Model registers each under its own name.
        var model = Model("jumper_model", "jumper_model", player.transform, "anim_picado", "anim_caida", "anim_finish");
        // No parachute part here: the separate "parachute" model below carries the
        // player_parachute tag, so each level has one object with that tag.
        Parts(model.transform, false);
        var chute = Model("parachute", "player_parachute", player.transform, "open");
        Renderer(chute, "chute_default");
        var jump = player.AddComponent<jumper>();
        jump.prefabLogo = LogoPrefab();
        jump.ST_INDEX = index;
        jump.ST_NAME = name;
        // The rings (y 112 to 120), the flag (118) and the balloon (110) all sit between this 130
        // and the finish's end_y of 102.
        jump.start_altura = 130;
        jump.control_speed = 10;
        jump.gravity_speed = 3;
        jump.stage_limit = 20;
        jump.icon_pause = Style("icon_pause");
        jump.icon_continue = Style("icon_continue");
        jump.icon_exit = Style("icon_exit");
        // The clip order sets each sound's index in this array: impact 0, trick 1, parachute 2,
        // button 3.
        jump.jumper_sounds = new[] { Clip("impact"), Clip("trick"), Clip("parachute"), Clip("button") };
        jump.PARACHUTE = chute;
        // In a stage, the shop's button sound lives on its own untagged object, unlike the menu's
        // BUTTON_AUDIO.
        Shop(Sound(new GameObject("button_audio"), "button"));

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        Sound(camera, "wind");
        camera.AddComponent<camera_player>().fade = Fade();

        Text("3DT_altura", null);
        // The score text starts as seven zeros after "score: ".
        Text("3DT_score", null).GetComponent<TextMesh>().text = "score: 0000000";
        var finishText = Text("3DT_finish", null);
        var finishShadow = Text("3DT_finish_shadow", null);
        // The shadow is made a child of the finish text, and finish_3DT is given a reference to
        // it.
        finishShadow.transform.parent = finishText.transform;
        finishText.AddComponent<finish_3DT>().Finish3DT2 = finishShadow;

        var tutor = new GameObject("tutorial");
        Sound(tutor, "tutorial_step");
        var steps = tutor.AddComponent<tutorial>();
        steps.finger = Picture("finger");
        steps.arrow = Picture("arrow");
        steps.arrowUp = Picture("arrowUp");
        steps.GO = Words("GO", "LET'S JUMP!");
        steps.GO_sh = Words("GO_sh", "LET'S JUMP!");
        // The shadow text is parented under the main GO text, as in the finish text pair.
        steps.GO_sh.transform.parent = steps.GO.transform;

        // Only the blue ring has giro_en_y false; the red and side rings set it true.
        Ring("ring_red", new Vector3(0, 120, 0), true);
        Ring("ring_blue", new Vector3(0, 112, 0), false);
        Ring("ring_side", new Vector3(6, 116, 0), true);

        var flag = new GameObject("flag");
        flag.transform.position = new Vector3(4, 118, 0);
        Sound(flag, "flag_hit");
        Renderer(Child(flag, "flag_cloth"), "flag");
        flag.AddComponent<flags>();

        var balloon = new GameObject("balloon");
        balloon.transform.position = new Vector3(-8, 110, 0);
        Sound(balloon, "balloon_hit");
        // The mesh is two levels down (balloon/globo/globo_mesh) and starts with the first of the
        // two materials below.
        Renderer(Child(Child(balloon, "globo"), "globo_mesh"), "balloon_red");
        balloon.AddComponent<globo>().materials = new[] { new Material("balloon_red"), new Material("balloon_blue") };

        var end = new GameObject("finish");
        Sound(end, "finish");
        end.AddComponent<finish>().end_y = 102;

        var plane = new GameObject("avion");
        plane.transform.position = new Vector3(30, 140, 30);
        plane.AddComponent<avion>();
        Child(plane, "helice").AddComponent<helice>();
        // Only the Lighthouse stage (index 2, level 4) gets a farolight.
        if (index == 2) {
            new GameObject("farolight").AddComponent<farolight>().speed = 90;
        }
    }

    // The shop, in every level where start_LogIn may wake: it finds the equipment there.
    static GameObject Shop(AudioSource click) {
        var shop = new GameObject("shop") { tag = "SHOP" };
        Sound(shop, "buy");
        var store = shop.AddComponent<eshop>();
        store.button = click;
        store.WhiteBox = Style("white_box");
        store.menu_icons = Textures("shop_helmet", "shop_jumpsuit", "shop_parachute", "shop_cancel", "shop_buy");
        // Arguments are refID, name, price, tipo, index, value, duration, description, powerup and
        // texture. Each list's refIDs share a leading digit: 1xxx here, 2xxx in B and 3xxx in C.
        store.equip_A = new[] {
            Item(1001, "Rookie Helmet", 0, 0, 4, 0.5f, 3, "A free helmet from the daily reward.", "Impacts cost half", "helmet_rookie"),
            Item(1002, "Pro Helmet", 5000, 1, 1, 25, 5, "A light helmet for deep dives.", "Nosedive +25 points", "helmet_pro"),
        };
        store.equip_B = new[] {
            Item(2001, "Rookie Suit", 0, 2, 3, 1.5f, 3, "A free suit from the daily reward.", "Rings x1.5", "suit_rookie"),
            Item(2002, "Wing Suit", 8000, 4, 0, 1.2f, 5, "Wings between arms and legs.", "All tricks x1.2", "suit_wing"),
            Item(2003, "Gold Suit", 20000, 3, 0, 1.5f, 5, "Shines all the way down.", "Final score x1.5", "suit_gold"),
        };
        // Only the bags pass the extra texture, a parachute texture, so extra_texture is null for
        // helmets and suits.
        store.equip_C = new[] {
            Item(3001, "Rookie Bag", 0, 5, 0, 10, 3, "A free bag from the daily reward.", "All tricks +10 points", "bag_rookie", "chute_rookie"),
            Item(3002, "Sport Bag", 6000, 3, 1, 2, 5, "A bag for ring hunters.", "Ring total x2 at the finish", "bag_sport", "chute_sport"),
        };
        return shop;
    }

    // The start_LogIn object, outside the level until a script instantiates it.
    static GameObject LogoPrefab() {
        var logo = GameObject.Prefab("UnityLogo");
        logo.AddComponent<GUITexture>().texture = Tex("unity_logo");
        var login = logo.AddComponent<start_LogIn>();
        // Each price array has three entries, as many as the stage levels registered above; the
        // first stage price is 0.
        login.stage_price = new[] { 0, 5000, 15000 };
        login.jump_price = new[] { 500, 1000, 1500 };
        // modWIN's reward window reads five styles, rewards[0] to rewards[4], so this array needs
        // all five.
        login.REWARDS = new GUIStyle[5];
        for (int i = 0; i < 5; i++) {
            login.REWARDS[i] = Style("reward_day" + (i + 1));
        }
        login.main_copy = Style(null);
        return logo;
    }

    /// <summary>
    /// The parent is optional; with null the model sits at the level's root.
    /// </summary>
    static GameObject Model(string name, string tag, Transform parent, params string[] clips) {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent;
        var animation = go.AddComponent<Animation>();
        foreach (var clip in clips) {
            // Every clip lasts one second, and it is registered under its own name so that
            // anim[clip] in NRS_animation finds it.
            animation.AddClip(new AnimationClip(clip, 1f), clip);
        }
        // Added after the Animation component, which NRS_animation looks up with GetComponent.
        go.AddComponent<NRS_animation>();
        return go;
    }

    static void Parts(Transform parent, bool withParachute) {
        string[] tags = { "player_helmet", "player_model", "player_bag", "player_parachute" };
        string[] textures = { "helmet_default", "suit_default", "bag_default", "chute_default" };
        // tags and textures line up by index; without the parachute the loop stops at 3, so the
        // fourth pair is skipped.
        for (int i = 0; i < (withParachute ? 4 : 3); i++) {
            var part = new GameObject(tags[i]) { tag = tags[i] };
            part.transform.parent = parent;
            Renderer(part, textures[i]);
            part.AddComponent<MeshFilter>().mesh = new Mesh { name = textures[i] };
        }
    }

    /// <summary>
    /// extra defaults to null, which leaves extra_texture null.
    /// </summary>
    static eshop_element Item(int refID, string name, int price, int tipo, int index, float value, int duration,
                              string description, string powerup, string texture, string extra = null) {
        // The icon's texture name comes from the refID: 3002 gives "item_3002".
        return new eshop_element {
            name = name, refID = refID, eshop_icons = Tex("item_" + refID), eshop_price = price,
            tipo = tipo, index = index, value = value, duration = duration,
            description = description, powerup = powerup,
            model_texture = Tex(texture), extra_texture = extra == null ? null : Tex(extra),
        };
    }

    static void Ring(string name, Vector3 position, bool red) {
        var ring = new GameObject(name);
        ring.transform.position = position;
        Sound(ring, "ring");
        // The mesh child is named after the ring, for example "ring_red_mesh", and its material is
        // "ring_red".
        Renderer(Child(ring, name + "_mesh"), name);
        ring.AddComponent<interact_box>().giro_en_y = red;
    }

    static GUITexture Fade() {
        var fade = new GameObject("fade");
        var texture = fade.AddComponent<GUITexture>();
        // Neither colour nor pixel inset is set here; modMath.FADE_CONFIG is what sets both.
        texture.texture = Tex("fade_black");
        return texture;
    }

    static GameObject[] Waypoints(params Vector3[] positions) {
        var points = new GameObject[positions.Length];
        for (int i = 0; i < positions.Length; i++) {
            points[i] = new GameObject("waypoint");
            points[i].transform.position = positions[i];
        }
        return points;
    }

    static GameObject Text(string name, string tag) {
        var go = new GameObject(name);
        // With a null tag the object keeps its default tag.
        if (tag != null) go.tag = tag;
        go.AddComponent<TextMesh>();
        // With no texture, the material takes the object's name and has no main texture.
        Renderer(go, null);
        return go;
    }

    static GameObject Picture(string name) {
        var go = new GameObject(name);
        go.AddComponent<GUITexture>().texture = Tex(name);
        return go;
    }

    static GameObject Words(string name, string text) {
        var go = new GameObject(name);
        go.AddComponent<GUIText>().text = text;
        return go;
    }

    static GameObject Child(GameObject parent, string name) {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        // A zero local position puts the child exactly at its parent's position.
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    static Renderer Renderer(GameObject go, string texture) {
        var renderer = go.AddComponent<Renderer>();
        // With a texture, the material and the texture share that name; without one, the material
        // is named after the object and mainTexture is null.
        renderer.material = new Material(texture ?? go.name) { mainTexture = texture == null ? null : Tex(texture) };
        return renderer;
    }

    static AudioSource Sound(GameObject go, string clip) {
        var source = go.AddComponent<AudioSource>();
        source.clip = Clip(clip);
        return source;
    }

    static AudioClip Clip(string name) { return new AudioClip(name, 1f); }

    static GUIStyle Style(string background) {
        var style = new GUIStyle();
        if (background != null) style.normal.background = Tex(background);
        return style;
    }

    /// <summary>
    /// Every call makes a new 1×1 texture, so equal names do not share one object.
    /// </summary>
    static Texture2D Tex(string name) { return new Texture2D(1, 1) { name = name }; }

    static Texture2D[] Textures(params string[] names) {
        var list = new Texture2D[names.Length];
        for (int i = 0; i < names.Length; i++) list[i] = Tex(names[i]);
        return list;
    }
}

// Level 0's own driver, as the game's first level had: the splash scripts run on modMath's real
// time, and the menu follows once the logo chain has ended.
public class SplashEnd : MonoBehaviour {
    public GameObject last;

    void Update() {
        // This call keeps RDT_delta current in level 0, where the fades and NRS_animation read it.
        modUtilities.modMath.RealDeltaTime();
        // Level 1 loads once the last logo is inactive; this check repeats every frame until then.
        if (!last.activeSelf) Application.LoadLevel(1);
    }
}
