/*
 * An immediate-mode file picker that lists a folder's subfolders and the files matching one
 * extension, and ends with either a cancel or a chosen path. The constructors resolve the start
 * folder, and findFiles fills the record list and sizes the window. Each onWindow call tracks
 * touch state by hand to spot double clicks and highlights the touched record. It changes folder
 * on a double click of a folder or the parent entry, and on the Save or Open button it builds the
 * full path.
 */
using UnityEngine;

public class CGuiSelectFile : CRelator
{
    private struct SRecord
    {
        public string name;
        public string fullPath;
        public E_RECORD type;

        public SRecord( string _fullPath, E_RECORD _type)
        {
            type = _type;
            fullPath = _fullPath;
            // The parent entry shows its path text "../" as its name, while every other entry
            // shows only its final path component.
            if ( type == E_RECORD.PARENT)
            {
                name = fullPath;
            }
            else
            {
                name = System.IO.Path.GetFileName(fullPath);
            }
        }
    }

    private enum E_RECORD
    {
        DIR,
        PARENT,
        FILE
    }

    private enum E_CLICK
    {
        NONE,
        DOWN,
        UP
    }

    private const float GUI_DELTA_X = 10.0f;
    private const float GUI_DELTA_Y = 20.0f;
    private const float GUI_WIDTH = 100.0f;
    private const float GUI_HEIGHT = 30.0f;
    private const float DOUBLE_CLICK_TIME = 0.5f; // в секунд
    /// <summary>
    /// Rows per column are the record count divided by 8 and rounded up, so at most 8 columns
    /// appear.
    /// </summary>
    private const int RECORDS_PER_WIDTH = 8;

    private SRecord[] records;
    private string location;
    private string extension;
    private string fileName;
    /// <summary>
    /// Index of the highlighted record, or -1 when none is highlighted.
    /// </summary>
    private int selected;
    /// <summary>
    /// When set, the next onWindow call returns at once and clears it.
    /// </summary>
    private bool blocked;
    private E_CLICK click;
    private bool save;
    private Rect windowRect;
    private float lastClickTime;
    /// <summary>
    /// -1 while the picker is open, 0 when a touch outside the window cancels it, and 1 when a name
    /// has been confirmed.
    /// </summary>
    private int result;
    /// <summary>
    /// The record touched on the previous press; a double click only navigates when this matches
    /// the record touched now.
    /// </summary>
    private int lastClickIndex;

    public CGuiSelectFile( string _location, string _extension, bool _save, string selectedFile)
    {
        location = _location;
        // A missing folder falls back to the save path, and GetFullPath then makes the location
        // absolute.
        if ( !System.IO.Directory.Exists( location))
        {
            location = Platform.getSavePath();
        }
        location = System.IO.Path.GetFullPath(location);
        extension = _extension;
        save = _save;
        createGO();
        enableGui();
        findFiles(selectedFile);
        result = -1;
    }

    public CGuiSelectFile( string _location, string _extension, bool _save)
    {
        location = _location;
        if ( !System.IO.Directory.Exists( location))
        {
            location = Platform.getSavePath();
        }
        location = System.IO.Path.GetFullPath(location);
        extension = _extension;
        save = _save;
        createGO();
        enableGui();
        findFiles(null);
        result = -1;
    }

    // from CRelator
    public override void onGui()
    {
        // Once a result is set, the window is no longer drawn.
        if ( result < 0)
        {
            GUI.Window( 0, windowRect, onWindow, "Select file");
        }
    }

    public string getFilePath()
    {
        return fileName;
    }

    public int getResult()
    {
        return result;
    }

