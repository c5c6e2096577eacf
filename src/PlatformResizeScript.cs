//PlatformResizeScript.cs

using UnityEngine;

/// <summary>
/// This class changes the visual representation of the platform
/// </summary>
public class PlatformResizeScript : MonoBehaviour {
	private bool isChosen;
	
	//the height of the objectForArtifacts/objectForReactions (this distance times objectForArtifacts/objectForReactions.localScale.x) in Unity units.
	//used to position UICircle
	public float standartDistanceToUICircle;  
	//Each platform must have small, medium, large and very large sizes. There aren't any other sizes
	public Sprite smallSprite;
	public Sprite normalSprite;
	public Sprite largeSprite;
	public Sprite veryLargeSprite;
	public Sprite smallShadowSprite;
	public Sprite normalShadowSprite;
	public Sprite largeShadowSprite;
	public Sprite veryLargeShadowSprite;
	public GameObject shadowObj;

	/// <summary>
	/// Each value is that size's sprite width divided by the normal sprite's width in texture
	/// pixels, so the normal ratio is 1; setScale picks the size whose ratio lies closest to the
	/// requested scale.
	/// </summary>
	private float scaleComparedToSmall;  //between platform sprite size in Unity units
	private float scaleComparedToNormal;
	private float scaleComparedToLarge;
	private float scaleComparedToVeryLarge;
	private BoxCollider2D boxCollider2D;
	/// <summary>
	/// This is the collider width that matches the normal sprite, and each size multiplies it by
	/// its own ratio, so an override through setNormalWidthCollder must come before setScale to
	/// take effect.
	/// </summary>
	private float normalWidthCollider;
	private SpriteRenderer spriteRenderer;
	private SpriteRenderer spriteRendererShadowObj;
	/// <summary>
	/// It is shown in the Inspector, but Awake resets it to 1, so a value set there is not kept at
	/// runtime.
	/// </summary>
	[SerializeField]
	private float scale;

	/// <summary>
	/// Needs every size sprite, a shadowObj with a SpriteRenderer, and a BoxCollider2D and
	/// SpriteRenderer on this object; a missing one throws here.
	/// </summary>
	void Awake () {
		//calculating scale ratios
		scaleComparedToSmall = smallSprite.rect.width / normalSprite.rect.width;
		scaleComparedToNormal = 1;
		scaleComparedToLarge = largeSprite.rect.width / normalSprite.rect.width;
		scaleComparedToVeryLarge = veryLargeSprite.rect.width / normalSprite.rect.width;
		boxCollider2D = GetComponent<BoxCollider2D>();
		normalWidthCollider = boxCollider2D.size.x;
		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRendererShadowObj = shadowObj.GetComponent<SpriteRenderer>();
		scale = 1.0f;
	}
       
	public void setNormalWidthCollder(float width) {
		normalWidthCollider = width;
	}
	public float getNormalWidthCollider() {
		return normalWidthCollider;
	}
	/// <summary>
	/// Stores the angle minus 270 degrees as the z rotation; for example, an angle of 90 gives a z
	/// rotation of -180.
	/// </summary>
	public void setAngle(float angle) {
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 90 - 180));
	}
	public float getScale() {
		return scale;
	}
	/// <summary>
	/// Values outside 0.5 to 2.5 are ignored and leave scale and visuals as they were. On a tie
	/// between two sizes the earlier branch wins, in the order small, normal, large, very large.
	/// </summary>
	public void setScale(float scale) {
		if (scale >= 0.5f && scale <= 2.5f) {
			this.scale = scale;
			// Example: with a small sprite half as wide as normal, the small ratio is 0.5. A scale
			// of 0.6 is 0.1 from it and 0.4 from normal, so the small sprite is used with
			// localScale.x 1.2 and a collider half the normal width, giving 0.5 × 1.2 = 0.6 of the
			// normal width in world units.
			if (Mathf.Abs(scale - scaleComparedToSmall) <= Mathf.Abs(scale - scaleComparedToNormal) &&
				Mathf.Abs(scale - scaleComparedToSmall) <= Mathf.Abs(scale - scaleComparedToLarge) &&
				Mathf.Abs(scale - scaleComparedToSmall) <= Mathf.Abs(scale - scaleComparedToVeryLarge)) {
				transform.localScale = new Vector3(scale / scaleComparedToSmall, 1, 1);
				spriteRenderer.sprite = smallSprite;
				boxCollider2D.size = new Vector2(normalWidthCollider * scaleComparedToSmall, boxCollider2D.size.y);
				spriteRendererShadowObj.sprite = smallShadowSprite;
			} else if (Mathf.Abs(scale - scaleComparedToNormal) <= Mathf.Abs(scale - scaleComparedToSmall) &&
				Mathf.Abs(scale - scaleComparedToNormal) <= Mathf.Abs(scale - scaleComparedToLarge) &&
				Mathf.Abs(scale - scaleComparedToNormal) <= Mathf.Abs(scale - scaleComparedToVeryLarge)) {
				transform.localScale = new Vector3(scale, 1, 1);
				spriteRenderer.sprite = normalSprite;
				boxCollider2D.size = new Vector2(normalWidthCollider, boxCollider2D.size.y);
				spriteRendererShadowObj.sprite = normalShadowSprite;
			} else if (Mathf.Abs(scale - scaleComparedToLarge) <= Mathf.Abs(scale - scaleComparedToSmall) &&
				Mathf.Abs(scale - scaleComparedToLarge) <= Mathf.Abs(scale - scaleComparedToNormal) &&
				Mathf.Abs(scale - scaleComparedToLarge) <= Mathf.Abs(scale - scaleComparedToVeryLarge)) {
				transform.localScale = new Vector3(scale / scaleComparedToLarge, 1, 1);
				spriteRenderer.sprite = largeSprite;
				boxCollider2D.size = new Vector2(normalWidthCollider * scaleComparedToLarge, boxCollider2D.size.y);
				spriteRendererShadowObj.sprite = largeShadowSprite;
			} else if (Mathf.Abs(scale - scaleComparedToVeryLarge) <= Mathf.Abs(scale - scaleComparedToSmall) &&
				Mathf.Abs(scale - scaleComparedToVeryLarge) <= Mathf.Abs(scale - scaleComparedToNormal) &&
				Mathf.Abs(scale - scaleComparedToVeryLarge) <= Mathf.Abs(scale - scaleComparedToLarge)) {
				transform.localScale = new Vector3(scale / scaleComparedToVeryLarge, 1, 1);
				spriteRenderer.sprite = veryLargeSprite;
				boxCollider2D.size = new Vector2(normalWidthCollider * scaleComparedToVeryLarge, boxCollider2D.size.y);
				spriteRendererShadowObj.sprite = veryLargeShadowSprite;
			}
		}
	}
}
