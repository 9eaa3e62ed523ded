/*
 * Shows the game-over screen: the final score, plus the five-entry high-score table loaded from
 * PlayerPrefs. If the score beats an entry, it opens name input, which later inserts the entry and
 * saves it. It also marks the tutorial as done, spins the eyes, and removes the banner before
 * loading the start or game scene.
 */
using UnityEngine;

public class Gameover : MonoBehaviour {
	
	public GameObject score;
	public GameObject eye1;
	public GameObject eye2;
	public GameObject textInput;
	public GameObject textBox;
	public GameObject highScoreBoard;
	public GameObject bthighscore;
	public GameObject go;
	public GameObject enter;
	public GameObject input;
	public GameObject cursor;
	public GameObject highscorebtn;
	private int mark;
	private int scoreInt;

	private string[] user = new string[5];
	private int[] highScore = new int[5];

	void Start () {
		// Saving sp turns off tutorial mode for later runs; clearing sPed lets the next game's
		// gate pause fire again.
		PlayerPrefs.SetInt("sp",1);
		FollowNinja.sPed = false;
	}

	private void destroyBN(){
		if(PlayerPrefs.HasKey("bannerid")){
			int bannerId = PlayerPrefs.GetInt("bannerid");
			AndroidAdMobController.instance.DestroyBanner(bannerId);
		}
	}
	
	void FixedUpdate () {
		if(input.activeSelf && !cursor.activeSelf){
			enter.GetComponent<Animator>().enabled = true;
		}else{
			enter.GetComponent<Animator>().enabled = false;
		}
		
		// Spins each eye 15 degrees per physics step.
		eye1.transform.Rotate(0,0,15);
		eye2.transform.Rotate(0,0,15);
	}

	private void home(){
		destroyBN();
		Application.LoadLevel("start");
	}

	private void replay(){
		destroyBN();
		Application.LoadLevel("test");
	}

	private void inputText(){
		bthighscore.SetActive(false);
		go.SetActive(false);
		// The bottom slot is simply overwritten; otherwise the entries from mark down shift one
		// place and the old fifth entry is lost, so 35 at mark 2 turns 50, 40, 30, 20, 10 into 50,
		// 40, 35, 30, 20.
		if(mark == 4){
			highScore[4] = scoreInt;
			if(textBox.GetComponent<tk2dTextMesh>().text == string.Empty){
				user[4] = "NoName";
			}else{
				user[4] = textBox.GetComponent<tk2dTextMesh>().text;
			}
		}else{
			for(int i=4;i>mark;i--){
				highScore[i] = highScore[i-1];
				user[i] = user[i-1];
			}
			highScore[mark] = scoreInt;
			if(textBox.GetComponent<tk2dTextMesh>().text == string.Empty){
				user[mark] = "NoName";
			}else{
				user[mark] = textBox.GetComponent<tk2dTextMesh>().text;
			}
		}

		for(int i=0;i<5;i++){
			PlayerPrefs.SetString("user"+i,user[i]);
			PlayerPrefs.SetInt("highscore"+i,highScore[i]);
		}

		highScoreBoard.SetActive(true);
		textInput.SetActive(false);
	}

	private void disPlayBoard(){
		highScoreBoard.SetActive(true);
		go.SetActive(false);
		// Hides the high-score button 0.3 s after the board appears.
		Invoke("setacti",0.3f);
	}

	public void setScore(int newScore){
		scoreInt = newScore;
		score.GetComponent<tk2dTextMesh>().text = scoreInt.ToString();
		
		for(int i=0;i<5;i++){
			user[i] = PlayerPrefs.GetString("user"+i);
			highScore[i] = PlayerPrefs.GetInt("highscore"+i);
		}
		
		// Finds the first slot the score strictly beats: with stored 50, 40, 30, 20, 10, a score
		// of 35 gives mark 2, and equalling an entry does not qualify.
		for(int i=0;i<5;i++){
			if(scoreInt > highScore[i]){
				bthighscore.SetActive(false);
				textInput.SetActive(true);
				mark = i;
				break;
			}
		}

		// Stops the camera script so its Update no longer runs behind this screen.
		Camera.main.GetComponent<FollowNinja>().enabled = false;
	}

	private void show(){
		Camera.main.GetComponent<LoadBanner>().ShowPopup();
	}

	private void back(){
		highscorebtn.SetActive(true);
		go.SetActive(true);
		highScoreBoard.SetActive(false);
	}

	private void setacti(){
		highscorebtn.SetActive(false);
	}
}
