/*
 * Mail box component whose OnEnable is empty, so enabling it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
public class CUIMailBoxController : MonoBehaviour {

    void OnEnable(){
    }
}
