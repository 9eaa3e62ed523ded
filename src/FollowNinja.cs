/*
 * Moves the camera right through the level, spawning gates ahead of it and tracking up to five of
 * them in a ring buffer. Update writes each new gate at slot end, setStatus1 caches that gate's
 * status half a second later, and changeStatus, called when the ninja passes a gate check,
 * advances start so the static status follows the next gate. Move reads status to judge input and
 * clears sPed, so both statics are shared with it. Game speed grows with score, and once the ninja
 * object is gone the gates are torn down and the game-over screen is shown.
 */
using UnityEngine;

public class FollowNinja : MonoBehaviour {
	/// <summary>
	/// Pattern of the gate at slot start (1, 2 or 3); Move reads it to decide which move hides the
	/// ninja.
	/// </summary>
	public static int status;
	private int start;
	/// <summary>
	/// Starts at 1 so that the first spawned gate goes after slot 0, which setStatus expects to
	/// already hold a gate.
	/// </summary>
	private int end = 1;

	public GameObject[] current = new GameObject[5];
	private int[] arrStatus = new int[5];
	private GoBehaviour[] arrGoBehaviour = new GoBehaviour[5];
	private int scoreInt;
	private float speed = 15f;
	public GameObject Ninja;
	public GameObject go;
	public GameObject gameOver;
	public GameObject score;
	public GameObject sp;
	public GameObject textMesh;
	public GameObject darkPrefab;
	private GameObject spL;
	private GameObject spR;
	private GameObject dark;
	private float xIns ;
	private bool ninjaNull;
	private bool zap;
	private bool reload;

	/// <summary>
	/// Six background colours, with channels from 0 to 255; Start picks index 0-5 and divides each
	/// channel by 255.
	/// </summary>
	float[] red = new float[]{59,255,255,255,255,112};
	float[] green = new float[]{225,174,122,049,101,104};
	float[] blue = new float[]{94,77,74,59,158,255};
	
	public AudioSource bgclip;

	private tk2dTextMesh textScore;
	private Animator scoreAnim;

	public LoadBanner loadBanner;

	public static bool sPed;
	private bool isSp;

	void Start () {
		scoreAnim = score.GetComponent<Animator>();
		textScore = score.GetComponent<tk2dTextMesh>();
		loadBanner.LoadPopup();
		// Tutorial mode runs only until the sp key has been saved, which fnSp and Gameover do.
		isSp = !PlayerPrefs.HasKey("sp");
		Invoke("setStatus",0.5f);

		int rd = Random.Range(0,6);

		Camera.main.backgroundColor = new Color(red[rd]/255 , green[rd]/255 , blue[rd]/255);

		if(isSp){
			spL = Instantiate(sp) as GameObject;
			spL.transform.parent = this.transform;
			spL.transform.localPosition = new Vector3(-19,0,10);
			
			spR = Instantiate(sp) as GameObject;
			spR.transform.parent = this.transform;
			spR.transform.localPosition = new Vector3(19,0,10);
			
			dark = Instantiate(darkPrefab) as GameObject;
			dark.transform.parent = this.transform;
			dark.transform.localPosition = new Vector3(0,0,10);
			spL.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Camera.main.backgroundColor;
			spR.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Camera.main.backgroundColor;
		}
		ninjaNull = false;
		xIns = 60;
	}
	void Update () {
		if(Ninja != null){
			if(!Move.die){
				// Speed grows linearly with score and caps at double: a score of 9 gives 1 + 9/45
				// = 1.2, and any score above 45 gives 2.
				if(scoreInt <= 45){
					Time.timeScale = 1 + ((float)scoreInt/45);
				}else{
					Time.timeScale = 2;
				}
				if(isSp){
					// In the tutorial, once the camera passes the next gate the scene freezes
					// until Move calls offSp; sPed stops this from firing again until Move clears
					// it at the gate check.
					if( transform.position.x > current[start].transform.position.x && !sPed ){
						speed = 0;
						sPed = true;
						Ninja.GetComponent<Move>().pause();
						arrGoBehaviour[start].Pause();
						dark.SetActive(true);
						// Hints match the input Move accepts: status 1 needs a right-half tap, 2 a
						// two-finger touch, and 3 a left-half tap.
						if( status == 1){
							spL.transform.GetChild(0).gameObject.SetActive(false);
							spR.transform.GetChild(0).gameObject.SetActive(true);
							spL.SetActive(false);
							spR.SetActive(true);
						}else if( status == 2){
							spL.transform.GetChild(0).gameObject.SetActive(true);
							spR.transform.GetChild(0).gameObject.SetActive(true);
							spL.SetActive(true);
							spR.SetActive(true);
						}else{
							spL.transform.GetChild(0).gameObject.SetActive(true);
							spR.transform.GetChild(0).gameObject.SetActive(false);
							spL.SetActive(true);
							spR.SetActive(false);
						}
					}	
				}
			}else{
				// zap makes the death handling run once: the camera and music stop, and the
				// current gate starts its endless electric blinking.
				if(!zap){
					speed = 0;
					bgclip.enabled = false;
					zap = true;
					arrGoBehaviour[start].electricOn();
					Time.timeScale = 1;
				}
			}
			
			// Each gate spawns 40 units before the camera reaches it: the first at x = 60 once the
			// camera passes 20, the next at 90 once it passes 50.
			if(transform.position.x > xIns - 40){
				Vector3 gopos = new Vector3(xIns,0,0);
				GameObject goins = Instantiate(go,gopos,Quaternion.identity) as GameObject;
				current[end] = goins;
				// Wraps the write index over five slots, so after 4 it goes back to 0.
				end = ++end%5;
				// The delay lets the new gate's Start pick its status before setStatus1 reads it.
				Invoke("setStatus1",0.5f);
				xIns += 30;
			}
		}else{
			// Move destroys the ninja below y = -60; this branch then runs once, guarded by
			// ninjaNull.
			if(ninjaNull == false){
				foreach(GameObject gate in current){
					if(gate != null) Destroy(gate);
				}
				
				for(int i=0;i<4;i++){
					transform.GetChild(i).gameObject.SetActive(false);
				}
				
				ninjaNull = true;
				gameOver.SetActive(true);
				gameOver.GetComponent<Gameover>().setScore(scoreInt);
			}
		}

		// xIns passes 300 once nine gates have spawned (60 + 9 × 30 = 330), and that ends the
		// tutorial.
		if(xIns > 300 && isSp){
			fnSp();
		}
		transform.Translate(Vector3.right * Time.smoothDeltaTime * speed);
	}

