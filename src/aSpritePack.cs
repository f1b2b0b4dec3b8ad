using UnityEngine;

/// <summary>
/// Swaps between a fixed set of sprites on one SpriteRenderer.
/// </summary>
public class aSpritePack : aBranch {//attached to the gameObject

	public Sprite[] sprites;
	public SpriteRenderer painter;	//how to get the painter when there is none
	public int spriteIndex = 0;		//start sprite to load with


	public void Awake () {
		if(painter == null) {
			painter = gameObject.GetComponent<SpriteRenderer>();
		}
		// SetSprite skips an index equal to spriteIndex, so that is cleared first.
		int index = spriteIndex;
		spriteIndex = -1;
		SetSprite(index);
	}
	//===============================================================================
	public int RemoveSprite () {
		spriteIndex = -1;
		painter.sprite = null;
		return 0;
	}
	//===============================================================================
	public int SetSprite (int index) {
		if(index == spriteIndex) {	//already set
			return -1;
		}
		if(index < 0) {	//erase
			RemoveSprite();
			return 1;
		}
		if(sprites == null) {	//nothing to use
			return 2;
		}
		if(index >= sprites.Length) {	//index out of bounds: wrap around
			// Example: index 7 with 3 sprites shows sprite 1.
			spriteIndex = index % sprites.Length;
			painter.sprite = sprites[spriteIndex];
			return 2;
		}
		spriteIndex = index;
		painter.sprite = sprites[spriteIndex];
		return 0;
	}
	//==================================================================================
	public int SetRandomSprite() {
		if(sprites == null || sprites.Length == 0) {
			return -1;
		}
		spriteIndex = Random.Range(0, sprites.Length);
		painter.sprite = sprites[spriteIndex];
		return spriteIndex;
	}
	//==================================================================================
	public int Index {
		get { return spriteIndex; }
		set { SetSprite(value); }
	}
	//==================================================================================
	public int spriteCount {
		get { return sprites.Length; }
	}
	//==================================================================================
	public Vector3 size {
		get {
			// A cleared sprite reports zero size instead of reading a null sprite.
			if(spriteIndex == -1) {
				return Vector3.zero;
			}
			return painter.sprite.bounds.size;
		}
	}
	//===============================================================================
	public void SetAlpha (float alpha) {
		Color color = painter.color;
		color.a = alpha;
		painter.color = color;
	}
}
