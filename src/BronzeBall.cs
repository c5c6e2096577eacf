using UnityEngine;

/// <summary>
/// This script should be placed on a stack of bronze balls to control ball orientation as the stack rolls. 
/// </summary>
public class BronzeBall : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    void Awake()
    {
        // Replaces any Inspector-assigned value.
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    void Update()
    {
        // Reset world rotation each frame, undoing the stack's roll.
        spriteRenderer.transform.rotation = Quaternion.identity;
    }
}
