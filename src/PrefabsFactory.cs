/*
 * Pools GameObjects per sample prefab, so spawning reuses deactivated copies and destroying hands
 * them back instead of creating and deleting objects. Each pooled sample gets a Prefab record with
 * a holder object and two linked lists, free and used. Copies move between the lists as
 * GetInstance hands them out and Destroy returns them. The static Instantiate and Destroy calls go
 * through the singleton Instance, which Awake sets, so they work only after this component has
 * awakened. A reverse map from each created copy to its record lets Destroy find the right pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PrefabsFactory : MonoBehaviour {

	/// <summary>
	/// Per-sample pool record. Its holder and lists are filled in by InitPrefab, so they stay null
	/// on a record that has not gone through it.
	/// </summary>
	[System.Serializable]
	public class Prefab{
		public GameObject sampleGO;
		[HideInInspector]
		public GameObject parent;
		[HideInInspector]
		public LinkedList<GameObject> freeGO;
		[HideInInspector]
		public LinkedList<GameObject> usedGO;
		/// <summary>
		/// Number of copies made up front, and also the batch size whenever the free list runs dry.
		/// </summary>
		public int startCount = 1;

		public Prefab(){
			
		}

		/// <summary>
		/// Hands out a copy, moving it from free to used and activating it. When the free list is
		/// empty it grows the pool by a whole batch: with startCount 3 and all 3 in use, a fourth
		/// request creates 3 more, returns one and leaves 2 free.
		/// </summary>
		public GameObject GetInstance(){
			if(freeGO.Count > 0){
				GameObject go = freeGO.First.Value;
				freeGO.RemoveFirst();
				usedGO.AddLast(go);
				go.SetActive(true);
				return go;
			}else{
				for(int i=0; i<startCount; i++){
					CreateNewInstance();
				}
				GameObject newGO = freeGO.First.Value;
				freeGO.RemoveFirst();
				usedGO.AddLast(newGO);
				newGO.SetActive(true);
				return newGO;
			}
		}

		public void CreateNewInstance(){
			// Copies the sample, parents it under the holder at zero local position and
			// deactivates it, so it waits unseen until handed out. The reverse map entry added
			// below lets the static Destroy find this record later.
			GameObject newGO = Object.Instantiate(sampleGO, sampleGO.transform.position, sampleGO.transform.rotation);
			newGO.transform.SetParent(parent.transform);
			newGO.transform.localPosition = new Vector3();
			newGO.SetActive(false);
			freeGO.AddLast(newGO);
			PrefabsFactory.AddNewInstance(newGO, this);
		}

		/// <summary>
		/// Resets the parent, local position and scale that callers may have changed while the copy
		/// was in use. With a null object, or a record lacking a holder, it does nothing.
		/// </summary>
		public void Destroy(GameObject go){
			if(go != null && parent != null){
				go.transform.SetParent(parent.transform);
				go.transform.localPosition = new Vector3();
				go.transform.localScale = Vector3.one;
				go.SetActive(false);
				usedGO.Remove(go);
				freeGO.AddLast(go);
			}
		}

		public void DestroyAll(){
			// Iterates a copy because Destroy removes each node from usedGO, which would cut a
			// walk through the live list short.
			LinkedList<GameObject> usedGOTemp = new LinkedList<GameObject>(usedGO);
			for(LinkedListNode<GameObject> i=usedGOTemp.First; i!=null; i=i.Next){
				Destroy(i.Value);
			}
			usedGOTemp.Clear();
		}

		public void Active(GameObject go){
			go.SetActive(true);
			freeGO.Remove(go);
			usedGO.AddLast(go);
		}

		public void ActiveAll(){
			// Copied for the same reason as in DestroyAll, since Active removes entries from
			// freeGO.
			LinkedList<GameObject> freeGOTemp = new LinkedList<GameObject>(freeGO);
			for(LinkedListNode<GameObject> i=freeGOTemp.First; i!=null; i=i.Next){
				Active(i.Value);
			}
			freeGOTemp.Clear();
		}
	}

	private const int defaultStartCount = 1;
	[SerializeField]
	private Prefab[] prefabs;
	/// <summary>
	/// Keyed by the sample asset; a sample seen for the first time gets its own pool in
	/// Instantiate.
	/// </summary>
	private Dictionary<GameObject, Prefab> sampleToPrefabMap;
	/// <summary>
	/// Keyed by each created copy, so only objects made by this factory can be returned through the
	/// static Destroy.
	/// </summary>
	private Dictionary<GameObject, Prefab> instanceToPrefabMap;

	public static PrefabsFactory Instance;

	private void Awake(){
		Instance = this;
		sampleToPrefabMap = new Dictionary<GameObject, Prefab>();
		instanceToPrefabMap = new Dictionary<GameObject, Prefab>();
		for(int i=0; i<prefabs.Length; i++){
			InitPrefab(prefabs[i]);
		}
	}

	private void InitPrefab(Prefab p){
		if(p.sampleGO != null){
			// Holder named after the sample and placed under this factory. Records with no sample
			// are skipped and never registered.
			p.parent = new GameObject(p.sampleGO.name+"_Warehouse");
			p.parent.transform.SetParent(this.transform);
			p.parent.transform.localPosition = new Vector3();
			p.freeGO = new LinkedList<GameObject>();
			p.usedGO = new LinkedList<GameObject>();
			for(int i=0; i<p.startCount; i++){
				p.CreateNewInstance();
			}
			// Dictionary.Add throws on a duplicate key, so listing the same sample twice in the
			// array makes Awake fail at the second entry.
			sampleToPrefabMap.Add(p.sampleGO, p);
		}
	}

	private Prefab CreateNewPrefab(GameObject sample, int maxCount = defaultStartCount){
		Prefab p = new Prefab();
		p.sampleGO = sample;
		p.startCount = maxCount;
		InitPrefab(p);
		return p;
	}

	/// <summary>
	/// maxCount only matters the first time a sample is seen, when it sets the new pool's batch
	/// size. Later calls reuse the existing pool and ignore it.
	/// </summary>
	public static GameObject Instantiate(GameObject sample, int maxCount = defaultStartCount){
		Prefab p;
		if(Instance.sampleToPrefabMap.ContainsKey(sample)){
			p = Instance.sampleToPrefabMap[sample];
		}else{
			p = Instance.CreateNewPrefab(sample, maxCount);
		}
		return p.GetInstance();
	}

	public static GameObject Instantiate(GameObject sample, Vector3 position, Quaternion rotation){
		GameObject go = Instantiate(sample);
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}

	public static GameObject Instantiate(GameObject sample, Vector3 position){
		GameObject go = Instantiate(sample);
		go.transform.position = position;
		return go;
	}

	public static GameObject Instantiate(GameObject sample, Transform parent){
		GameObject go = Instantiate(sample);
		go.transform.SetParent(parent);
		// Sets the world position to the origin, not the position relative to the new parent.
		go.transform.position = new Vector3(0f, 0f, 0f);
		return go;
	}

	public static GameObject Instantiate(GameObject sample, Transform parent, Vector3 position){
		GameObject go = Instantiate(sample);
		go.transform.SetParent(parent);
		go.transform.position = position;
		return go;
	}

	public static GameObject Instantiate(GameObject sample, Vector3 position, Quaternion rotation, Transform parent){
		GameObject go = Instantiate(sample);
		go.transform.SetParent(parent);
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}

	/// <summary>
	/// Stops running tweens on the object before pooling it, so they stop animating a hidden copy.
	/// Objects not made by the factory are left untouched.
	/// </summary>
	public static void Destroy(GameObject go){
		if(Instance.instanceToPrefabMap.ContainsKey(go)){
			Prefab p = Instance.instanceToPrefabMap[go];
			iTween.Stop(go);
            bTween.instance.Stop(go);
			p.Destroy(go);
		}
	}

	/// <summary>
	/// The wait uses WaitForSeconds, so the object is pooled after delay seconds of scaled game
	/// time.
	/// </summary>
	public static void Destroy(GameObject go, float delay){
		Instance.StartCoroutine(DestroyWithDelay(go, delay));
	}

	private static IEnumerator DestroyWithDelay(GameObject go, float delay){
		yield return new WaitForSeconds(delay);
		PrefabsFactory.Destroy(go);
	}

	public static void AddNewInstance(GameObject instance, Prefab p){
		Instance.instanceToPrefabMap.Add(instance, p);
	}

	/// <summary>
	/// Returns every handed-out copy of every pool, but creates and deletes nothing.
	/// </summary>
	public static void DestroyAll(){
		foreach(Prefab p in Instance.sampleToPrefabMap.Values){
			p.DestroyAll();
		}
	}

	private void ActiveAll(){
		foreach(Prefab p in sampleToPrefabMap.Values){
			p.ActiveAll();
		}
	}
}
