/*
 * Fills a UI Text and/or TextMesh on this object with the translation of _LabelMark on Start, on
 * every enable and whenever CTransLateSystemManager.laniso differs from the language last applied.
 * A literal backslash-n in the translation becomes a line break, and an empty translation leaves
 * the current text as it is. The label "chaptername" is instead rebuilt every frame from the stage
 * name of the main start button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CTranslationComponent : MonoBehaviour {

    public string _LabelMark;



    Text _text;
    TextMesh _textmesh;

    /// <summary>
    /// Last language applied; compared with laniso every frame.
    /// </summary>
    string langague = "en";
    // Use this for initialization
    void Start()
    {
        if (GetComponent<UnityEngine.UI.Text>() != null)
        {
            _text = GetComponent<UnityEngine.UI.Text>();
        }

        if (GetComponent<TextMesh>() != null)
        {
            _textmesh = GetComponent<TextMesh>();
        }
        string temp = CTransLateSystemManager.Instance.getTransLation(_LabelMark).Replace("\\n", "\n");
        if (temp.Length > 0)
        {
            if (_text != null)
            {
                _text.text = temp;
            }

            if (_textmesh != null)
            {
                _textmesh.text = temp;
            }
        }


    }

    void Update()
    {
        if (_LabelMark.Equals("chaptername"))
        {
            // Uses the part of the button's properties before the first '_' as the stage key. This
            // path writes only _text, so it needs a UI Text component.
            string[] split = transform.root.FindChild("HUD/Buttons/main start").GetComponent<CInGameButtons>().properties.Split('_');
            _text.text = CTransLateSystemManager.Instance.getTransLation(CGameSystemManager.Instance.getStageName(split[0]));
        }
        if (!CTransLateSystemManager.Instance.laniso.Equals(langague))
        {
            change(_LabelMark);
            langague = CTransLateSystemManager.Instance.laniso;
        }
    }

    /// <summary>
    /// Fetches the components again and reapplies the translation of _LabelMark.
    /// </summary>
    public void change(string idx)
    {
        if (GetComponent<UnityEngine.UI.Text>() != null)
        {
            _text = GetComponent<UnityEngine.UI.Text>();
        }

        if (GetComponent<TextMesh>() != null)
        {
            _textmesh = GetComponent<TextMesh>();
        }

        string temp = CTransLateSystemManager.Instance.getTransLation(_LabelMark).Replace("\\n", "\n");
        if (temp.Length > 0)
        {
            if (_text != null)
            {
                _text.text = temp;
            }

            if (_textmesh != null)
            {
                _textmesh.text = temp;
            }
        }


    }

    void OnEnable()
    {
        if (GetComponent<UnityEngine.UI.Text>() != null)
        {
            _text = GetComponent<UnityEngine.UI.Text>();
        }

        if (GetComponent<TextMesh>() != null)
        {
            _textmesh = GetComponent<TextMesh>();
        }
        string temp = CTransLateSystemManager.Instance.getTransLation(_LabelMark).Replace("\\n", "\n");
        if (temp.Length > 0)
        {
            if (_text != null)
            {
                _text.text = temp;
            }

            if (_textmesh != null)
            {
                _textmesh.text = temp;
            }
        }


        // Storing the current language here stops Update from reapplying the same translation on
        // the next frame.
        langague = CTransLateSystemManager.Instance.laniso;
    }
}
