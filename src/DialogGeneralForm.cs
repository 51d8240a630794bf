/*
 * Form dialog of labelled text fields. addField appends a name and a starting value to two
 * parallel arrays, and drawDialogContent shows each one with a TextField and writes edits back.
 * getValueOfField reads a value by the order in which fields were added.
 */
using System;
using UnityEngine;
[Serializable]
public class DialogGeneralForm : Dialog
{
	private string header;
	private string headerInfo;
	private string footerInfo;
	private UnityScript.Lang.Array fields;
	private UnityScript.Lang.Array values;
	public DialogGeneralForm() : base(460, 400)
	{
		fields = new UnityScript.Lang.Array();
		values = new UnityScript.Lang.Array();
	}
	public virtual void setHeader(string header)
	{
		this.header = header;
	}
	public virtual void setHeaderInfo(string to)
	{
		headerInfo = to;
	}
	public virtual void setFooterInfo(string to)
	{
		footerInfo = to;
	}
	public virtual void addField(string name, string value)
	{
		fields.Push(name);
		values.Push(value);
	}
	public virtual string getValueOfField(int index)
	{
		return (string)values[index];
	}
	public override void drawDialogContent()
	{
		dY += 10;
		dX += 40;
		GUI.Label(new Rect(dX, dY, 400, 40), header, "xlargeText");
		dY += 60;
		if (headerInfo != null)
		{
			GUI.TextArea(new Rect(dX, dY, 400, 40), headerInfo);
			dY += 65;
		}
		for (int i = 0; i < fields.length; i++)
		{
			string contentName = (string)fields[i];
			string value = (string)values[i];
			GUI.Label(new Rect(dX, dY, 200, 35), contentName, "largeText");
			// TextField returns the edited text on each pass, and storing it back is what keeps
			// the typing.
			values[i] = GUI.TextField(new Rect(dX + 170, dY, 300, 35), value);
			dY += 35;
		}
		if (footerInfo != null)
		{
			dY += 20;
			GUI.TextArea(new Rect(dX, dY, 400, 40), footerInfo);
			dY += 40;
		}
		// Pads short forms so the buttons sit lower: 2 fields add 165 − 80 = 85, and 5 or more
		// fields give a negative value that moves the cursor back.
		dY += 165 - fields.length * 40;
	}
	public override void Main()
	{
	}
}
