using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour; it only exists as an attachable component.
/// </summary>
public class RankGetAward : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    
}
