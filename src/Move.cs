/*
 * Controls the ninja: it runs right at speed, turns touches into one of three moves, and handles
 * triggers for gate checks, deadly gates, jump pads and input windows. A left-half tap shoots, a
 * right-half tap makes it electric and faint, and two or more fingers jump. A move hides the ninja
 * (tag hideNinja) only when it matches FollowNinja.status, and a Go trigger kills only a ninja
 * still tagged Ninja. In the tutorial, input is read only while the scene is frozen at a gate, and
 * a correct move calls offSp to resume.
 */
using UnityEngine;

public class Move : MonoBehaviour {

	private float gateX;

	private bool canCut;

	public static float x;
	public static float y;
	
	public GameObject colliderGo;
	public GameObject thunder;
	public GameObject smoke;

	public float speed;

	public GameObject phitieu;

	public GameObject electric;
	public GameObject ninjaSp;
	private Animator anim;
	
	private SpriteRenderer ninjaRenderer;
	
	/// <summary>
	/// Shared death flag that FollowNinja reads; Start clears it for each new run.
	/// </summary>
	public static bool die;

	private int score;
	private int status = 1;
	private bool leftTap = true;
	private bool sp;

	public AudioClip alarm;
	public AudioClip jump;
	public AudioClip clipDie;
	
	
	private FollowNinja followNinja;
	
	void FixedUpdate(){
		followNinja = Camera.main.GetComponent<FollowNinja>();
		if(status == 1 && !die) {
			smoke.SetActive(true);
		}else{
			smoke.SetActive(false);
		}
		// Falling below y = -60 destroys the ninja, and FollowNinja treats that as game over.
		if(transform.position.y < -60){
			Destroy(gameObject);
		}
	}
	void Start () {
		sp = !PlayerPrefs.HasKey("sp");
		die = false;
		x = 30;
		y = 9;
		anim = GetComponent<Animator>();
		ninjaRenderer = ninjaSp.GetComponent<SpriteRenderer>();
		score = 0;
	}
	
	
	void Update () {
		transform.Translate(Vector3.right*speed*Time.smoothDeltaTime);
		inputAndroid();
	}
	
	private void inputAndroid(){
		// Tutorial runs accept input only while alive and frozen at a gate; normal runs always
		// pass this check. canCut limits every branch to one move per cancut window.
		if((!die && speed == 0 && sp) || !sp){
			
			if(speed == 0){
				if(Input.touchCount == 1 && canCut){
					Touch touch = Input.GetTouch(0);
					if(touch.phase == TouchPhase.Began){
						// While frozen, only the move that matches the gate is accepted: a left
						// tap for status 3, a right tap for 1, two fingers for 2; other touches
						// are ignored.
						if(touch.position.x < Screen.width/2 && FollowNinja.status == 3 ){
							play();
							followNinja.offSp();
							canCut = false;
							leftTap = true;
							touchscreen();
						}else if( touch.position.x > Screen.width/2 && FollowNinja.status == 1 ){
							play();
							canCut = false;
							leftTap = false;
							touchscreen();
							followNinja.offSp();
						}
					}
				}else if(Input.touchCount >=2 && canCut){
					if(FollowNinja.status == 2){
						play();
						canCut = false;
						anim.SetInteger("status",2);
					playAudioJump();
						Invoke("CreateColliderGo",0.4f);
						gameObject.transform.tag = "hideNinja";
						Camera.main.GetComponent<FollowNinja>().offSp();
					}
				}
			}else if(Input.touchCount == 1 && canCut){
				Touch touch = Input.GetTouch(0);
				if(touch.phase == TouchPhase.Began){
					canCut = false;
					if(touch.position.x < Screen.width/2 ){
						leftTap = true;
					}else{
						leftTap = false;
					}

					// Invoke runs on scaled time, so multiplying by timeScale keeps the wait near
					// 0.1 real seconds whatever the game speed.
					Invoke("touchscreen",0.1f*Time.timeScale);
				}
			}else if(Input.touchCount >=2 && canCut){
				canCut = false;
				anim.SetInteger("status",2);
					playAudioJump();
				if(FollowNinja.status == 2){
					Invoke("CreateColliderGo",0.4f);
					gameObject.transform.tag = "hideNinja";
				}
			}
		}
	}

	private void changeSp(){
		FollowNinja.sPed = false;
	}

