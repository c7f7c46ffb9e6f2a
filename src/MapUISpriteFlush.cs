/*
 * Pulses a sprite between white and yellow by moving its blue channel between 1 and 0, one second
 * each way, on a SpriteRenderer or else an NGUI UISprite. Red and green are forced to 1 every
 * frame and alpha is kept; destroying the component restores white.
 */
using UnityEngine;

public class MapUISpriteFlush : MonoBehaviour 
{
	private const float flushTime = 1.0f;
	
	private SpriteRenderer spriteRenderer;
	private UISprite nguiSprite;
	
	private float flushDir = -1.0f;

	void Awake()
	{
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		if (spriteRenderer == null)
		{
			nguiSprite = this.gameObject.GetComponent<UISprite>();
			if (nguiSprite == null)
			{
				// With neither renderer the component removes itself, so Update never runs without
				// one.
				Destroy(this);
				return;
			}
		}
		
		flushDir = -1.0f;
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
		Color color;
		if (spriteRenderer != null)
		{
			color = spriteRenderer.color;
		}
		else
		{
			color = nguiSprite.color;
		}
		
		float b = color.b;
		
		// At 60 fps blue changes by about 0.0167 a frame; clamping at 0 or 1 reverses the
		// direction.
		b += flushDir * Time.deltaTime / flushTime;
		if (b < 0.0f)
		{
			b = 0.0f;
			flushDir = -flushDir;
		}
		else if (b > 1.0f)
		{
			b = 1.0f;
			flushDir = -flushDir;
		}
		
		if (spriteRenderer != null)
		{
			spriteRenderer.color = new Color(1.0f, 1.0f, b, color.a);
		}
		else
		{
			nguiSprite.color = new Color(1.0f, 1.0f, b, color.a);
		}
	}
	
	void OnDestroy()
	{
		if (spriteRenderer != null)
		{
			Color color = spriteRenderer.color;
			spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, color.a);
			spriteRenderer = null;
		}
		
		if (nguiSprite != null)
		{
			Color color = nguiSprite.color;
			nguiSprite.color = new Color(1.0f, 1.0f, 1.0f, color.a);
			nguiSprite = null;
		}
	}
}
