/*
 * An obstacle that picks a random material and stays hidden until the player's height gap enters a
 * window. While in view it bobs vertically and swells in scale around its start, pushing the
 * player away on contact. Once the gap grows large it deactivates itself. IA_STATE 2 marks it
 * finished, so Update then does nothing.
 */
using UnityEngine;

public class globo : MonoBehaviour {

	public float width=3;
	public float vision_distance=100;
	public float destroy_distance=50;
	public float porcent_inflado=12;
	public float vel_movieminto=10;

	Vector3 Scale_origin;
	Renderer mesh;
	GameObject player;
	Vector3 globo_pos;

	public Material[] materials;
	int IA_STATE;

	float angle;

	// Use this for initialization
	void Start () {
		globo_pos=transform.position;
		Scale_origin=transform.localScale;



		player = GameObject.FindGameObjectWithTag("player");
		if(player==null) {
			player = GameObject.FindGameObjectWithTag("MainCamera");
		}
		
		mesh=transform.Find("globo").GetComponentInChildren<Renderer>();
		mesh.enabled=false;
		
		// Integer Random.Range excludes the upper bound, so with a non-empty array the index
		// already lies in 0..Length-1.
		int material_index=Random.Range(0,materials.Length);
		
		if(material_index<0) {
			material_index=0;
		}
		if(material_index>materials.Length) {
			material_index=materials.Length-1;
		}
		mesh.material=materials[material_index];



		// Negated so the inspector value 100 becomes a lower bound of -100 on the height gap
		// tested in Update.
		vision_distance*=-1;
		IA_STATE=0;

		angle=Random.Range(-360f,360f);
	}
	
	// Update is called once per frame
	void Update () {
		if(IA_STATE<2) {

			float distz=transform.position.y-player.transform.position.y;
						
			if (distz>vision_distance) {
				if (distz>destroy_distance) {
					mesh.enabled=false;
					// Beyond three times destroy_distance (150 with the default 50) the object is
					// switched off entirely.
					if(distz>(destroy_distance*3)) {
						DestroyMe();
					}
				} else {
					mesh.enabled=true;

					if(modUtilities.modMath.collision2player(transform.position, player.transform.position, width, 5.50f/2f)) {
						if(!audio.isPlaying) {
							audio.Play();
						}
						float angle=modUtilities.modMath.angle2points(transform.position, player.transform.position);
						// The push-out point uses the stored start position rather than the
						// current bobbing one. Only x and z matter here.
						float nx=globo_pos.x+(Mathf.Cos(angle)*width);
						float nz=globo_pos.z+(Mathf.Sin(angle)*width);
						
						player.GetComponent<jumper>().jumper_impact(100,new Vector3(nx,player.transform.position.y,nz));
					}
					
					float delta=modUtilities.modMath.RDT_delta;
					angle=modUtilities.modMath.incangle(angle,(1.5f*delta));

					// Height oscillates by ±1/vel_movieminto around the start, which is ±0.1 with
					// the default 10. x and z stay fixed.
					float newy=globo_pos.y+(Mathf.Sin(angle)/vel_movieminto);
					
					transform.position=new Vector3(globo_pos.x,newy,globo_pos.z);

					// With porcent_inflado 12 this swings between -0.12 and +0.12. It is added to
					// the original x and y scale, while z is left unchanged.
					float oscilar_escala=(Mathf.Sin(angle)*porcent_inflado)/100;

					transform.localScale=new Vector3(Scale_origin.x+oscilar_escala,Scale_origin.y+oscilar_escala,Scale_origin.z);
				}
			}

		}
	}

	/// <summary>
	/// Setting state 2 first makes any later Update skip all work, then the object is deactivated.
	/// </summary>
	void DestroyMe() {

		IA_STATE=2;
		gameObject.SetActive(false);
	}
}
