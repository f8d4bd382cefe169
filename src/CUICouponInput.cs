/*
 * Mirrors a touch-screen keyboard's text into a UI Text every frame once check opens it; clear
 * empties both the label and any open keyboard.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Effects;
public class CUICouponInput : MonoBehaviour
{

    public Text _text;
    TouchScreenKeyboard keyboard;
    bool iscall = false;
    void Update()
    {
        if (keyboard != null)
        {
            _text.text = keyboard.text;
        }
    }
    public void check(){
        keyboard = TouchScreenKeyboard.Open(_text.text);
    }
    public void clear(){
        _text.text = string.Empty;
        if (keyboard != null)
            keyboard.text = string.Empty;
    }
}
