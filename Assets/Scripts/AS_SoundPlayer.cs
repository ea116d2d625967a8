/*
 * Plays sound effects and voice clips by name through this object's AudioSource and caches each
 * clip in a map. A name seen for the first time gets an empty cache entry, and coLoad fills it
 * through one shared AS_AssetsBundleSoundClass loader. The Loading flag lets only one load run at
 * a time. Later requests for a name still loading wait in coWaitPlay, and a load that yields no
 * clip marks the entry as failed. Play sets the volume to sfxVolume and PlayWithPath sets it to
 * voiceVolume.
 */
using UnityEngine;

/// <summary>
/// audioClip stays null while loading. isFail is set when the loader returned no clip.
/// </summary>
public class AS_AudioClipObject {
	public bool isFail;
	public AudioClip audioClip;
}
public class AS_SoundPlayer : MonoBehaviour {
	#region Variable
	/// <summary>
	/// A single loader is reset and reused for every load, which is why loads are serialised.
	/// </summary>
	AS_AssetsBundleSoundClass abv;
	
	bool Loading = false;
	
	System.Collections.Generic.Dictionary<string, AS_AudioClipObject> audioClipMap = new System.Collections.Generic.Dictionary<string, AS_AudioClipObject>();
	#endregion
	/// <summary>
	/// Makes sure the loader component exists before any load can start.
	/// </summary>
	void Awake()
	{
		abv = gameObject.GetComponent<AS_AssetsBundleSoundClass>();
		
		if ( abv == null )
		{
			abv = gameObject.AddComponent<AS_AssetsBundleSoundClass>();
		}
	}
	void Start () 
	{
		GetComponent<AudioSource>().volume = AS_GlobalData.Instance.sfxVolume;
		GetComponent<AudioSource>().loop = false;
	}
	
	/// <summary>
	/// The first registration of a name wins. Empty names and duplicates are ignored.
	/// </summary>
	public void AddPreLoadAudioClip(string name, AudioClip audioRes) {
		if(string.IsNullOrEmpty(name)) {
			return;
		}
		
		if(audioClipMap.ContainsKey(name)) {
			return;
		}
		
		AS_AudioClipObject item = new AS_AudioClipObject();
		item.audioClip = audioRes;
		audioClipMap.Add(name, item);
	}
	
	/// <summary>
	/// Drops the references and empties the map, so the next request for any name loads it again.
	/// </summary>
	public void ClearAudioClip() {
		foreach(System.Collections.Generic.KeyValuePair<string, AS_AudioClipObject> item in audioClipMap) {
			if(item.Value.audioClip != null) {
				item.Value.audioClip = null;
			}
		}
		
		audioClipMap.Clear();
	}

	public void PlayWithPath( string name ) {
		if ( string.IsNullOrEmpty(name) )
			return;
		
		GetComponent<AudioSource>().volume = AS_GlobalData.Instance.voiceVolume;
		
		AS_AudioClipObject clipObj = null;
		
		if(audioClipMap.TryGetValue(name, out clipObj)) {
			if(clipObj.audioClip == null || clipObj.audioClip.loadState == AudioDataLoadState.Unloaded) {
				StartCoroutine(coWaitPlay(clipObj));
				return;
			}
			
			if(clipObj.isFail) {
				return;
			}
			
			gameObject.GetComponent<AudioSource>().PlayOneShot(clipObj.audioClip);
			return;
		}
		
		// The entry is added before loading so that repeat calls find it and wait instead of
		// starting a second load.
		clipObj = new AS_AudioClipObject();
		audioClipMap.Add(name, clipObj);
		
		StartCoroutine( coLoad(name, true, clipObj) );
	}
	
	public void Play( string name )
	{
		if ( string.IsNullOrEmpty(name) )
			return;
		
		GetComponent<AudioSource>().volume = AS_GlobalData.Instance.sfxVolume;
		
		AS_AudioClipObject clipObj = null;
		
		if(audioClipMap.TryGetValue(name, out clipObj)) {
			if(clipObj.audioClip == null || clipObj.audioClip.loadState == AudioDataLoadState.Unloaded) {
				StartCoroutine(coWaitPlay(clipObj));
				return;
			}
			
			if(clipObj.isFail) {
				return;
			}
			
			gameObject.GetComponent<AudioSource>().PlayOneShot(clipObj.audioClip);
			return;
		}
		
		clipObj = new AS_AudioClipObject();
		audioClipMap.Add(name, clipObj);
		
		StartCoroutine( coLoad(name, false, clipObj) );
	}
	
	/// <summary>
	/// Waits until coLoad stores a clip and its data is no longer unloaded, then plays it once. It
	/// returns at once only if isFail is already set when it starts.
	/// </summary>
	System.Collections.IEnumerator coWaitPlay(AS_AudioClipObject clipObj) {
		if(clipObj.isFail) {
			yield break;
		}

		while( clipObj.audioClip == null ) {
			yield return null;
		}
		
		while(clipObj.audioClip.loadState == AudioDataLoadState.Unloaded) {
			yield return null;
		}
		
		gameObject.GetComponent<AudioSource>().PlayOneShot(clipObj.audioClip);
	}
	/// <summary>
	/// Waits for any running load, then resets the loader before and after use. voiceClip is read
	/// right after the load call without yielding, so the loader must have its result ready on
	/// return. On success the clip plays immediately, so the first request is heard.
	/// </summary>
	System.Collections.IEnumerator coLoad( string name, bool isPath, AS_AudioClipObject clipObj ) {
		while(Loading) {
			yield return null;
		}
		Loading = true;
		abv.Reset();
		
		if(isPath) {
			abv.LoadWithPath(name);
		} else {
			abv.Load(name);
		}

		if( abv.voiceClip != null ) {
			gameObject.GetComponent<AudioSource>().PlayOneShot(abv.voiceClip);
			clipObj.audioClip = abv.voiceClip;
		} else {
			clipObj.isFail = true;
		}
		abv.Reset();
		Loading = false;
	}
}
