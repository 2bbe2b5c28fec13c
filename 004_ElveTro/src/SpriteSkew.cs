/*
 * Sways a sprite by driving a skew value on its material with a sine of real time, in edit mode as
 * well as play mode. SetupMaterial, run from Awake, passes the shader the pivot height and the
 * sprite's rectangle, both as fractions of the texture. The static CanSkiwUpdate pauses the sway
 * for every instance at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteSkew : MonoBehaviour
{
    [SerializeField]
    private float skewAmount = 1.0f;
    [SerializeField]
    private float offsetYPosition = 2;
    public static bool CanSkiwUpdate = true;

    private SpriteRenderer spriteRenderer;

    private Material material;

    void Awake()
    {
        this.SetupMaterial();
    }

    void SetupMaterial()
    {
        if (this.spriteRenderer == null)
        {
            this.spriteRenderer = GetComponent<SpriteRenderer>();
        }
        // Reading .material gives this renderer its own material instance, so the values set here
        // do not change the shared material.
        this.material = this.spriteRenderer.material;
        material.SetFloat("_SkewHeight", this.offsetYPosition / this.spriteRenderer.sprite.texture.height);

        var textureRect = this.spriteRenderer.sprite.textureRect;
        var sourceWidth = this.spriteRenderer.sprite.texture.width;
        var sourceHeight = this.spriteRenderer.sprite.texture.height;

        // For example, a 64x128 rect at (128, 0) in a 512x512 texture gives (0.25, 0, 0.125,
        // 0.25).
        material.SetVector("_SpriteBounds", new Vector4(textureRect.xMin / sourceWidth, textureRect.yMin / sourceHeight, textureRect.width / sourceWidth, textureRect.height / sourceHeight));
    }
    void Update()
    {
        if (CanSkiwUpdate)
        {
            // Skew swings between -skewAmount and +skewAmount, one cycle about every 6.28 seconds.
            // It uses real time, so Time.timeScale has no effect.
            material.SetFloat("_Skew", Mathf.Sin(Time.realtimeSinceStartup) * this.skewAmount);
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (this.spriteRenderer != null)
        {
            var textureRect = this.spriteRenderer.sprite.textureRect;

            var posPivot = this.transform.position + new Vector3(0, -textureRect.yMin / textureRect.height + this.offsetYPosition / textureRect.height);

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(posPivot, 0.1f);
        }
    }
}
