using UnityEngine;

public class CPrefabTile : MonoBehaviour {
		
		private static CPrefabTile _instance;
		
		
		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}
		
		
		public static CPrefabTile Instance
		{
				get
				{
						if(_instance == null)
						{
								// If no previous instance found, find object.
								_instance = FindObjectOfType(typeof(CPrefabTile)) as CPrefabTile;
								
								if(_instance == null)
								{
										// Create new object if none was found.
										_instance = new GameObject("TilesetPrefab").AddComponent<CPrefabTile>();
								}
						}
						
						return _instance;
				}
		}
}
