// Stand-in for 2D Toolkit's sprite and text components (outside code, not to be had here): they keep
// the text, colour, sprite id and size that the scripts set; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public Color color = new Color(1, 1, 1, 1);
}

public class tk2dSprite : MonoBehaviour {
	// Host-side: the frame last set, for the example to print.
	public int spriteId;
	public Color color = new Color(1, 1, 1, 1);

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
}

public class tk2dTiledSprite : MonoBehaviour {
	public Vector2 dimensions;
}
