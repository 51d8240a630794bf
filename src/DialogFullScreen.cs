/*
 * Full-screen dialog. startDialog sizes the box to contentImage and tiles bg in 1024-unit squares
 * around and over the origin. drawDialogContent then shows the image and moves the button cursor
 * below it, a third of its width in.
 */
using System;
using UnityEngine;
[Serializable]
public class DialogFullScreen : Dialog
{
	public Texture bg;
	public Texture contentImage;
	public DialogFullScreen() : base(0, 0)
	{
	}
	public override void startDialog()
	{
		// contentImage must be set before drawing, because the size is taken from it on every
		// frame.
		this.setSize(contentImage.width, contentImage.height);
		GUI.Label(new Rect(1024, -1024, 1024, 1024), bg);
		GUI.Label(new Rect(-1024, -1024, 1024, 1024), bg);
		GUI.Label(new Rect(0, -1024, 1024, 1024), bg);
		GUI.Label(new Rect(-1024, 0, 1024, 1024), bg);
		GUI.Label(new Rect(0, 0, 1024, 1024), bg);
		GUI.Label(new Rect(1024, 0, 1024, 1024), bg);
		GUI.Label(new Rect(0, 1024, 1024, 1024), bg);
		GUI.Label(new Rect(1024, 1024, 1024, 1024), bg);
		dX = pos.x;
		dY = pos.y;
	}
	public override void drawDialogContent()
	{
		GUI.Label(new Rect(dX, dY, contentImage.width, contentImage.height), contentImage);
		dX += contentImage.width / 3;
		dY += contentImage.height;
	}
	public override void Main()
	{
	}
}
