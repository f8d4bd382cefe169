/*
 * On selection, a non-empty input line is echoed in yellow into the output, sent prefixed with
 * "msg : ", then cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CInputTextMessage : CButtons
{
	public InputField input;
	public Text outtext;

	void Start ()
	{

	}

	void Update ()
	{
	}

	public void selected ()
	{
		if (input.text.Length > 0) {
			outtext.text += "<color=yellow><b>[ 나 ]</b> : " + input.text + "</color>\n";
			CNetWork.Instance.send ("msg : " + input.text);
			input.text = string.Empty;
		}
	}

	public override void Action ()
	{
	}
}
