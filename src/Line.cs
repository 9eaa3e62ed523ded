/*
 * A breakable line: a Collider-tagged trigger plays a sound and shrinks both tiled sprites each
 * frame until their height reaches zero, while a DestroyLine trigger hides the line and its jump
 * object.
 */
using UnityEngine;

public class Line : MonoBehaviour {
	
	public AudioClip clipBroke;
	private bool isBroke;
	public GameObject jump;
	public GameObject line00;
	public GameObject line01;
	public GameObject electric;
	private tk2dTiledSprite tiled01;
	private tk2dTiledSprite tiled00;
	
	void Start () {
		tiled01 = line01.GetComponent<tk2dTiledSprite>();
		tiled00 = line00.GetComponent<tk2dTiledSprite>();
	}
	
	void Update () {
		if(isBroke){
			broke();
		}
	}
	
	void OnTriggerEnter2D(Collider2D other){
		if(other.tag == "DestroyLine"){
			jump.SetActive(false);
			gameObject.SetActive(false);
		}else if(other.tag == "Collider"){
			isBroke = true;
			AudioSource.PlayClipAtPoint(clipBroke,transform.position);
		}
	}
	
	private void broke(){
		Vector2 size = tiled00.dimensions;
		if(size.y <=0){
			isBroke = false;
			return;
		}
		
		// Shrinks at 1500 units per second, so a height of 300 is gone in about 0.2 s.
		size -= new Vector2(0,1500*Time.deltaTime);
		tiled00.dimensions = size;
		tiled01.dimensions = size;
	}
}
