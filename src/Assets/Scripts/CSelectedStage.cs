using UnityEngine;

// The stage a stage button of the map stands for: the scene name, "ChapterN Stage M_0".
public class CSelectedStage : MonoBehaviour {
	public string Selected = string.Empty;
}
