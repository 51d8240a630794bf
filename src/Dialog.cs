/*
 * Base for modal boxes drawn with Unity's immediate-mode GUI. draw must be called on each OnGUI
 * pass; while enabled, it runs startDialog, the subclass's drawDialogContent and endDialog in that
 * order. dX and dY act as a cursor that each step advances, so the optional extra button and the
 * Continue button land below the content. Pressing Continue disables the dialog, while the extra
 * button only sets a flag.
 */
using System;
using UnityEngine;
[Serializable]
public class Dialog
{
	public bool continuePossibility;
	public string continueText;
	protected bool enabled;
	protected Rect pos;
	protected float dY;
	protected float dX;
	private int enabledTimes;
	private string button;
	private bool buttonPressed;
	public Dialog(float xs, float ys)
	{
		continuePossibility = true;
		continueText = "Continue";
		enabled = false;
		pos = default(Rect);
		enabledTimes = 0;
		this.setSize(xs, ys);
	}
	public virtual void setSize(float xs, float ys)
	{
		// Centred on the screen size at the time of the call; a later resize does not move it.
		pos.x = (Screen.width - xs) / 2;
		pos.y = (Screen.height - ys) / 2;
		pos.width = xs;
		pos.height = ys;
	}
	public virtual void enable()
	{
		enabled = true;
		enabledTimes++;
	}
	/// <summary>
	/// enableLimit(2) shows the dialog on the first two calls and refuses after that;
	/// setEnabledTimes can preset the count.
	/// </summary>
	public virtual bool enableLimit(int to)
	{
		if (enabledTimes < to)
		{
			this.enable();
			return true;
		}
		return false;
	}
	public virtual void setEnabledTimes(int to)
	{
		enabledTimes = to;
	}
	public virtual int getEnabledTimes()
	{
		return enabledTimes;
	}
	public virtual void disable()
	{
		enabled = false;
	}
	public virtual bool isEnabled()
	{
		return enabled;
	}
	public virtual void addButton(string cap)
	{
		button = cap;
	}
	public virtual bool wasButtonPressed()
	{
		// The flag is cleared on read, so each press is reported only once.
		bool tmp = buttonPressed;
		buttonPressed = false;
		return tmp;
	}
	public virtual void draw()
	{
		if (!enabled)
		{
			return;
		}
		this.startDialog();
		this.drawDialogContent();
		this.endDialog();
	}
	public virtual void startDialog()
	{
		GUI.Label(pos, string.Empty, "dialogBg");
		dX = pos.x;
		dY = pos.y;
	}
	public virtual void drawDialogContent()
	{
	}
	public virtual void endDialog()
	{
		if (button != null)
		{
			if (UIBuilder.createButton(new Rect(dX, dY, 350, 40), button))
			{
				buttonPressed = true;
			}
			dY += 45;
		}
		if (continuePossibility && UIBuilder.createButton(new Rect(dX, dY, 250, 40), continueText))
		{
			enabled = false;
		}
	}
	public virtual void Main()
	{
	}
}
