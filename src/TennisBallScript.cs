using UnityEngine;

public class TennisBallScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    void Awake()
    {
        // Falls back to this object's renderer only when none was assigned in the Inspector.
        if (spriteRenderer == null)
            spriteRenderer = this.GetComponent<SpriteRenderer>();

    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the renderer's object upright; with the fallback renderer this is the ball itself.
        spriteRenderer.transform.rotation = Quaternion.identity;
    }
}
