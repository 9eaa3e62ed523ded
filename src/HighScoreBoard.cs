using UnityEngine;

public class HighScoreBoard : MonoBehaviour {
	public GameObject[] player = new GameObject[5];
	public GameObject[] Splayer = new GameObject[5]; 

	// Use this for initialization
	void Start () {
		for(int i=0;i<5;i++){
			// Stops at the first 0 score, as empty slots read 0.
			if(PlayerPrefs.GetInt("highscore"+i) == 0){
				break;
			}
			player[i].GetComponent<tk2dTextMesh>().text = PlayerPrefs.GetString("user"+i);
			Splayer[i].GetComponent<tk2dTextMesh>().text = PlayerPrefs.GetInt("highscore"+i).ToString();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
