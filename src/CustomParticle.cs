/*
 * Plays one short animated effect. Each Init overload records a base position and sets text,
 * colour or sprite, then ParticleCoroutine runs until duration is reached: it eases t from 0 to 1
 * and uses it to interpolate the position offset, the text colour or alpha, the character size and
 * the sprite scale, with an optional spin. The overload that takes start and end positions only
 * resets state and starts no coroutine.
 */
using UnityEngine;
using System.Collections;

public class CustomParticle : MonoBehaviour
{
	public Ease easeType;

	float time = 0;

	float t;
	float easeT;

	[HideInInspector]
	public Transform transform;

	public TextMesh valueFont;
	public TextTranslator translator;
	public SpriteRenderer sprite;

	public bool unscaledTime = true;

	public Color startColor;
	public Color endColor;
	Color tempColor;

	Vector3 position;

	public float duration;

	public Vector3 startPos;
	public Vector3 endPos;

	public Vector2 startScale;
	public Vector2 endScale;

	public float startCharSize;
	public float endCharSize;

	public float rotationPerSec = 0;

	public bool alphaOverTime = false;

	void Awake()
	{
		transform = GetComponent<Transform>();
	}

    public void Init(Vector3 pos) 
	{		
		// Resetting time lets a reused object replay from the start.
		time = 0;
		position = pos;
		StartCoroutine (ParticleCoroutine());
	}

    public void Init(string value, Vector3 pos) 
	{		
		time = 0;
		position = pos;
		if (valueFont != null)
		{
			if(translator != null)
			{
				// When a translator is present, value is used as a translation key; otherwise it
				// becomes the raw text.
				translator.SetKey(value);
			}
			else
				valueFont.text = value;
		}
		StartCoroutine (ParticleCoroutine());
	}

    // Use for combo report
    public void Init (string value, Vector3 pos, Color col)
	{
		time = 0;
		position = pos;
		if (valueFont != null)
		{
			if(translator != null)
			{
				translator.SetKey(value);
				translator.Refresh();
			}
			else
				valueFont.text = value;
			valueFont.color = col;
		}
			

		StartCoroutine(ParticleCoroutine());
	}

	// Use for tile value report
	public void Init (Sprite s, Vector3 pos, Color col)
	{
		time = 0;
		position = pos;

		sprite.sprite = s;
		sprite.color = col;

		StartCoroutine(ParticleCoroutine());
	}

	public void Init(Vector3 startPos, Vector3 endPos, exSprite texture)
	{
		time = 0;
		this.startPos = startPos;
		this.endPos = endPos;
		position = Vector3.zero;

		// The rotation is reset only for spinning particles, since only those accumulate rotation.
		if (rotationPerSec != 0)
			transform.localRotation = Quaternion.Euler(0, 0, 0);

		if (sprite != null)
			sprite.transform.localScale = startScale;

		// Character size is set only when both sizes are nonzero.
		if (startCharSize != 0 && endCharSize != 0 && valueFont != null)
			valueFont.characterSize = startCharSize;
	}

	

	IEnumerator ParticleCoroutine()
	{
		while (time < duration)
		{
			if (unscaledTime)
				time += Time.unscaledDeltaTime;
			else
				time += Time.deltaTime;
			// t can go slightly past 1 on the last frame. For example, with duration 1, time 0.98
			// and a 0.03 frame step, time becomes 1.01 and the loop then ends.
			t = time / duration;
			easeT = Equations.ChangeFloat(t, 0, 1, 1, easeType);

			if (valueFont != null)
			{
				if (alphaOverTime)
				{
					tempColor = valueFont.color;
					// In alpha mode startColor and endColor are ignored: the current RGB is kept
					// and alpha fades from 1 to 0.
					tempColor.a = Mathf.Lerp(1, 0, easeT);
					valueFont.color = tempColor;
				}
				else
				{
					tempColor = Color.Lerp(startColor, endColor, easeT);
					valueFont.color = tempColor;
				}
				valueFont.characterSize = Mathf.Lerp(startCharSize, endCharSize, easeT);
			}
			
			// startPos and endPos are offsets from the base position. With base (1,2,0), start 0,
			// end (0,1,0) and easeT 0.5, the result is (1,2.5,0).
			transform.position = Vector3.Lerp(position + startPos, position + endPos, easeT);

			if (sprite != null)
			{
				sprite.transform.localScale = Vector2.Lerp(startScale, endScale, easeT);
				if (alphaOverTime)
				{
					tempColor = sprite.color;
					tempColor.a = Mathf.Lerp(1, 0, easeT);
					sprite.color = tempColor;
				}
			}

			if (rotationPerSec != 0)
				transform.Rotate(0, 0, rotationPerSec * (unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime));

			yield return new WaitForEndOfFrame();
		}
	}
}
