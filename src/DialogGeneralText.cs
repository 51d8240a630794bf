/*
 * Shows a header and one of several texts, chosen by setActiveContent. setContent must run before
 * drawing, and the active index must lie inside the array.
 */
using System;
using UnityEngine;
[Serializable]
public class DialogGeneralText : Dialog
{
	private string header;
	private string[] content;
	private int activeTextIndex;
	public DialogGeneralText() : base(460, 400)
	{
	}
	public virtual void setContent(string header, string[] texts)
	{
		this.header = header;
		content = texts;
	}
	public virtual void changeContent(int index, string to)
	{
		content[index] = to;
	}
	public virtual void setActiveContent(int to)
	{
		activeTextIndex = to;
	}
	public override void drawDialogContent()
	{
		dY += 10;
		dX += 40;
		GUI.Label(new Rect(dX, dY, 400, 40), header, "xlargeText");
		dY += 80;
		GUI.TextArea(new Rect(dX, dY, 350, 200), content[activeTextIndex]);
		dY += 200;
	}
	public override void Main()
	{
	}
}