	private void touchscreen(){
		// Re-reads the touch count after the delay, so a second finger that arrived meanwhile
		// makes this a jump.
		if(Input.touchCount >=2){
			anim.SetInteger("status",2);
					playAudioJump();
			if(FollowNinja.status == 2){
				Invoke("CreateColliderGo",0.4f);
				gameObject.transform.tag = "hideNinja";
			}
		}else if( leftTap){
			anim.SetInteger("status",4);
					playAudioJump();
			Invoke("shootToRun",0.7f);
			if(FollowNinja.status == 3){
				gameObject.transform.tag = "hideNinja";
			}
		}else{
			electric.SetActive(true);
			ninjaRenderer.color = new Color(1,1,1,0.1f);
			if(FollowNinja.status == 1){
				gameObject.transform.tag = "hideNinja";
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D other){
		// On passing a gate check, sPed is cleared so the next tutorial gate can pause, and the
		// ninja becomes visible and killable again. It scores only outside the tutorial, then
		// moves to the next gate's status.
		if(other.tag == "Check"){
			changeSp();
			AudioSource.PlayClipAtPoint(alarm,transform.position);
			electric.SetActive(false);
			ninjaRenderer.color = new Color(1,1,1,1);
			gameObject.tag = "Ninja";
			if(!sp){
				score ++;
				followNinja.setScore(score);
			}
			x += 30;
			if(status == 2){
				anim.SetInteger("status",3);
				Invoke("jumpToRun",0.4f);
			}
			followNinja.changeStatus();
		}else if(other.tag == "Jump"){
			if(status != 2){
				anim.SetInteger("status",3);
					playAudioJump();
				Invoke("jumpToRun",0.7f);
			}
			// Destroying the collider component, not its object, stops this pad from firing again.
			Destroy(other);
		}else if(other.tag == "Go"){
			// Hidden ninjas pass through; a visible one snaps to its sprite's height, stops and
			// dies, and time scale goes back to 1.
			if(gameObject.tag == "Ninja"){
				Vector3 pos = transform.position;
				pos.y = ninjaSp.transform.position.y;
				transform.position = pos;
				speed = 0;
				electric.SetActive(false);
				ninjaRenderer.color = new Color(1,1,1,1);
				
				die = true;
				anim.SetInteger("status",7);
				AudioSource.PlayClipAtPoint(clipDie,transform.position);
				Time.timeScale = 1;
			}
		}else if (other.tag == "cancut"){
			canCut = true;
		}
	}
	void OnTriggerExit2D(Collider2D other){
		if (other.tag == "cancut"){
			canCut = false;
		}
	}
	private void playAnim(int stt){
		anim.SetInteger("status",stt);
	}


	/// <summary>
	/// Spawns at gateX, which setStatus copies from the shared x counter.
	/// </summary>
	private void CreateColliderGo(){
		Vector3 pos = new Vector3(gateX,0,0);
		Instantiate(colliderGo,pos,Quaternion.identity);
		Instantiate(colliderGo,pos,new Quaternion(0,0,180,0));
	}
	private void CreateThunder(){
		Vector3 pos = new Vector3(gateX,0,0);
		GameObject atThunder = Instantiate(thunder) as GameObject;
		atThunder.transform.position = pos;
		
		// Uses smaller particles when the ninja is less than 15 units behind the gate or already
		// past it.
		if(transform.position.x - pos.x > -15){
			atThunder.particleSystem.startSize = 0.5f;
		}
		
		Destroy(atThunder,0.5f);
	}

	private void CreateDarts(){
		Vector3 pos = this.transform.position + new Vector3(0,10,0);
		Instantiate(phitieu,pos,Quaternion.identity);
		Instantiate(phitieu,pos,new Quaternion(0,0,180,0));
	}
	public void pause(){
		smoke.particleSystem.enableEmission = false;
		speed = 0;
		anim.enabled = false;
	}

	private void play(){
		smoke.particleSystem.enableEmission = true;
		speed = 15;
		anim.enabled = true;
	}
	
	private void jumpToRun(){
		if(!die){
			anim.SetInteger("status",31);
		}
	}

	private void shootToRun(){
		if(!die){
			anim.SetInteger("status",41);
		}
	}

	private void setStatus(int stt){
		status = stt;
		gateX = Move.x;
	}

	private void playAudioJump(){
		AudioSource.PlayClipAtPoint(jump,transform.position);
	}
}
