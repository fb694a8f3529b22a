/*
 * Plays a scripted fake remote-login sequence in a scrolling console, then hands control back to
 * the game. The constructor queues every line, prompt and fake command output up front. Each
 * frame, Update reads how many queued messages are still pending: at two left it creates a loading
 * indicator, and at zero it calls Exit. Exit marks the terminal intro finished on the scene's
 * ClientChurchFlowControl, starts a faster fade-out and reactivates the TextManager. While fading
 * out, input is ignored and further Kill calls are swallowed.
 */
using System;
using System.Text;
using UnityEngine;

public class APPClientChurch : SHGUIappbase
{
	public APPClientChurch() : base("remote-access", true)
	{
		// The console is inset by one cell on each axis. The whole script, including the
		// interactive prompts, is queued before the view is ever shown.
		this.text = new APPscrollconsole
		{
			x = 1,
			y = 1
		};
		this.text.AddMessageToQueue(new SHGUItext(" ", 0, 0, 'w', false), 1, 1.6f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext("╔═╗╦ ╦╔═╗╔═╗╦═╗╦ ╦╔═╗╔╦╗", 26, 0, 'w', false), 1, 1.5f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext("╚═╗║ ║╠═╝╠═ ╠╦╝╠═╣║ ║ ║ ", 26, 0, 'w', false), 1, 1.5f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext("╚═╝╚═╝╩  ╚═╝╩╚═╩ ╩╚═╝ ╩ ", 26, 0, 'w', false), 1, 1.1f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext(" ", 0, 0, 'w', false), 1, 0.1f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext("last login: mon jan 08 1990 23:41:05 CET", 0, 0, 'w', false), 1, 0.5f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext(" ", 0, 0, 'w', false), 1, 0.1f, false, 0f);
		this.text.AddInteractivePrompterToQueue("ls -fla | grep '^\\s*x\\s*'", ">:");
		this.text.AddPrompterToQueue("-rw-r--r-x   1 root root   15276 Oct  5  2004 client.sh", 0.5f, false);
		this.text.AddPrompterToQueue("-rw-r--r-x   1 root root    2562 Oct  5  2004 traitor.sh", 0.5f, false);
		this.text.AddPrompterToQueue("drwxr-xr-x   4 root root    4096 Feb  2  2007 junkie.sh", 0.5f, false);
		this.text.AddPrompterToQueue("-rw-r--r-x   1 root root      48 Feb  8  2008 dog.sh", 0.5f, false);
		this.text.AddMessageToQueue(new SHGUItext(" ", 0, 0, 'w', false), 1, 0.1f, false, 0f);
		this.text.AddInteractivePrompterToQueue("sh-connect --client.sh --force ", ">:");
		this.text.AddMessageToQueue(new SHGUItext("establishing connection", 0, 0, 'w', false), 1, 1.1f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext("establishing connection.", 0, 0, 'w', false), 1, 0.9f, true, 0.9f);
		this.text.AddMessageToQueue(new SHGUItext("establishing connection..", 0, 0, 'w', false), 1, 0.9f, true, 0.9f);
		this.text.AddMessageToQueue(new SHGUItext("establishing connection...", 0, 0, 'w', false), 1, 0.9f, true, 0.9f);
		// The connection lines differ only by their trailing dots. All but the last bare one pass
		// the flag and the second time value.
		this.text.AddMessageToQueue(new SHGUItext("establishing connection....", 0, 0, 'w', false), 1, 1.1f, true, 0.9f);
		this.text.AddMessageToQueue(new SHGUItext("connection established", 0, 0, 'w', false), 1, 2.1f, true, 0f);
		this.text.AddMessageToQueue(new SHGUItext(" ", 0, 0, 'w', false), 1, 0.1f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext("performing power-on self test", 0, 0, 'w', false), 1, 2f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext("testing communication:", 0, 0, 'w', false), 1, 2f, false, 0f);
		this.text.AddMessageToQueue(new SHGUItext("testing communication: 111", 0, 0, 'w', false), 1, 0.9f, true, 0.75f);
		this.text.AddMessageToQueue(new SHGUItext("testing communication: 112", 0, 0, 'w', false), 1, 0.9f, true, 0.75f);
		this.text.AddMessageToQueue(new SHGUItext("testing communication: 113", 0, 0, 'w', false), 1, 0.9f, true, 0.75f);
		this.text.AddMessageToQueue(new SHGUItext(" ", 0, 0, 'w', false), 1, 0.1f, false, 0f);
		// The console must be added as a child before maxlines is set. It is capped at the app's
		// 22-row height.
		this.AddSubView(this.text);
		this.text.maxlines = this.height;
		// The instruction view is both killed and removed from children. Removing it keeps the
		// keyboard loop in ReactToInputKeyboard from forwarding keys to it.
		this.APPINSTRUCTION.Kill();
		this.children.Remove(this.APPINSTRUCTION);
	}

	public override void OnEnter()
	{
	}

	public override void Kill()
	{
		// Exit keeps being called every frame once the queue is empty. This guard makes those
		// repeat calls a no-op after the first one starts the fade.
		if (this.fadingOut)
		{
			return;
		}
		base.Kill();
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (this.fadingOut)
		{
			return;
		}
		// Children get the key first, so the console's interactive prompts can react before esc
		// ends the sequence.
		for (int i = 0; i < this.children.Count; i++)
		{
			this.children[i].ReactToInputKeyboard(key);
		}
		if (key == SHGUIinput.esc)
		{
			this.Exit();
		}
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if (this.fadingOut)
		{
			return;
		}
		this.lastCursorX = x;
		this.lastCursorY = y;
	}

	public override void Update()
	{
		this.MoveFrameToTop();
		base.Update();
		// Two pending messages is the point where the indicator appears. The indicator's row is
		// the console's current line count, clamped into 0..22.
		if (this.text.GetPendingMessagesCount() == 2 && this.indicator == null)
		{
			int indicatorRow = this.text.lines;
			indicatorRow = Mathf.Clamp(indicatorRow, 0, this.height);
			this.indicator = new SHGUILoadingIndicator(6, indicatorRow, 0.05f, 'w');
		}
		if (this.text.GetPendingMessagesCount() == 0)
		{
			this.Exit();
		}
	}

	private void Exit()
	{
		// Requires a ClientChurchFlowControl in the scene; the flag is set before the view is
		// killed. The fade speed is overridden after Kill has already started the fade.
		UnityEngine.Object.FindObjectOfType<ClientChurchFlowControl>().TerminalIntroFinished = true;
		this.Kill();
		this.overrideFadeOutSpeed = 2f;
		TextManager.THIS.Active = true;
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
		new StringBuilder();
		_ = this.fade;
	}

	private APPscrollconsole text;

	private SHGUIprogressbar progressBar;

	private SHGUILoadingIndicator indicator;

	private int lastCursorX;

	private int lastCursorY;

	private int width = 78;

	private int height = 22;

	private float progressBarFade = 1f;
}
