/*
 * Runs the start-screen play action: it plays the ninja's jump, silences the camera music, shrinks
 * the twelve triangle pieces and loads the game scene after one second.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {

	private bool playButtonHit;

	public GameObject ninjaAnim;
	public GameObject triangle;
	public GameObject tutGo;
	void Start () {
		playButtonHit = false;
	}

	void FixedUpdate () {
	
		if(playButtonHit){
			// Shrinks each piece's y scale by 1 per second, and stops all shrinking as soon as any
			// piece would reach zero.
			for(int i=0;i<12;i++){
				GameObject piece = triangle.transform.GetChild(i).gameObject;
				Vector3 scale = piece.transform.localScale;
				scale.y -= Time.fixedDeltaTime;
				if(scale.y <= 0){
					playButtonHit = false;
					break;
				}
				piece.transform.localScale = scale;
			}
		}
	}

	private void play(){
		ninjaAnim.GetComponent<Animator>().Play("animJump");
		playButtonHit = true;
		Camera.main.GetComponent<AudioSource>().enabled = false;
		Invoke("loadGame",1);
	}

	private void loadGame(){
		destroyBN();
		Application.LoadLevel("test");
	}

	private void destroyBN(){
		if(PlayerPrefs.HasKey("bannerid")){
			int bannerId = PlayerPrefs.GetInt("bannerid");
			AndroidAdMobController.instance.DestroyBanner(bannerId);
		}
	}

	private void tut(){
		tutGo.GetComponent<Animator>().enabled = false;
		// Deleting sp makes the next game run in tutorial mode.
		PlayerPrefs.DeleteKey("sp");
		play();
	}
}