	/// <summary>
	/// Ends the tutorial once, guarded by reload: it stops the camera and the ninja, hides the
	/// remaining gates and saves sp so later runs skip the tutorial.
	/// </summary>
	private void fnSp(){
		if(!reload){
			bgclip.enabled = false;
			reload = true;

			Vector3 textPos = transform.position;
			textPos.z = 0;
			Instantiate(textMesh,textPos,Quaternion.identity);
			speed = 0;
			Ninja.GetComponent<Move>().pause();
			Ninja.GetComponent<Move>().enabled = false;

			foreach(GameObject gate in current){
				if(gate != null) gate.SetActive(false);
			}
			PlayerPrefs.SetInt("sp",1);
		}
	}
	private void setStatus(){
		arrGoBehaviour[0] = current[0].GetComponent<GoBehaviour>();
		arrStatus[0] = arrGoBehaviour[0].status;
		status = arrStatus[0];
	}
	private void setStatus1(){
		// The slot Update just wrote, one behind end; an end of 0 means the last write went to
		// slot 4.
		int filled = end == 0? 4 : end - 1;
		
		arrGoBehaviour[filled] = current[filled].GetComponent<GoBehaviour>();
		arrStatus[filled] = arrGoBehaviour[filled].status;
	}
	public void changeStatus(){
		// Moves to the next gate in spawn order, whose status was cached when it spawned.
		start = ++start%5;
		status = arrStatus[start];	
	}

	/// <summary>
	/// Resumes after a correct tutorial move: speed goes back to 15, and the gate's boxes and all
	/// hint overlays are hidden.
	/// </summary>
	public void offSp(){
		speed = 15;
		arrGoBehaviour[start].play();
		spL.transform.GetChild(0).gameObject.SetActive(false);
		spR.transform.GetChild(0).gameObject.SetActive(false);
		dark.SetActive(false);
		spL.SetActive(false);
		spR.SetActive(false);
	}

	public void setScore(int newScore){
		textScore.text = newScore.ToString();
		// Pulses the score animator: add is set to 0 now and back to 1 after 0.25 s through
		// defaultScore.
		scoreAnim.SetInteger("add",0);
		Invoke("defaultScore",0.25f);
		// Update uses the stored score for the time scale, and the game-over screen receives it.
		scoreInt = newScore;
	}

	private void destroyBN(){
		// Removes the banner whose id the banner loader saved under bannerid, if one was saved.
		if(PlayerPrefs.HasKey("bannerid")){
			int bannerId = PlayerPrefs.GetInt("bannerid");
			AndroidAdMobController.instance.DestroyBanner(bannerId);
		}
	}

	private void defaultScore(){
		scoreAnim.SetInteger("add",1);
	}
	
}