    private void onWindow( int id)
    {
        if ( blocked)
        {
            blocked = false;
            return;
        }

        float x = GUI_DELTA_X;
        float y = GUI_DELTA_Y;

        CRect rect;

        bool doubleClick = false;

        // Rounded-up record count divided by 8: 20 records give 3 rows per column and fill 7
        // columns.
        int recordsPerHeight = records.Length / RECORDS_PER_WIDTH;
        if ( records.Length % RECORDS_PER_WIDTH != 0)
        {
            recordsPerHeight++;
        }

        if ( Fwk.getTouch().isDown())
        {
            rect.x = windowRect.x;
            rect.width = windowRect.width;
            // The window's y is turned into a distance from the screen bottom, Render.getHeight()
            // minus the window's lower edge, before the touch point is tested; a press outside the
            // window cancels.
            rect.y = Render.getHeight() - windowRect.y - windowRect.height;
            rect.height = windowRect.height;
            if ( !rect.isCrossed(Fwk.getTouch().getPosite2()))
            {
                result = 0;
            }

            // A first press turns NONE into DOWN and a release turns DOWN into UP. The next press
            // from UP counts as a double click if it comes within DOUBLE_CLICK_TIME of the
            // previous press, and timing then restarts.
            if ( click == E_CLICK.NONE)
            {
                click = E_CLICK.DOWN;
                lastClickTime = Time.time;
            }
            else if ( click == E_CLICK.UP)
            {
                if ( Time.time - lastClickTime < DOUBLE_CLICK_TIME)
                {
                    doubleClick = true;
                }
                click = E_CLICK.DOWN;
                lastClickTime = Time.time;
            }
        }
        else if ( Fwk.getTouch().isUp())
        {
            if ( click == E_CLICK.DOWN)
            {
                click = E_CLICK.UP;
            }
        }

        GUI.Label( new Rect( x, y, 320.0f, GUI_HEIGHT + 20.0f), location);
        // Records start 70 below the location label, at y 90.
        y += 70.0f;

        for ( int a = 0; a < records.Length; a++)
        {
            rect = new CRect( x, y, GUI_WIDTH, GUI_HEIGHT);

            GUI.Label( rect.toUnityRect(), records[a].name);

            rect.x += windowRect.x;
            // Flips the record's rectangle the same way as the window check, so from here on rect
            // is in that screen space, for both the hit test and fillRect.
            rect.y = Render.getHeight() - rect.y - windowRect.y - rect.height;

            if ( Fwk.getTouch().isDown() && rect.isCrossed(Fwk.getTouch().getPosite2()))
            {
                blocked = true;
                selected = a;
                // A file puts its name in the name field, while a folder or the parent entry
                // clears it.
                if ( records[a].type == E_RECORD.FILE)
                {
                    fileName = records[a].name;
                }
                else
                {
                    fileName = string.Empty;
                }
                if ( doubleClick && lastClickIndex == selected &&
                        records[selected].type != E_RECORD.FILE)
                {
                    if ( records[selected].type == E_RECORD.PARENT)
                    {
                        // Cuts location at its last slash to go up one folder, so "/home/user"
                        // becomes "/home".
                        int index = location.LastIndexOf(Platform.getSlash());
                        if ( location.LastIndexOf(Platform.getSlash()) > index)
                        {
                            index = location.LastIndexOf(Platform.getSlash());
                        }
                        // The root keeps its slash: "/home" goes to "/" and "C:\" stays.
                        location = location.Substring( 0, index > location.IndexOf(Platform.getSlash()) ? index : index + 1);
                        findFiles();
                    }
                    else if ( records[selected].type == E_RECORD.DIR)
                    {
                        location = records[selected].fullPath;
                        findFiles();
                    }

                    doubleClick = false;
                    selected = -1;
                    // findFiles has replaced the records array, so the loop stops here.
                    break;
                }
                lastClickIndex = selected;
            }

            if ( selected >= 0 && selected == a)
            {
                Render.fillRect( rect, Color.black);
            }
            else if ( records[a].type == E_RECORD.PARENT)
            {
                Render.fillRect( rect, Color.red);
            }
            else if ( records[a].type == E_RECORD.DIR)
            {
                Render.fillRect( rect, Color.blue);
            }
            else
            {
                Render.fillRect( rect, Color.green);
            }

            // After recordsPerHeight entries a new column starts 110 to the right; otherwise the
            // next row is 50 lower.
            if ( (a + 1) % recordsPerHeight == 0)
            {
                y = GUI_DELTA_Y + 70.0f;
                x += 110.0f;
            }
            else
            {
                y += 50.0f;
            }
        }

        // Places the name field below the tallest column at 20 + 40 + 20 + 50 * rows + 30, which
        // is 260 for 3 rows.
        y = GUI_DELTA_Y + 40.0f + 20.0f + 50.0f * recordsPerHeight + GUI_HEIGHT;
        x = GUI_DELTA_X;

        if ( save)
        {
            fileName = GUI.TextArea( new Rect( x, y, 870.0f, GUI_HEIGHT), fileName);
        }
        else
        {
            // In open mode the returned text is discarded, so typing has no effect and the field
            // only shows the selected name.
            GUI.TextArea( new Rect( x, y, 870.0f, GUI_HEIGHT), fileName);
        }

        y += 50.0f;
        x += 870.0f - GUI_WIDTH;

        // Only a non-empty name confirms, and the button sits at the right end of the name field,
        // at x 10 + 870 - 100 = 780.
        if ( GUI.Button( new Rect( x, y, GUI_WIDTH, GUI_HEIGHT), save ? "Save" : "Open") && fileName != null && fileName.Length > 0)
        {
            // проверка на расширение .
            fileName = location + Platform.getSlash() + fileName;
            // Compares the end to the dot and extension, ignoring case, and appends them on a
            // mismatch.
            if ( !fileName.EndsWith( "." + extension, System.StringComparison.OrdinalIgnoreCase))
            {
                fileName = fileName + "." + extension;
            }

            // From here getFilePath returns the full path rather than the bare name.
            result = 1;
        }
    }

