/*
 * An immediate-mode GUI dialog that shows a text label and any number of buttons and records which
 * button was pressed. Layout and a window id are worked out on the first onGui after creation or
 * setText; each later onGui just draws the window through onWindow. Window ids come from a static
 * sorted list shared by all dialogs, which isExists reads and release gives ids back to.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGuiDialog : CRelator
{
    /// <summary>
    /// GUI_WIDTH and GUI_HEIGHT size each button, and the two deltas place the label's top-left
    /// corner.
    /// </summary>
    public const float GUI_WIDTH = 100.0f;
    public const float GUI_HEIGHT = 50.0f;
    public const float GUI_DELTA_X = 30.0f;
    public const float GUI_DELTA_Y = 25.0f;

    private Rect window;
    private int windowId;
    private Rect[] rects;
    private string[] texts;
    /// <summary>
    /// Zero-based number of the pressed button, or -1 while none has been pressed or after
    /// resetIndex.
    /// </summary>
    private int index;

    private bool inited;

    /// <summary>
    /// Ids held by dialogs that have laid out, kept in ascending order and shared by every
    /// instance.
    /// </summary>
    static private LinkedList<int> ids = new LinkedList<int>();

    public CGuiDialog(LinkedList<string> _texts)
    {
        create(_texts);
    }

    public CGuiDialog(string text)
    {
        LinkedList<string> texts = new LinkedList<string>();
        texts.AddLast(text);
        create(texts);
    }

    public CGuiDialog(string text, string button)
    {
        LinkedList<string> texts = new LinkedList<string>();
        texts.AddLast(text);
        texts.AddLast(button);
        create(texts);
    }

    public CGuiDialog(string text, string button1, string button2)
    {
        LinkedList<string> texts = new LinkedList<string>();
        texts.AddLast(text);
        texts.AddLast(button1);
        texts.AddLast(button2);
        create(texts);
    }

    public CGuiDialog(string text, string button1, string button2, string button3)
    {
        LinkedList<string> texts = new LinkedList<string>();
        texts.AddLast(text);
        texts.AddLast(button1);
        texts.AddLast(button2);
        texts.AddLast(button3);
        create(texts);
    }

    static public bool isExists()
    {
        // True while any dialog has laid out and not yet been released, since ids are only added
        // in onGui.
        return ids.Count > 0;
    }

    // from CObject
    public override void release()
    {
        base.release();
        // An id exists only after the first layout, so a dialog that was never drawn has nothing
        // to give back.
        if ( inited)
        {
            ids.Remove( windowId);
        }
    }

    public void setText( string text)
    {
        texts[0] = text;
        // Clearing inited makes the next onGui redo the layout for the new label height, and it
        // also allocates another window id, so the one held is given back.
        if ( inited)
        {
            ids.Remove( windowId);
        }
        inited = false;
    }

    public void resetIndex()
    {
        index = -1;
    }

    // from CRelator
    public override void onGui()
    {
        if ( !inited)
        {
            inited = true;
            // One text means a label only, 230 wide at (30, 25) in a 290-wide window; with a label
            // height of 20 the window is 50 + 20 = 70 high.
            if ( texts.Length == 1)
            {
                rects[0].x = GUI_DELTA_X;
                rects[0].y = GUI_DELTA_Y;
                rects[0].width = 230.0f;
                rects[0].height = GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(texts[0]), 230.0f);

                window = new Rect();

                window.width = 290.0f;
                window.height = GUI_HEIGHT + rects[0].height;
            }
            else if ( texts.Length == 2)
            {
                rects[0].x = GUI_DELTA_X;
                rects[0].y = GUI_DELTA_Y;
                rects[0].width = 230.0f;
                rects[0].height = GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(texts[0]), 230.0f);

                // A single button is centered in the 290-wide window: (290 - 100) / 2 = 95.
                rects[1].x = 95.0f;
                rects[1].y = GUI_HEIGHT + rects[0].height;
                rects[1].width = GUI_WIDTH;
                rects[1].height = GUI_HEIGHT;

                window = new Rect();

                window.width = 290.0f;
                window.height = 75 + GUI_HEIGHT + rects[0].height;
            }
            else if ( texts.Length == 3)
            {
                rects[0].x = GUI_DELTA_X;
                rects[0].y = GUI_DELTA_Y;
                rects[0].width = 230.0f;
                rects[0].height = GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(texts[0]), 230.0f);

                // Two buttons sit side by side at x 30 and x 160 on the row just below the label.
                rects[1].x = GUI_DELTA_X;
                rects[1].y = GUI_HEIGHT + rects[0].height;
                rects[1].width = GUI_WIDTH;
                rects[1].height = GUI_HEIGHT;

                rects[2].x = 160.0f;
                rects[2].y = GUI_HEIGHT + rects[0].height;
                rects[2].width = GUI_WIDTH;
                rects[2].height = GUI_HEIGHT;

                window = new Rect();

                window.width = 290.0f;
                window.height = 75 + GUI_HEIGHT + rects[0].height;
            }
            else if ( texts.Length > 3)
            {
                rects[0].x = GUI_DELTA_X;
                rects[0].y = GUI_DELTA_Y;
                rects[0].width = 230.0f;
                rects[0].height = GUI.skin.GetStyle("Label").CalcHeight( new GUIContent(texts[0]), 230.0f);

                // Buttons stack 75 apart below the label: for 4 texts and a label height of 20
                // they sit at y 70, 145 and 220, and the window is 50 + 20 + 75 * 3 = 295 high.
                for ( int a = 0; a < rects.Length - 1; a++)
                {
                    rects[a + 1].x = 95.0f;
                    rects[a + 1].y = GUI_HEIGHT + rects[0].height + 75.0f * a;
                    rects[a + 1].width = GUI_WIDTH;
                    rects[a + 1].height = GUI_HEIGHT;
                }

                window = new Rect();

                window.width = 290.0f;
                window.height = GUI_HEIGHT + rects[0].height + 75.0f * (rects.Length - 1);
            }
            else
            {
                // An empty list ends up here, and an id is still allocated below.
                error("Error texts count");
            }

            // находим windowId
            if ( ids.Count == 0)
            {
                windowId = 0;
            }
            else if ( ids.Count == 1)
            {
                // A single id n gives n + 1, so a lone id of 5 leads to 6 rather than reusing 0.
                windowId = ids.First.Value + 1;
            }
            else
            {
                // Scans adjacent pairs for the first gap, so {0, 1, 3} gives 2; with no gap, as in
                // {0, 1, 2}, int.MinValue remains and the id after the last one, 3, is used.
                windowId = int.MinValue;
                for ( LinkedListNode<int> a = ids.First; a != null; a = a.Next)
                {
                    if ( a.Next != null)
                    {
                        if ( a.Value + 1 != a.Next.Value)
                        {
                            windowId = a.Value + 1;
                            break;
                        }
                    }
                }
                if ( windowId == int.MinValue)
                {
                    windowId = ids.Last.Value + 1;
                }
            }
            // The list is kept in ascending order, which the gap search above relies on.
            LinkedListNode<int> next = ids.First;
            // Walks to the first id larger than the new one and inserts before it; inserting 2
            // into {0, 1, 3} lands before 3.
            while ( next != null && next.Value < windowId)
            {
                next = next.Next;
            }
            if ( next != null)
            {
                ids.AddBefore( next, windowId);
            }
            else
            {
                ids.AddLast( windowId);
            }

            // Centers the window using Render's half screen dimensions.
            window.x = Render.getHalfWidth() - window.width / 2.0f;
            window.y = Render.getHalfHeight() - window.height / 2.0f;
        }

        // The returned rectangle is stored back, so the window keeps whatever position GUI.Window
        // reports.
        window = GUI.Window( windowId, window, onWindow, string.Empty);
    }

    public int getIndex()
    {
        return index;
    }

    private void create(LinkedList<string> _texts)
    {
        createGO();
        enableGui();
        index = -1;
        // The first string becomes the label and the rest become buttons, with one Rect for each
        // string.
        texts = new string[_texts.Count];
        _texts.CopyTo(texts, 0);
        rects = new Rect[_texts.Count];
        inited = false;
    }

    private void onWindow( int id)
    {
        // GUI.Window passes back the id it was given, so this matches only this dialog's own
        // window.
        if ( windowId == id)
        {
            for ( int a = 0; a < rects.Length; a++)
            {
                if ( a == 0)
                {
                    GUI.Label(rects[a], texts[a]);
                }
                else if ( GUI.Button( rects[a], texts[a]))
                {
                    // Rect a holds button a - 1, so the first button reports 0.
                    index = a - 1;
                }
            }
        }
    }
}
