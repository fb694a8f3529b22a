/*
 * Screen-wide dissolve that spreads glitch cells from five random seeds. It uses two grids of
 * per-cell counters indexed as y + x*resolutionY. Every 0.075 s, Update may infect a zero cell
 * next to a live one. Redraw paints cells with counters below 5 as glitch characters and higher
 * ones as blanks. The ticker flag switches which grid GetGlitch reads and SetGlitch writes, so one
 * step reads one grid and writes the other.
 */
using UnityEngine;

public class SHGUIdissolver : SHGUIview
{
	int[] cover1;
	int[] cover2;

	bool ticker;
	bool finished;

	public SHGUIdissolver()
	{
		cover1 = new int[SHGUI.current.resolutionX * SHGUI.current.resolutionY];
		cover2 = new int[SHGUI.current.resolutionX * SHGUI.current.resolutionY];

		for (int i=0;i<5;i++)
		{
			AddRandomSeed();
		}
	}

	public override void Update()
	{
		base.Update();

		if (!FixedUpdater(0.075f))	return;

		// finished is set true and cleared whenever a zero cell is found, so the random camera
		// punches stop once no zero cell remains.
		if (Random.value>0.75f && !finished)
		Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();

		finished = true;
		

		for (int i=0;i<SHGUI.current.resolutionX;i++)
		{
			for (int j=0;j<SHGUI.current.resolutionY;j++)
			{
				// Non-zero cells in cover1 age by one. A zero cell means the dissolve is not done
				// and may be infected from its four neighbours.
				if (cover1[j+i*SHGUI.current.resolutionY]!=0)
				{
					cover1[j+i*SHGUI.current.resolutionY]++;
				}
				else
				{
					finished = false;

					int newValue = 0;
					newValue+=GetGlitch(i+1,j);
					newValue+=GetGlitch(i-1,j);
					newValue+=GetGlitch(i,j+1);
					newValue+=GetGlitch(i,j-1);

					if (newValue>0)
					{
						// One live neighbour or four gives the same 50% chance.
						if (Random.value>0.5f)	SetGlitch(1,i,j);
					}
				}
			}
		}

		// Flipping the ticker swaps the read and write grids for the next step.
		ticker = !ticker;


	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx,offy); 
		for (int i=0;i<SHGUI.current.resolutionX;i++)
		{
			for (int j=0;j<SHGUI.current.resolutionY;j++)
			{
				int val = GetGlitch(i,j);
				if (val!=0)
				{
					if (val<5)
					{
						char col = val>1 ? 'w' : 'w';
						SHGUI.current.SetPixelFront(StringScrambler.GetGlitchChar(),i,j,col);
						SHGUI.current.SetPixelBack(' ',i,j,'w');
					}
					else
					{
						SHGUI.current.SetPixelFront(' ',i,j,'w');
						SHGUI.current.SetPixelBack(' ',i,j,'w');
					}

					// Redraw also ages both grids for every live cell, so the counters climb every
					// frame as well as every step.
					cover1[j+i*SHGUI.current.resolutionY]++;
					cover2[j+i*SHGUI.current.resolutionY]++;
				}
			}
		}
	}

	public void SetGlitch(int C,int x, int y)
	{
		// Out-of-range writes are dropped, and GetGlitch returns 0 for such coordinates, so edge
		// cells simply have fewer neighbours.
		if (x < 0 || x >= SHGUI.current.resolutionX)		return;
		if (y < 0 || y >= SHGUI.current.resolutionY)		return;

		int id = y + SHGUI.current.resolutionY*x;

		if (ticker)	cover2[id] = C;
		else		cover1[id] = C;
	}

	public int GetGlitch(int x, int y)
	{
		if (x < 0 || x >= SHGUI.current.resolutionX)		return 0;
		if (y < 0 || y >= SHGUI.current.resolutionY)		return 0;

		int id = y + SHGUI.current.resolutionY*x;

		if (ticker)	return cover1[id] ;
		return cover2[id];
	}

	void AddRandomSeed()
	{
		int x = Random.Range(0,SHGUI.current.resolutionX);
		int y = Random.Range(0,SHGUI.current.resolutionY);

		if (ticker)		cover1[y+x*SHGUI.current.resolutionY]++;
		else		cover2[y+x*SHGUI.current.resolutionY]++;
	}

	
}