    private void findFiles( string selectedFile = null)
    {
        // Only files matching "*." plus the extension are listed.
        string[] files = System.IO.Directory.GetFiles( location, "*." + extension);
        string[] directories = System.IO.Directory.GetDirectories( location);

        selected = -1;
        lastClickIndex = -1;
        fileName = string.Empty;

        // The parent entry sits at 0, then the directories, then the files; the one extra slot is
        // for the parent entry.
        records = new SRecord[files.Length + directories.Length + 1];

        for ( int a = 0; a < files.Length; a++)
        {
            records[1 + directories.Length + a] = new SRecord( files[a], E_RECORD.FILE);
        }

        for ( int a = 0; a < directories.Length; a++)
        {
            records[1 + a] = new SRecord( directories[a], E_RECORD.DIR);
        }
        records[0] = new SRecord( "../", E_RECORD.PARENT);

        click = E_CLICK.NONE;
        int recordsPerHeight = records.Length / RECORDS_PER_WIDTH;
        if ( records.Length % RECORDS_PER_WIDTH != 0)
        {
            recordsPerHeight++;
        }
        windowRect.width = 890.0f;
        // The height is 50 per row plus 210 for the path label, name field and button, so 3 rows
        // give 360.
        windowRect.height = 50.0f * recordsPerHeight + 120.0f + 90.0f;
        windowRect.x = Render.getHalfWidth() - windowRect.width / 2.0f;
        windowRect.y = Render.getHalfHeight() - windowRect.height / 2.0f;

        if ( selectedFile != null)
        {
            for ( int a = 0; a < records.Length; a++)
            {
                // Preselects the file whose name exactly equals selectedFile; with no match,
                // nothing is selected and the name stays empty.
                if ( records[a].type == E_RECORD.FILE &&
                        System.IO.Path.GetFileName( records[a].name) == selectedFile)
                {
                    selected = a;
                    fileName = records[a].name;
                    break;
                }
            }
        }
    }
}
