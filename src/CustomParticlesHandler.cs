/*
 * Spawns short visual effects for tiles, combos, coins and timers. Each Create method takes a
 * prefab from PrefabsFactory, adds a configured offset to the position, initializes its
 * CustomParticle or ParticleSystem, and schedules its destruction after that component's duration,
 * so an object lives exactly as long as its animation. A static instance is set in Start so other
 * code can reach it.
 */
using UnityEngine;

public class CustomParticlesHandler : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start, so it is not set until this component's Start has run.
	/// </summary>
	public static CustomParticlesHandler instance;

	public GameObject floatingTextParticle;
	public GameObject coinGainParticle;
	public GameObject coinGainParticle2;
	public GameObject timesUpParticle;
	public GameObject growingNumberParticle;
	public GameObject growingSpriteParticle;

	public GameObject floatingTextParticleCC2;
	public GameObject growingNumberParticleCC2;

	public GameObject explosionParticles;
    public Vector3 floatingTextOffset;
    public Vector3 growingParticleOffset;
    public Vector3 coinGainPosition;

	void Start () 
	{
		instance = this;
	}

    /// <summary>
    /// Maps a combo size to a word that CustomParticle uses as a translation key when it has a
    /// translator. Sizes 4 and 5 both give "magnificent", and 0, negative values and anything above
    /// 5 all give "perfect".
    /// </summary>
    public static string GetComboText(int numberOfExtraTiles) 
	{
        switch (numberOfExtraTiles)
        {
            case 1:
                return "good";
            case 2:
                return "great";
            case 3:
                return "awsome";
            case 4:
                return "magnificent";
            case 5:
                return "magnificent";
            default:
                return "perfect";
        }
    }

	public void CreateFloatingText(int numberOfExtraTiles, int value, TileBehaviour mainTile)
	{
		// With zero extra tiles no combo text is spawned.
		if (numberOfExtraTiles >= 1)
		{
            CreateFloatingText(GetComboText(numberOfExtraTiles), mainTile.transform.position, mainTile.GetCellColor(value).CellShadow);
		}
	}

	public void CreateGrowingParticle(int value, TileBehaviour mainTile)
	{
        // If the current mode has an icon for this value, a sprite particle is shown; otherwise
        // the number is shown as text.
        if (GUtility.Me.CurEMode.ValuesIcons.ContainsKey(value))
            CreateGrowingParticle(GUtility.Me.CurEMode.ValuesIcons[value], mainTile.transform.position, mainTile.GetCellColor(value).CellShadow);
        else
            CreateGrowingParticle(value.ToString(), mainTile.transform.position, mainTile.GetCellColor(value).CellShadow);
    }

	public void CreateGrowingParticle(string text, Vector3 position, Color color)
	{
		GameObject obj = PrefabsFactory.Instantiate(growingNumberParticle);
		CustomParticle customParticle = obj.GetComponent<CustomParticle>();
		position += growingParticleOffset;
		customParticle.Init(text, position, color);
		// The destroy delay is read from the particle itself, so each prefab's own duration
		// controls its lifetime.
		PrefabsFactory.Destroy(obj, customParticle.duration);
	}

	public void CreateGrowingParticleCC2(string text, Vector3 position, Color color)
	{
		GameObject obj = PrefabsFactory.Instantiate(growingNumberParticleCC2);
		CustomParticle customParticle = obj.GetComponent<CustomParticle>();
		position += growingParticleOffset;
		customParticle.Init(text, position, color);
		PrefabsFactory.Destroy(obj, customParticle.duration);
	}

	public void CreateGrowingParticle(Sprite sprite, Vector3 position, Color color)
	{
		GameObject obj = PrefabsFactory.Instantiate(growingSpriteParticle);
		CustomParticle customParticle = obj.GetComponent<CustomParticle>();
		position += growingParticleOffset;
		customParticle.Init(sprite, position, color);
		PrefabsFactory.Destroy(obj, customParticle.duration);
	}

	public void CreateFloatingText(string text, Vector3 position, Color color)
	{
		
		GameObject obj = PrefabsFactory.Instantiate(floatingTextParticle);
		CustomParticle customParticle = obj.GetComponent<CustomParticle>();
		position += floatingTextOffset;
		customParticle.Init(text, position, color);
		PrefabsFactory.Destroy(obj, customParticle.duration);
		
	}

	public void CreateFloatingTextCC2(string text, Vector3 position, Color color)
	{

		// Works the same as CreateFloatingText but uses the CC2 prefab.
		GameObject obj = PrefabsFactory.Instantiate(floatingTextParticleCC2);
		CustomParticle customParticle = obj.GetComponent<CustomParticle>();
		position += floatingTextOffset;
		customParticle.Init(text, position, color);
		PrefabsFactory.Destroy(obj, customParticle.duration);

	}

	public void CreateTimesUpParticle(string text, Vector3 position)
	{
		GameObject obj = PrefabsFactory.Instantiate(timesUpParticle);
		CustomParticle customParticle = obj.GetComponent<CustomParticle>();
		position += floatingTextOffset;
		customParticle.Init(text, position);
		PrefabsFactory.Destroy(obj, customParticle.duration);
	}

	int lastNoCoins;
	int newNoCoins;
	
	/// <summary>
	/// Integer division counts how many multiples of scorePerCoin the score has crossed. For
	/// example, score 950 plus gain 120 with 100 per coin gives 10 against 9, so one coin; a gain
	/// of 250 gives 12 against 9, so three coins. scorePerCoin must be nonzero, or the division
	/// throws.
	/// </summary>
	public void CheckForCoinGain(int score, int scoreGain, int scorePerCoin, Vector3 position)
	{
		newNoCoins = (score + scoreGain)/scorePerCoin;
		lastNoCoins = score/scorePerCoin;

		if (newNoCoins > lastNoCoins)
		{
			// Moves the burst one unit toward negative z from the given position.
			position.z--;
			CreateCoinGain(newNoCoins - lastNoCoins, position);
		}
	}

	public ParticleSystem CreateCoinGain(int burstSize, Vector3 position, bool big = false)
	{
        GameObject obj;
        if (big)
        {
            obj = PrefabsFactory.Instantiate(coinGainParticle2);
        }
        else
        {
            obj = PrefabsFactory.Instantiate(coinGainParticle);
        }

        obj.transform.position = position;
        ParticleSystem ps = obj.GetComponent<ParticleSystem>();
		
		// Emits exactly burstSize particles at once, so in CheckForCoinGain each particle stands
		// for one coin gained.
		ps.Emit(burstSize);
		// The object is destroyed after the system's duration.
		PrefabsFactory.Destroy(obj, ps.duration);
		return ps;
	}
	
	public void PlayUnityParticles(GameObject particles, Vector3 position, Color c, float offsetZ = 0)
	{
		GameObject obj = PrefabsFactory.Instantiate(particles);
		position.z += offsetZ;
		obj.transform.position =  position;
		ParticleSystem ps = obj.GetComponent<ParticleSystem>();
		// This colour applies to particles emitted after it is set.
		ps.startColor = c;
		PrefabsFactory.Destroy(obj, ps.duration);
	}

	public void PlayUnityParticles(GameObject particles, Vector3 position, float offsetZ = 0)
	{
		GameObject obj = PrefabsFactory.Instantiate(particles);
		position.z += offsetZ;
		obj.transform.position =  position;
		ParticleSystem ps = obj.GetComponent<ParticleSystem>();	
		PrefabsFactory.Destroy(obj, ps.duration);
	}
}
