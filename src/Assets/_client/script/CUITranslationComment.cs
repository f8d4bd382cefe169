/*
 * On each enable, fills its Text with the loading, shop or hospital string for type 0, 1 or 2; any
 * other value leaves the text as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUITranslationComment : MonoBehaviour {

    Text _text;

    public int type;

    void OnEnable()
    {
        _text = GetComponent<Text>();
        if (type == 0)
        {
            _text.text = CTransLateSystemManager.Instance.getLoading();
        }
        else if (type == 1)
        {
            _text.text = CTransLateSystemManager.Instance.getShop();
        }
        else if (type == 2)
        {
            _text.text = CTransLateSystemManager.Instance.getHospital();
        }
    }
}
