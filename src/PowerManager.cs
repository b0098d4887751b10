/*
 * Runs a per-turn countdown and shows it as a shader cutoff value on this object's material, on a
 * separate bar material and as "00:SS" text. TurnOn resets and starts the count, and Update
 * advances it each frame. TurnOver stops and dims it, and it is called automatically when the
 * count reaches the end on the local player's or the bot's turn. DownloadPlayerImage must run
 * before TurnOn, because SetProfileImage is what sets myColor, which TurnOn uses to tint the
 * background, the bar and the text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxlaVel.Gaming.Engine;


public class PowerManager : MonoBehaviour
{	
	/// <summary>
	/// Shader property names written on curMat; the bar material uses the literal "_CutOff" instead
	/// of ProgressProp.
	/// </summary>
	public string ProgressProp="_CutOff";
	public string PlayerImageProp="_MainTex";
	public string TurnColor="_VColor";
		
	private Material curMat;
	
	[HideInInspector]
	public float HoldValue=0.0f;	
	public GameObject NewTimerBar;
	public TextMesh NewTimer;
		
	public Renderer BGTint;
	
	private Material nTimerMat;
		
	Color myColor;
	
	ShakeObject shakeMe;
	float finalValue=0.0f;
	float timerValue=0.0f;
	bool isTurn=false;
	bool isTimer=false;
	bool isOwn=true;
	
	[HideInInspector]
	public AudioSource AudioS;
	private void Awake()
	{
		// Renderer.material returns an instance owned by this renderer, so property changes here
		// affect only this object.
		curMat=GetComponent<Renderer>().material;
				
		shakeMe=GetComponent<ShakeObject>();
		AudioS=GetComponent<AudioSource>();
		
		nTimerMat=NewTimerBar.GetComponent<Renderer>().material;
	}
	// Use this for initialization
	private void Start ()
	{		
		// Draws a full bar and "00:00" (0 seconds remaining rounds down to 0), then zeroes the
		// values without redrawing, so the full bar stays until a turn starts.
		finalValue=1;
		SetProgressStatus();
		finalValue=0;
		timerValue=0;
	}
	
	// Update is called once per frame
	private void Update ()
	{	
		if (AudioS!=  null)		
			AudioS.mute =  Singleton<GUtility>.Me.PProgress.IsMute;
		
		// Mute is synced even while idle; counting needs both flags and an unpaused board.
		if (isTurn==false || isTimer==false || Singleton<BoardBehaviour>.Me.IsPausedByMP)
			return;
		
		timerValue=timerValue+ Time.smoothDeltaTime;
		HoldValue=((float)  Singleton<GUtility>.Me.CurEMode.TurnDuration)- timerValue;
						
		// Example: with a duration of 30 and 22.5 seconds elapsed, this gives 0.75, which starts
		// the warning sound on the player's own turn.
		finalValue=timerValue / ((float)  Singleton<GUtility>.Me.CurEMode.TurnDuration);
		
		finalValue=Mathf.Clamp(finalValue, 0.0f, 1.01f);
					
		if (isOwn)
		{
			if(AudioS!=null &&  AudioS.isPlaying==false && finalValue>=0.75f)			
				AudioS.Play();
			else if(AudioS!=null &&  AudioS.isPlaying==true && finalValue<0.75f)			
				AudioS.Stop();				
		}
		
		SetProgressStatus();
		
		// During a remote opponent's turn the bar stops at the clamp, and nothing here ends the
		// turn.
		if (finalValue>=1 && isOwn)
		{
			TurnOver();	
		}
		else if (Singleton<GUtility>.Me.IsBotPlay && finalValue>=1 && Singleton<BoardBehaviour>.Me.IsBotTurn)
		{
			TurnOver();
		}
	}
	
	public void SetProgressStatus()
	{
		nTimerMat.SetFloat("_CutOff", finalValue);
		
		curMat.SetFloat(ProgressProp, finalValue);				
		
		
		// Whole seconds left, e.g. duration 30 at 0.51 gives 14.7, rounded up to 15. Values below
		// 0.5 round down to 0.
		float tempVal=(1-finalValue)* ((float)  Singleton<GUtility>.Me.CurEMode.TurnDuration);
		
		if(tempVal<0.5f)
		{
			tempVal=GameEngine.RoundDown(tempVal, 0);
		}
		else
		{
			tempVal=GameEngine.RoundUp(tempVal, 0);
		}
		
		tempVal=Mathf.Clamp(tempVal, 0.0f,  (float) Singleton<GUtility>.Me.CurEMode.TurnDuration);
			
		// PadLeft only pads single digits, so 5 becomes "05".
		NewTimer.text="00:"+tempVal.ToString().PadLeft(2,'0');
	}
	
	public IEnumerator DownloadPlayerImage(bool isOwnnImage)
	{		
		// isOwn also decides later whether the warning sound plays and whether the timer ends the
		// turn by itself.
		isOwn=isOwnnImage;
		
		string location=IO.File.DataPath+"ProfilePic/";
		
		// Shows the seat's default picture and colour first, so something is visible while the
		// photo loads.
		SetProfileImage("", isOwnnImage);
		
		string imageID;
		string fbImgUrl;
		
		if(isOwn)
		{
			imageID= Singleton<GUtility>.Me.PProgress.MyFBInfo.ID;
			fbImgUrl= Singleton<GUtility>.Me.PProgress.MyFBInfo.PhotoURL;
		}
		else
		{
			imageID= Singleton<PhotonClient>.Me.APlayerID;
			fbImgUrl= Singleton<PhotonClient>.Me.APlayerFBPUrl;
		}
		
		string fileName=ToFileName(imageID)+".jpg";
		
		if(IO.File.FileExists(location, fileName))
		{
			SetProfileImage(location+fileName, isOwnnImage);
			
			// A cached file ends the coroutine for a returning own image or a bot opponent;
			// otherwise the photo is downloaded again to refresh the cache.
			if(isOwn && Singleton<GUtility>.Me.IsMyImageFirstTime==false 
				|| !isOwn && Singleton<GUtility>.Me.IsBotPlay	
			)
				yield break;
		}
		
		if(string.IsNullOrEmpty(fbImgUrl)==false )
		{				
			if(fbImgUrl.StartsWith("http://"))
			{
				fbImgUrl=fbImgUrl.Replace("http://", "https://");
			}
			
			WWW www=new WWW(fbImgUrl); 
			
			yield return www;
			
			if(string.IsNullOrEmpty(www.error) ==true )
			{
				// Cleared only after a successful download, so later calls for the own image stop
				// at the cached file.
				if(isOwn)				
					Singleton<GUtility>.Me.IsMyImageFirstTime=false;
				
				byte[] fileData = www.bytes;								
				
				IO.File.WriteFile(location, fileName, fileData);
				
				yield return StartCoroutine(GameEngine.Wait(1));
				
				SetProfileImage(location+fileName, isOwnnImage);					
			}		
		}					
	}
	
	/// <summary>
	/// Replaces slashes and any invalid file-name character with '_', e.g. "a/b:c" becomes "a_b_c"
	/// on platforms where ':' is invalid. Null or empty input is returned unchanged.
	/// </summary>
	private static string ToFileName(string id)
	{
		if(string.IsNullOrEmpty(id))
			return id;
		
		char[] invalid=global::System.IO.Path.GetInvalidFileNameChars();
		char[] chars=id.ToCharArray();
		
		for(int i=0; i<chars.Length; i++)
		{
			if(chars[i]=='/' || chars[i]=='\\' || global::System.Array.IndexOf(invalid, chars[i])>=0)
				chars[i]='_';
		}
		
		return new string(chars);
	}
	
	private	void SetProfileImage(string fileName="", bool isMe=false)
	{
		Texture2D tempImage;
		
		// Being first in the room maps the local player to index 1 and the opponent to 2;
		// otherwise the mapping is swapped. The colour is applied even when the image load fails.
		if(Singleton<GUtility>.Me.PlayerState== PlayerStates.InRoomAs1st)
		{
			tempImage=isMe? Singleton<GUtility>.Me.DefaultProPoc[1] : Singleton<GUtility>.Me.DefaultProPoc[2];
		
			myColor=isMe? Singleton<GUtility>.Me.PColors[1] : Singleton<GUtility>.Me.PColors[2];
		}
		else
		{
			tempImage=isMe? Singleton<GUtility>.Me.DefaultProPoc[2] : Singleton<GUtility>.Me.DefaultProPoc[1];
		
			myColor=isMe? Singleton<GUtility>.Me.PColors[2] : Singleton<GUtility>.Me.PColors[1];
		}
		
		curMat.SetColor(TurnColor, myColor);
		
		if(string.IsNullOrEmpty(fileName) == false)
		{
			tempImage=IO.Image.LoadTextrure(fileName);					
		}
		
		if(tempImage!=null)
		{
			curMat.SetTexture(PlayerImageProp, tempImage); 
		}			
	}
	
	public void TimerPause(bool isPause)
	{
		// Only stops counting; isTurn stays set, so resuming continues from the same elapsed time.
		isTimer=!isPause;
	}
	
	/// <summary>
	/// Flashes the background to the player's colour and back over about 0.5 seconds, then starts
	/// counting.
	/// </summary>
	public IEnumerator TurnOn()
	{
		finalValue=0;
		
		timerValue=0;
		
		curMat.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
		
		var lstColor= (Color) Singleton<GUtility>.Me.CurEMode.BGColor;
		
		Singleton<BoardBehaviour>.Me.GPBGTint.ColorTo(myColor, 0.25f);
		
		yield return StartCoroutine(GameEngine.Wait(0.25f));
		
		nTimerMat.SetFloat("_CutOff", 0);
		
		nTimerMat.SetColor(TurnColor, myColor);
		
		NewTimer.color=myColor;
		
		NewTimer.text="00:"+Singleton<GUtility>.Me.CurEMode.TurnDuration.ToString().PadLeft(2,'0');
		
		Singleton<BoardBehaviour>.Me.GPBGTint.ColorTo(lstColor, 0.25f);
		
		yield return StartCoroutine(GameEngine.Wait(0.25f));
		
		isTurn=true;
		isTimer=true;
					
		// Zeroed again because a previous turn still marked active may have kept counting during
		// the waits above.
		finalValue=0;			
		timerValue=0;
		
		if(shakeMe!=null)
			shakeMe.Shake();
	}
	
	public void TurnOver(bool isMPEvent=true)
	{
		// Stops any running tween before forcing the resting scale and a dimmed colour.
		iTween.Stop(gameObject);	
		
		transform.localScale= new Vector3(1.4f, 1.4f, 1.0f);
				
		isTurn=false;
		isTimer=false;
		
		finalValue=0;	
		timerValue=0;
		
		curMat.SetColor("_Color", new Color(0.3f, 0.3f, 0.3f, 0.3f));
		
		if(AudioS!=null)
			AudioS.Stop();
	}

}
