/*
 * Sets up one gate: it picks a status and the pair of symbols shown on go1 and go2, pulses a
 * sprite's alpha in the background colour, and destroys the gate once it is 30 units behind the
 * camera. In the tutorial it adds two boxes, which Pause and play show and hide. FollowNinja reads
 * status after Start has set it.
 */
using UnityEngine;

public class GoBehaviour : MonoBehaviour {

	public GameObject go1;
	public GameObject go2;
	public GameObject sprite;
	public GameObject electric;
	public GameObject box;
	private GameObject box1;
	private GameObject box2;
	public int status;
	private Color color;
	private bool sp;

	void Start () {
		if(!PlayerPrefs.HasKey("sp")){
			box1 = Instantiate(box) as GameObject;
			box1.transform.parent = transform;
			box1.transform.localPosition = new Vector3(0,9,0);
			
			box2 = Instantiate(box) as GameObject;
			box2.transform.parent = transform;
			box2.transform.localPosition = new Vector3(0,-9,0);
		
			sp = true;
		
		// Tutorial gates come in a fixed order by position: x 60 and 90 get status 3, 120 and 150
		// status 1, 180 and 210 fixed status-2 pairs, and later gates a random status.
		if(transform.position.x <= 90){
				random(3);
			}else if(transform.position.x <= 150){
				random(1);
			}else if(transform.position.x <= 180){
				random(4);
			}else if(transform.position.x <= 210){
				random(5);
			}else{
				random(0);
			}
		}else{
			Invoke("notSp",0.5f);
			random(0);
		}
		Invoke("setColor",0.2f);
	}
	private bool sub = true;
	private void random(int stt){
		int rd1 = 0;
		int rd2 = 0;
		
		if(stt == 0){
			// The integer Random.Range excludes its upper bound, so status is 1, 2 or 3.
			status = Random.Range(1,4);
		}else if(stt == 5){
			status = 2;
			rd1 = 1;
			rd2 = 6;
		}else if(stt == 4){
			status = 2;
			rd1 = 3;
			rd2 = 2;
		}else{
			status = stt;
		}
		
		// Symbols 0-4 and 5-9 form two halves, and i and i + 5 are counterparts; status 1 shows
		// the same symbol twice.
		if(stt !=4 && stt !=5){
			if(status == 1){
				rd1 = Random.Range(0,10);
				rd2 = rd1;
			}else if(status == 2){
				rd1 = Random.Range(0,10);
				int[] candidates = new int[5];
				int j =0;
				for(int i=0;i<10;i++){
					if(rd1 != i){
						if(Mathf.Abs(i-rd1) == 5 || (rd1 <5 && i <5) || (rd1 >=5 && i>=5)){
							candidates[j]= i;
							j++;
						}
					}
				}
				rd2 = candidates[Random.Range(0,5)];
			}else if(status == 3){
				rd1 = Random.Range(0,10);
				int[] candidates = new int[4];
				int j =0;
				for(int i=0;i<10;i++){
					if(Mathf.Abs(i-rd1) != 5 ){
						if((rd1 <5 && i >=5) || (rd1 >=5 && i<5)){
							candidates[j]= i;
							j++;
						}
					}
				}
				rd2 = candidates[Random.Range(0,4)];
			}
		}

		go1.GetComponent<tk2dSprite>().SetSprite(rd1);
		go2.GetComponent<tk2dSprite>().SetSprite(rd2);
	}
	
	void FixedUpdate () {
		if(sub){
			// Alpha moves at 2 per second between about 0.1 and 0.9, so each fade takes roughly
			// 0.4 s.
			color.a -= 2*Time.fixedDeltaTime;
			if(color.a < 0.1f){
				sub = false;
			}
		}else{
			color.a += 2*Time.fixedDeltaTime;
			if(color.a > 0.9f){
				sub = true;
			}
		}
		sprite.GetComponent<tk2dSprite>().color = color;
		
		if(transform.position.x < Camera.main.transform.position.x - 30 ){
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// electricOn and electricOff schedule each other, so once started the effect blinks on and off
	/// every 0.2 s.
	/// </summary>
	public void electricOn(){
		electric.SetActive(true);
		Invoke("electricOff",0.2f);
	}
	private void electricOff(){
		electric.SetActive(false);
		Invoke("electricOn",0.2f);
	}

	/// <summary>
	/// Copies the camera background colour into the boxes and into the pulse colour, whose alpha
	/// FixedUpdate then animates.
	/// </summary>
	private void setColor(){
		if(box1 != null && box2!=null){
			box1.GetComponent<SpriteRenderer>().color = Camera.main.backgroundColor;
			box2.GetComponent<SpriteRenderer>().color = Camera.main.backgroundColor;
		}
		color = Camera.main.backgroundColor;
	}
	public void Pause(){
		box1.SetActive(true);
		box2.SetActive(true);
	}
	public void play(){
		box1.SetActive(false);
		box2.SetActive(false);
	}

	private void notSp(){
		if(!sp){
			return;
		}
		
		box1 = Instantiate(box) as GameObject;
		box1.transform.parent = transform;
		box1.transform.localPosition = new Vector3(0,9,0);
		
		box2 = Instantiate(box) as GameObject;
		box2.transform.parent = transform;
		box2.transform.localPosition = new Vector3(0,-9,0);
		
		sp = true;
	}
}
