using UnityEngine;

public class TennisBallScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public TennisBallScript()
    {
    }

    void Awake()
    {
        // Replaces any Inspector-assigned renderer.
        spriteRenderer = this.GetComponent<SpriteRenderer>();

    }

    // Update is called once per frame
    void Update()
    {
        // The renderer is on this object, so its own rotation resets.
        spriteRenderer.transform.rotation = Quaternion.identity;
    }
}
