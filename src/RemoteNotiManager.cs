/*
 * Singleton that registers itself on Awake and calls GetGCMToken five seconds after Start.
 * Incoming push text is cut down to its JSON part, decoded, and acted on only in the MainMenu
 * scene.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;

using UnityEngine;

public class RemoteNotiManager : Singleton<RemoteNotiManager>
{
	private void Awake()
	{
		Singleton<RemoteNotiManager>.Me=this;
	}
	
	// Use this for initialization
	void Start () 
	{
		Invoke("GetGCMToken",5f);
	}
	
	void OnEnable()
	{
	}
		
	void OnDisable()
	{
	}
	
	public void GetGCMToken()
	{
	}
		
	
	void HandleReceivePushEvent(string notidata, string time)
	{
		// Example: "x aps={"a":1}, from=9" becomes "aps={"a":1}, from=9", then "aps={"a":1}, ",
		// then "aps={"a":1}", and finally the JSON "{"a":1}".
		var trimCounter=notidata.IndexOf("aps=");
		
		if(trimCounter>=0)
		{
			notidata= notidata.Remove(0, trimCounter);
		}
		
		notidata = notidata.Trim(new Char[] {'\\'});	
		
		trimCounter=notidata.LastIndexOf("from=");
		
		if(trimCounter>=0)
		{
			notidata= notidata.Remove(trimCounter, notidata.Length-trimCounter);
			
			Debug.Log("notidata.Remove(trimCounter,notidata.Length); "+notidata);
		}
		
		trimCounter=notidata.LastIndexOf(",");
		
		if(trimCounter>=0)
		{
			notidata= notidata.Remove(trimCounter, notidata.Length-trimCounter);
		}
		
		if(notidata.Contains("aps")==true)
		{
			var jobjStr=notidata;
			
			trimCounter=notidata.IndexOf("{");
			
			if(trimCounter>=0)
			{
				jobjStr= jobjStr.Remove(0, trimCounter);
			}
			
			// The cast assumes the decoded top-level value is a JSON object.
			var jobj = (Prime31.JsonObject)Prime31.Json.decode(jobjStr);
				
			RemotePushReceived(jobj);
		}
	}
		
	
	public bool CheckPushON()
	{
	    bool isOn=true;
		
		if(isOn==false)
		{
			Singleton<GUtility>. Me.ShowCustMessage(string.Empty,"turnOnNotifications",string.Empty, MessageButtonStyle.OK);
		}
		
		return isOn;
    }
    
	void RemotePushReceived(Prime31.JsonObject obj)
	{
		// Pushes are ignored unless the MainMenu scene is loaded.
		if(Application.loadedLevelName.Equals("MainMenu")==false)
			return;
			
		if(obj!=null)
		{
			if(obj.ContainsKey("action")==true)
			{
			Prime31.JsonObject	action=(Prime31.JsonObject)obj["action"];
				
				// Both "type" and "method" must be present, but only the lowercased "method" value
				// is switched on.
				if(action.ContainsKey("type")==true && action.ContainsKey("method")==true)
				{
				string	type = action["method"].ToString().ToLower();
					
					switch(type)
					{
						case "challenge":
								
								break;
						case "response":
								break;																
					}
				}
			}
		}
	}
}
