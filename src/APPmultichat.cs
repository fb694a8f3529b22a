/*
 * Stacks its child views vertically and centres the stack on row 12 at column 32. Update
 * recomputes positions every frame from the views and heights lists, which AddChatElement keeps
 * aligned by index.
 */
using System.Collections.Generic;

public class APPmultichat : SHGUIview {

	public List<SHGUIview> views;
	public List<int> heights;

	public APPmultichat() {
		views = new List<SHGUIview>();
		heights = new List<int>();
	}

	public override void Update() {
		base.Update();
		int currentOffset = 0;
		for (int i = 0; i < views.Count; i++) {
			if (views[i] is SHGUIguruchatwindow ) {
				var chat = views[i] as SHGUIguruchatwindow;
				// A negative x relative to the view's column 32 centres each chat window
				// horizontally.
				chat.x = -chat.width / 2;

				
				chat.y = currentOffset;
				// A height of -1 means the window's own height; any other value is added as is,
				// including for non-chat views.
				if (heights[i] == -1)
					currentOffset += chat.height;
				else
					currentOffset += heights[i];

			} else {

				views[i].y = currentOffset;
				currentOffset += heights[i];
			}
		}

		x = 32;
		// A stack 10 rows tall gives y = 7, so it spans rows 7 to 16.
		y = 12 - currentOffset / 2;

	}

	public void AddChatElement(SHGUIview view, int listPosition, int forceHeight = -1) {
		// -1 appends; any other value inserts at that index in both lists.
		if (listPosition == -1) {
			views.Add(view);
			heights. Add(forceHeight);
		} else {
			views.Insert(listPosition, view);
			heights. Insert(listPosition, forceHeight);
		}
		


		AddSubView(view);

	


	}
	public override void Redraw(int offx, int offy) {
		if (hidden) return;
		base.Redraw(offx, offy);
	}
}
