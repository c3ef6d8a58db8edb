/*
 * Shows an in-game log and command console drawn over the scene. Records are kept newest first,
 * capped in number, and painted as colored GUI labels inside a translucent box, alongside a text
 * field, a close/toggle button, an enter button and a drag scrollbar. Errors, warnings and
 * exceptions open the console automatically. Typed commands are echoed, then offered to every live
 * CObject through onConsole, while "help" collects onConsoleHelp lines once per type. The nested
 * input object adds diagnostic commands, an FPS readout and periodic draining of plugin debug
 * text, and the button and scroll children copy their geometry from outRect when they are built.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug console.
/// </summary>
public class CDebugConsole : CRelator, IConsole
{
    //------------------------------------------------------------------------------------
    private class CInput : CRelator
    {
        //----------------------------------------------------------------------------
        private const float ROB_PLUGIN_TIME = 1;
        //----------------------------------------------------------------------------
        private bool fpsEnable;
        /// <summary>
        /// Text drawn by onGui; it holds " ?" until the first one-second sample completes.
        /// </summary>
        private string fps;
        private int framesCount;

        /// <summary>
        /// The game-clock start decides only when a second has passed; the rate itself is divided
        /// by the wall-clock span measured from realStartTime.
        /// </summary>
        private float startTime;
        private System.DateTime realStartTime;

        /// <summary>
        /// When set, onUpdate throws on every frame; the only code here that touches it sets it to
        /// true.
        /// </summary>
        private bool multiException;

        /// <summary>
        /// Seconds accumulated from Timer.delta toward the next drain of Plugins.robDebug; it is
        /// reset to 0 rather than reduced, so any overshoot past one second is dropped.
        /// </summary>
        private float robPluginTime;

        private CDebugConsole console;
        //----------------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="CDebugConsole+CInput"/> class.
        /// </summary>
        /// <param name="_console">_console.</param>
        public CInput(CDebugConsole _console)
        {
            
            console = _console;
            robPluginTime = 0;
            
            fpsEnable = false;
            multiException = false;
            
            // createGO and enableUpdate hook this object into per-frame onUpdate, while GUI
            // drawing stays off until the fps command calls enableGui.
            createGO();
            enableUpdate();
        }
        //---------------------------------------------------------------------------
        public override void onConsoleHelp(LinkedList<string> helps)
        {
            // Each addHelp call contributes one name and description pair; execute asks only the
            // first live object of this type for them.
            addHelp(helps, "fps", "enable/disable fps");
            addHelp(helps, "chcpu", "enable/disable FastCPU");
            addHelp(helps, "config", "out current configuration");
            addHelp(helps, "quit", "quit from game (with detail logging)");
            
            addHelp(helps, "exc", "make exception (for debug test)");
            addHelp(helps, "multiexc", "generate many exceptions");
            
            addHelp(helps, "objects", "all objects names");
            
            addHelp(helps, "system", "system configuration");
            addHelp(helps, "plugins", "plugins info");
            addHelp(helps, "service", "service info");
            addHelp(helps, "datapath", "application data path and StreamingAssets path");
            addHelp(helps, "savepath", "application save path");
            addHelp(helps, "screen", "screen info");
            
            addHelp(helps, "dimming", "dimming info");
            addHelp(helps, "canurl", "can open url");
            addHelp(helps, "lang", "current language");
            
            
        }
        //-----------------------------------------------------------------------------
        public override bool onConsole(CCommand cmd)
        {
            //***************************
            bool ret = base.onConsole(cmd);
            
            //*****************************
            if (cmd.isEqual("exc"))
            {
                // Writing index 5 of a four-element array throws IndexOutOfRangeException, so the
                // exception propagates out of onConsole and the return below is not reached.
                int[] arr = new int[4];
                arr[5] = 0;
                return true;
            }
            //*******************
            if (cmd.isEqual("multiexc"))
            {
                // This only raises the flag; the exceptions themselves come from onUpdate on every
                // later frame.
                multiException = true;
                return true;
            }
            
            //*******************
            if (cmd.isEqual("objects"))
            {
                // Prints a count line, then the generated name of each object returned by
                // CObject.getAll.
                console.addMessage("All objects count " + CObject.getAll().Count);
                foreach (CObject obj in CObject.getAll())
                {
                    console.addMessage(obj.getGeneratedName());
                }
                return true;
            }
            
            //*******************
            if (cmd.isEqual("fps"))
            {
                // Toggles the readout; turning it on resets the counters so the first figure
                // covers a fresh one-second window.
                if (fpsEnable)
                {
                    fpsEnable = false;
                    disableGui();
                }
                else
                {
                    fpsEnable = true;
                    fps = " ?";
                    framesCount = 0;
                    startTime = Time.time;
                    realStartTime = System.DateTime.Now;
                    enableGui();
                }
                return true;
            }
            //*******************
            if (cmd.isEqual("chcpu"))
            {
                // Flips the FastCpu flag and echoes the value read back from Config.
                Config.setFastCpu(!Config.isFastCpu());
                console.addMessage("Current fastCpu: " + Config.isFastCpu());
                return true;
            }
            //*******************
            if (cmd.isEqual("config"))
            {
                console.addMessage("Current config: " + Config.getDescription());
                console.addMessage("Debug enabled: " + Config.isDebugEnabled());
                console.addMessage("FastCpu: " + Config.isFastCpu());
                console.addMessage("Plugins: " + Config.getParams().plugins);
                console.addMessage("Gan account: " + Config.getParams().googleAnalitycsAccount);
                return true;
            }
            //*******************
            if (cmd.isEqual("quit"))
            {
                // Fwk.release runs first, so the count and names that follow cover only objects
                // still registered after the framework is released; each line goes to the log, the
                // console and Unity's print output, and the application then quits.
                Fwk.release();
                //***********************
                string str = "All objects count after quit: " + CObject.getAll().Count;
                //___________________________
                Fwk.getLog().addDebugle(str);
                //___________________________
                console.addDebugle(str);
                //_____________________________
                MonoBehaviour.print("DebugNums after Quit:");
                //___________________________
                foreach (CObject obj in CObject.getAll())
                {
                    str = "Object name: '" + obj.getGeneratedName() + "'";
                    Fwk.getLog().addDebugle(str);
                    console.addDebugle(str);
                    MonoBehaviour.print(obj.getDebugNum());
                }
                Application.Quit();
                return true;
            }
            //********************
            if (cmd.isEqual("system"))
            {
                // Dumps Unity SystemInfo fields, one per line.
                console.addMessage("operatingSystem: " + SystemInfo.operatingSystem);
                console.addMessage("processorType: " + SystemInfo.processorType);
                console.addMessage("processorCount: " + SystemInfo.processorCount);
                console.addMessage("systemMemorySize: " + SystemInfo.systemMemorySize);
                console.addMessage("graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
                console.addMessage("graphicsDeviceName: " + SystemInfo.graphicsDeviceName);
                console.addMessage("graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor);
                console.addMessage("graphicsDeviceID: " + SystemInfo.graphicsDeviceID);
                console.addMessage("graphicsDeviceVendorID\t : " + SystemInfo.graphicsDeviceVendorID);
                console.addMessage("graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion);
                console.addMessage("graphicsShaderLevel: " + SystemInfo.graphicsShaderLevel);
                console.addMessage("graphicsPixelFillrate: " + SystemInfo.graphicsPixelFillrate);
                console.addMessage("supportsShadows: " + SystemInfo.supportsShadows);
                console.addMessage("supportsRenderTextures: " + SystemInfo.supportsRenderTextures);
                console.addMessage("supportsImageEffects: " + SystemInfo.supportsImageEffects);
                console.addMessage("deviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier);
                console.addMessage("deviceName: " + SystemInfo.deviceName);
                console.addMessage("deviceModel: " + SystemInfo.deviceModel);
                return true;
            }
            //*********************
            if (cmd.isEqual("plugins"))
            {
                console.addMessage("Mode: " + Plugins.getMode());
                return true;
            }
            //**********************
            if (cmd.isEqual("service"))
            {
                console.addMessage("Language: " + Plugins.getService().getLanguage());
                console.addMessage("Bundle identifier: " + Plugins.getService().getBundleIdentifier());
                console.addMessage("Bundle Version: " + Plugins.getService().getBundleVersion());
                // getHeapSize is divided by 1024 twice before being labelled Mb, so 268435456
                // shows as 256Mb.
                console.addMessage("Heap size: " + (Plugins.getService().getHeapSize() / 1024f / 1024f) + "Mb");
                console.addMessage("Mac address: " + Plugins.getService().getMacAddress());
                console.addMessage("Device identifier: " + Plugins.getService().getDeviceIdentifier());
                return true;
            }
            //*********************
            if (cmd.isEqual("datapath"))
            {
                console.addMessage("Application data folder: " + Application.dataPath);
                console.addMessage("Application StreamAssets: " + Platform.getResourcesPath());
                return true;
            }
            //*********************
            if (cmd.isEqual("savepath"))
            {
                console.addMessage("Application save folder: " + Platform.getSavePath());
                return true;
            }
            //**********************
            if (cmd.isEqual("screen"))
            {
                console.addMessage("screen width = " + Screen.width);
                console.addMessage("screen height = " + Screen.height);

                // After the Screen size, this prints the Render size and the main camera's
                // position and orthographic settings.
                console.addMessage("render width = " + Render.getWidth());
                console.addMessage("render height = " + Render.getHeight());

                console.addMessage("camera posite = " + Camera.main.transform.position.x + ", " +
                    Camera.main.transform.position.y);
                console.addMessage("camera size = " + Camera.main.orthographicSize);
                console.addMessage("camera ortho = " + Camera.main.orthographic);

                return true;
            }
            //*************************
            if (cmd.isEqual("dimming"))
            {
                console.addMessage("dimming enabled = " + Plugins.getService().isDimmingEnabled());
                return true;
            }
            //**************************
            if (cmd.isEqual("canurl"))
            {
                // Needs the url as the second token. With no argument, nothing is handled here and
                // the method falls through to return the base result, which can make execute
                // report an unknown command.
                if (cmd.getCount() > 1)
                {
                    message("Can open url: '" + cmd.get(1) + "' = " + Plugins.getService().isCanOpenUrl(cmd.get(1)));
                    return true;
                }
            }
            //***************************
            else if (cmd.isEqual("lang"))
            {
                // lang sits on the else branch of the canurl test, so it is reached only when the
                // command is not canurl; every earlier match has already returned.
                console.addMessage("language: " + Plugins.getService().getLanguage());
                return true;
            }
            
            
            // Reached when no command above matched; it returns whatever the base class decided.
            return ret;
        }
        //----------------------------------------------------------------------------
        public override void onUpdate()
        {
            if (fpsEnable)
            {
                // Frames are counted on every update. Once Time.time shows a second has passed,
                // the count is divided by the real elapsed seconds, so 61 frames over 1.02 s gives
                // 59.8039.
                framesCount++;
                if (Time.time - startTime >= 1)
                {
                    System.DateTime nowTime = System.DateTime.Now;
                    float timeDelta = (float)(nowTime - realStartTime).TotalSeconds;
                    float fpsNum = framesCount / timeDelta;
                    // Truncates to two decimals: 59.8039 becomes 5980, then 59.8.
                    fpsNum = (int)(fpsNum * 100) / 100f;
                    fps = "FPS: " + fpsNum;
                    framesCount = 0;
                    startTime = Time.time;
                    realStartTime = System.DateTime.Now;
                }
            }

            // Once per second, drains all pending plugin debug strings in one pass, stopping at
            // the first null or empty result.
            robPluginTime += Timer.delta;
            if (robPluginTime >= ROB_PLUGIN_TIME)
            {
                robPluginTime = 0;
                string str =  Plugins.robDebug();
                while (str != null && str != string.Empty)
                {
                    console.addDebugle("Plugins: " + str);
                    str = Plugins.robDebug();
                }
            }

            if (multiException)
            {
                // The same out-of-range write as the exc command, repeated each frame while
                // multiException is set.
                int[] arr = new int[4];
                arr[5] = 0;
            }
        }
        //----------------------------------------------------------------------------
        public override void onGui()
        {
            if (fpsEnable)
            {
                // The Label style is shared GUI skin state, so its color has to be set here before
                // drawing.
                Utils.clearGuiSkin();
                GUI.skin.GetStyle("Label").normal.textColor = new Color(1, 0, 1, 1);
                // A 100-pixel-wide, one-field-tall label in the bottom-right corner; with an
                // 800x600 render it spans x 700..800 and y 570..600.
                GUI.Label(new Rect(Render.getWidth() - 100, Render.getHeight() - FIELD_HEIGHT, 100, FIELD_HEIGHT), fps);
            }
        }
    }

    //------------------------------------------------------------------------------------
    private class CScroll : CObject, ITouched
    {
        //----------------------------------------------------------------------------
        private CDebugConsole console;
        //--------------------------
        private float absLocate;

        /// <summary>
        /// mover is the draggable thumb inside line, the track. absLocate, from 0 to 1, records
        /// where the thumb sits along its free travel, and onGui reads it to scroll the text.
        /// </summary>
        private CRect mover;
        private CRect line;
        /// <summary>
        /// The strip FIELD_HEIGHT wide to the right of the log box, drawn behind the track.
        /// </summary>
        private CRect backRect;

        /// <summary>
        /// Touch and thumb positions captured at touch begin; each move is applied as an offset
        /// from these, not from the previous move.
        /// </summary>
        private Vector2 startTouchPosite;
        private float startMoverY;
        //----------------------------------------------------------------------------
        public CScroll(CDebugConsole _console)
        {
            // Registered with the touch system for its lifetime; release unregisters it.
            Fwk.getTouch().reg(this);

            console = _console;
            absLocate = 0;

            // The track sits DELTA to the right of the box and is inset DELTA at both ends, so a
            // 550-tall box gives a track 530 tall and SCROLL_WIDTH wide.
            line = new CRect(
                console.outRect.x + console.outRect.width + DELTA,
                console.outRect.y + DELTA,
                SCROLL_WIDTH,
                console.outRect.height - DELTA * 2);

            // The initial thumb is one field tall at the far end of the track; draw resizes and
            // repositions it from absLocate before it is ever shown.
            mover = new CRect(
                line.x,
                line.y + line.height - FIELD_HEIGHT,
                line.width,
                FIELD_HEIGHT);

            backRect = new CRect(
                console.outRect.x + console.outRect.width,
                console.outRect.y,
                FIELD_HEIGHT,
                console.outRect.height);
        }
        //----------------------------------------------------------------------------
        public override void release()
        {
            base.release();
            Fwk.getTouch().unreg(this);
        }
        //----------------------------------------------------------------------------
        public bool isTouchEnabled()
        {
            //****
            return console.isShowed();
        }
        //----------------------------------------------------------------------------
        public void onTouchBegin(Vector2 posite)
        {
            //*******
            startTouchPosite = posite;
            startMoverY = mover.y;
        }
        //----------------------------------------------------------------------------
        public Vector2 getTouchCenter()
        {
            //***
            return new Vector2(mover.x + mover.width / 2, mover.y + mover.height / 2);
        }
        //----------------------------------------------------------------------------
        public void onTouchEnd(Vector2 posite)
        {

        }
        //----------------------------------------------------------------------------
        public void onTouchMove(Vector2 posite)
        {
            //*******
            mover.y = startMoverY - startTouchPosite.y + posite.y;
            //***
            if (mover.y < line.y)
            {
                // The thumb is clamped to the track, then absLocate becomes its offset over the
                // free travel: a 265-tall thumb in a 530 track at offset 132.5 gives 0.5.
                mover.y = line.y;
            }
            else if (mover.y + mover.height > line.y + line.height)
            {
                mover.y = line.y + line.height - mover.height;
            }
            //***
            absLocate = (mover.y - line.y) / (line.height - mover.height);
            //*************
        }
        //----------------------------------------------------------------------------
        public void onTouchSuccess()
        {

        }
        //----------------------------------------------------------------------------
        public bool isTouchSelected(Vector2 touchPosite)
        {
            //**
            return new CRect(mover.x - FIELD_HEIGHT, mover.y - FIELD_HEIGHT,
                mover.width + FIELD_HEIGHT * 2, mover.height + FIELD_HEIGHT * 2).isCrossed(touchPosite);
        }
        //----------------------------------------------------------------------------
        public void draw()
        {
            //*****
            if (console.sumHeight > console.outRect.height)
            {
                // Thumb length is the visible fraction of the content, so a 550-tall box over 1100
                // of text gives half the 530 track, 265. The position is recomputed from absLocate
                // so the thumb follows its size as records arrive; when the text fits, nothing is
                // drawn and absLocate keeps its last value.
                mover.height = line.height * (console.outRect.height / console.sumHeight);
                mover.y = line.y + absLocate * (line.height - mover.height);
                //********************
                Render.fillRect(backRect, new Color(0, 0, 0, 0.5f), 0);
                Render.fillRect(line, new Color(0.5f, 0.5f, 0.5f, 1), 0);
                Render.fillRect(mover, new Color(0, 1, 0, 1), 0);
                Render.drawRect(mover, new Color(1, 1, 1, 1), 0);
                Render.drawRect(backRect, new Color(1, 1, 1, 1), 0);
            }
        }
        //----------------------------------------------------------------------------
        public float getAbsLocate()
        {
            //****
            return absLocate;
        }
        //----------------------------------------------------------------------------
        public float getTouchZ()
        {
            //*****
            return 0;
        }
    }
    //------------------------------------------------------------------------------------
    private class CButton : CObject, ITouched
    {
        //----------------------------------------------------------------------------
        public enum E_TYPE
        {
            /// <summary>
            /// CLOSE toggles the console and stays touchable while it is hidden; ENTER runs the
            /// text field's command.
            /// </summary>
            CLOSE,
            ENTER
        }
        //----------------------------------------------------------------------------
        private CDebugConsole console;

        //----------------------
        private CRect drawRect;
        /// <summary>
        /// selRect is drawRect grown by FIELD_HEIGHT on every side, so a 30x30 button takes touches
        /// over a 90x90 area.
        /// </summary>
        private CRect selRect;

        private E_TYPE type;

        /// <summary>
        /// The current fill, switched between a darker pressed shade and the normal shade by the
        /// touch callbacks.
        /// </summary>
        private Color fillColor;
        //----------------------------------------------------------------------------
        public CButton(CDebugConsole _console, E_TYPE _type)
        {
            //********
            type = _type;

            //**********
            console = _console;

            //***********
            if (type == E_TYPE.CLOSE)
            {
                // The close button is aligned with the box's left edge and spans y from outRect.y
                // - FIELD_HEIGHT to outRect.y, e.g. 10..40 when outRect.y is 40.
                drawRect.width = FIELD_HEIGHT;
                drawRect.height = FIELD_HEIGHT;

                drawRect.x = console.outRect.x;
                drawRect.y = console.outRect.y - drawRect.height;
            }
            else
            {
                // The enter button takes the last FIELD_HEIGHT of the box width on the same row,
                // so the text field drawn in onGui fits between the two buttons.
                drawRect.x = console.outRect.x + console.outRect.width - FIELD_HEIGHT;
                drawRect.y = console.outRect.y - FIELD_HEIGHT;

                drawRect.width = FIELD_HEIGHT;
                drawRect.height = FIELD_HEIGHT;
            }

            selRect.x = drawRect.x - FIELD_HEIGHT;
            selRect.y = drawRect.y - FIELD_HEIGHT;

            selRect.width = drawRect.width + FIELD_HEIGHT * 2;
            selRect.height = drawRect.height + FIELD_HEIGHT * 2;

            //***********
            Fwk.getTouch().reg(this);
            // Calling onTouchEnd here sets the initial unpressed fill color, which would otherwise
            // be left unset.
            onTouchEnd(Vector2.zero);
        }
        //----------------------------------------------------------------------------
        public override void release()
        {
            base.release();
            Fwk.getTouch().unreg(this);
        }
        //----------------------------------------------------------------------------
        public bool isTouchEnabled()
        {
            //****
            return console.isShowed() || type == E_TYPE.CLOSE;
        }
        //----------------------------------------------------------------------------
        public void onTouchBegin(Vector2 posite)
        {
            //********
            if (type == E_TYPE.CLOSE)
            {
                // Pressed shades are half-intensity versions of the normal colors set in
                // onTouchEnd.
                fillColor = new Color(0.5f, 0, 0, 1);
            }
            else if (type == E_TYPE.ENTER)
            {
                fillColor = new Color(0, 0, 0.5f, 1);
            }
        }
        //----------------------------------------------------------------------------
        public void onTouchEnd(Vector2 posite)
        {
            //********
            if (type == E_TYPE.CLOSE)
            {
                fillColor = new Color(1, 0, 0, 1);
            }
            else if (type == E_TYPE.ENTER)
            {
                fillColor = new Color(0, 0, 1, 1);
            }
        }
        //----------------------------------------------------------------------------
        public void onTouchMove(Vector2 posite)
        {

        }
        //----------------------------------------------------------------------------
        public void onTouchSuccess()
        {
            //**
            console.onAction(type);
        }
        //----------------------------------------------------------------------------
        public bool isTouchSelected(Vector2 touchPosite)
        {
            //**
            return selRect.isCrossed(touchPosite);
        }
        //----------------------------------------------------------------------------
        public Vector2 getTouchCenter()
        {
            //***
            return new Vector2(drawRect.x + drawRect.width / 2, drawRect.y + drawRect.height / 2);
        }
        //----------------------------------------------------------------------------
        public void draw()
        {
            //******
            if (type == E_TYPE.CLOSE)
            {
                // Close draws an X from corner to corner over its fill, while enter is a plain
                // outlined square.
                Render.fillRect(drawRect, fillColor, 0);
                Render.drawRect(drawRect, new Color(1, 1, 1, 1), 0);

                Render.drawLine(new Vector2(drawRect.x, drawRect.y),
                    new Vector2(drawRect.x + drawRect.width, drawRect.y + drawRect.height), new Color(1, 1, 1, 1), 0);
                Render.drawLine(new Vector2(drawRect.x, drawRect.y + drawRect.height),
                    new Vector2(drawRect.x + drawRect.width, drawRect.y), new Color(1, 1, 1, 1), 0);
            }
            else if (type == E_TYPE.ENTER)
            {
                Render.fillRect(drawRect, fillColor, 0);
                Render.drawRect(drawRect, new Color(1, 1, 1, 1), 0);
            }
        }
        //----------------------------------------------------------------------------
        public float getTouchZ()
        {
            //*****
            return 0;
        }
    }
    //----------------------------------------------------------------------------
    private const float DELTA = 10;
    /// <summary>
    /// FIELD_HEIGHT sizes the text field and buttons, the strip reserved right of and below the
    /// box, and the extra touch margin around the buttons and thumb.
    /// </summary>
    private const float FIELD_HEIGHT = 30;
    private const float SCROLL_WIDTH = 10;

    //----------------------------------------
    private LinkedList<CRecord> records;

    //----------------------------------
    private CRect outRect;

    //--------------------
    private string fieldString;

    //-----------------below interface
    private CInput input;
    /// <summary>
    /// Children built by the constructor from outRect and released together with the console.
    /// </summary>
    private CButton closeBtn;
    private CButton enterBtn;
    private CScroll scroll;

    //------------
    private float sumHeight;

    //-------------------------------
    private bool changed;

    //----------------
    private CCamera frontCamera;
    //----------------------------------------------------------------------------
    //
    //				PUBLIC
    //
    //----------------------------------------------------------------------------
    /// <summary>
    /// Initializes a new instance of the <see cref="CDebugConsole"/> class.
    /// </summary>
    public CDebugConsole()
    {
        //*****************
        createGO();

        //************
        changed = true;

        //*******************
        records = new LinkedList<CRecord>();

        //********************
        outRect = new CRect(DELTA, DELTA, Render.getWidth() - DELTA * 2 - FIELD_HEIGHT,
            Render.getHeight() - DELTA * 2 - FIELD_HEIGHT);
        // outRect.y is re-expressed from the opposite edge: with a 600-high render the height is
        // 550 and y becomes 600 - 550 - 10 = 40. onGui subtracts from Render.getHeight() to get
        // back to GUI coordinates.
        outRect.y = Render.getHeight() - outRect.height - outRect.y;

        //****************
        input = new CInput(this);
        // The buttons and scroll read outRect in their constructors, so it has to hold its final
        // value before they are made.
        closeBtn = new CButton(this, CButton.E_TYPE.CLOSE);
        enterBtn = new CButton(this, CButton.E_TYPE.ENTER);
        scroll = new CScroll(this);

        //********
        LinkedList<CRecord> robList = Fwk.getLog().robLog();
        // Entries returned by robLog are replayed between markers, and the console is opened if
        // any existed. addRecord may already have opened it for an error, and show makes a new
        // camera on each call, so the isShowed check keeps it to one.
        if (robList != null && robList.Count > 0)
        {
            //***********
            addMessage("PREVIOUS LOG:");
            //***********
            foreach (CRecord rec in robList)
            {
                addRecord(rec.type, rec.str);
            }
            addMessage("END\n");

            if (!isShowed())
            {
                show();
            }
        }
    }
    //----------------------------------------------------------------------------
    public override void release()
    {
        base.release();

        // frontCamera exists only while the console is shown; hide sets it to null, so this check
        // skips it when the console is hidden.
        if (frontCamera != null)
        {
            frontCamera.release();
        }

        input.release();
        closeBtn.release();
        enterBtn.release();
        scroll.release();
    }
    //------------------------------------------------------------------------
    public void addError(object obj)
    {
        //*****
        addRecord(E_RECORD.ERROR, obj);
    }
    //------------------------------------------------------------------------
    public void addWarning(object obj)
    {
        //*****
        addRecord(E_RECORD.WARNING, obj);
    }
    //------------------------------------------------------------------------
    public void addDebugle(object obj)
    {
        //*****
        addRecord(E_RECORD.DEBUGLE, obj);
    }
    //------------------------------------------------------------------------
    public void addException(object obj)
    {
        //*****
        addRecord(E_RECORD.EXCEPTION, obj);
    }
    //------------------------------------------------------------------------
    public void addMessage(object obj)
    {
        //*********
        string str;
        // Messages get the " > " prefix and typed input gets " < ", which tells the two apart in
        // the log besides their colors.
        if (obj != null)
        {
            str = " > " + obj.ToString();
        }
        else
        {
            str = " > (null)";
        }
        //*********
        addRecord(E_RECORD.MESSAGE, str);
    }
    //------------------------------------------------------------------------
    public void addRecord(E_RECORD recType, object obj)
    {
        //******
        if (!isShowed())
        {
            // While hidden, only errors, warnings and exceptions open the console; messages, input
            // and debug lines are stored without showing it.
            if (recType == E_RECORD.ERROR || recType == E_RECORD.WARNING || recType == E_RECORD.EXCEPTION)
            {
                show();
            }
        }
        //*****
        string str;
        if (obj == null)
        {
            str = "(null)";
        }
        else
        {
            str = obj.ToString();
        }
        // The newest record goes to the front. onGui draws from the front upward from the bottom
        // of the box, so the latest line sits lowest.
        records.AddFirst(new CRecord(recType, str));
        //*********
        changed = true;

        //*******
        if (records.Count >= 1000)
        {
            // Keeps the list at no more than 999 records after an add. The node removed is the
            // oldest, at the end of the list.
            records.RemoveLast();
        }
    }
    //----------------------------------------------------------------------------
    public override void onGui()
    {
        //****
        Utils.clearGuiSkin();

        //All strings
        Rect rect = new Rect();
        // Labels are inset DELTA from each side of the box, and the same width is used both to
        // measure and to draw, so the heights match.
        rect.width = outRect.width - DELTA * 2;
        rect.x = outRect.x + DELTA;

        // Total text height is re-measured only after a change, since that needs a CalcHeight per
        // record; the scroll thumb drawn in onPostRender reads sumHeight.
        if (changed)
        {
            changed = false;

            sumHeight = 0;
            foreach (CRecord record in records)
            {
                float height = GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(record.str), rect.width);

                sumHeight += height;
            }
        }
        //******
        rect.y = Render.getHeight() - outRect.y - DELTA + (sumHeight - outRect.height + FIELD_HEIGHT) * scroll.getAbsLocate();

        // Drawing starts at the box's inner bottom edge in GUI coordinates, shifted down by
        // (sumHeight - outRect.height + FIELD_HEIGHT) times absLocate; with sumHeight 1100, a 550
        // box and absLocate 1 the shift is 580, bringing the oldest lines into view. Each record
        // then moves rect.y up by its own height.
        foreach (CRecord record in records)
        {
            rect.height = GUI.skin.GetStyle("Label").CalcHeight(new GUIContent(record.str), rect.width);
            rect.y -= rect.height;

            // The Label style is shared GUI state, so its color is set before every record.
            GUI.skin.GetStyle("Label").normal.textColor = getRecordColor(record.type);
            GUI.Label(rect, record.str);
        }

        //*********
        string str = fieldString;
        // The field sits between the two buttons at y = Render height minus outRect.y, just past
        // the box's bottom edge in GUI coordinates. Its text is kept in fieldString for the enter
        // button.
        fieldString = GUI.TextField(new Rect(outRect.x + FIELD_HEIGHT, Render.getHeight() - outRect.y,
            outRect.width - FIELD_HEIGHT * 2, FIELD_HEIGHT), str);
    }
    //----------------------------------------------------------------------------
    public override void onPostRender()
    {
        //******
        Render.fillRect(outRect, new Color(0, 0, 0, 0.5f), 0);
        // Drawing order: the translucent box first, then the buttons and scrollbar over it, then
        // the outline last so it stays on top.
        closeBtn.draw();
        enterBtn.draw();
        scroll.draw();
        Render.drawRect(outRect, new Color(1, 1, 1, 1), 0);
    }
    //----------------------------------------------------------------------------
    public override bool onConsole(CCommand cmd)
    {
        //******
        bool ret = base.onConsole(cmd);

        //***************
        if (cmd.isEqual("clear"))
        {
            // Empties the history and sets changed, so sumHeight drops to 0 on the next onGui.
            records.Clear();
            changed = true;
            return true;
        }

        //*****
        return ret;
    }
    //--------------------------------------------------------------------
    public override void onConsoleHelp(LinkedList<string> helps)
    {
        // help itself is handled in execute, not onConsole; this entry only lists it.
        addHelp(helps, "help", "print all commands");
        addHelp(helps, "clear", "clear console");
    }
    //----------------------------------------------------------------------------

    //----------------------------------------------------------------------------
    //
    //				INTERFACE
    //
    //----------------------------------------------------------------------------
    bool IConsole.isReleased()
    {
        //*****
        return isReleased();
    }
    //--------------------------------------------------------------------
    public bool isShowed()
    {
        //******
        return isGuiEnabled();
    }
    //--------------------------------------------------------------------
    public void execute(string command)
    {
        //*********
        addInput(command);

        //**********************
        bool ret = false;

        //*********
        LinkedList<CObject> objects = CObject.getAll();

        //**************** help
        if (command.ToLower() == "help")
        {
            //******
            ret = true;

            // Types already asked for help. onConsoleHelp is called only for the first live object
            // of each runtime type, so several instances of one class add their lines once.
            LinkedList<System.Type> types = new LinkedList<System.Type>();
            //get all help` strings
            LinkedList<string> helpsList = new LinkedList<string>();
            //******
            foreach (CObject obj in objects)
            {
                if (!types.Contains(obj.GetType()))
                {
                    obj.onConsoleHelp(helpsList);
                    types.AddLast(obj.GetType());
                }
            }
            //******
            foreach (string helpStr in helpsList)
            {
                addMessage(helpStr);
            }
        }
        //************** execute
        else
        {
            //******
            bool onConsoleRet = false;

            // Every live object is offered the same parsed command and the loop does not stop at
            // the first taker, so more than one object can act on it; ret ends true if any object
            // returned true.
            CCommand cmd = new CCommand(command);
            //************
            for (LinkedListNode<CObject> node = objects.First; node != null; node = node.Next)
            {
                //***************
                onConsoleRet = node.Value.onConsole(cmd);

                //*******
                if (onConsoleRet)
                {
                    ret = onConsoleRet;
                }
            }
        }

        //********
        if (!ret)
        {
            // Reached only when no object claimed the command, since the help branch always sets
            // ret.
            addMessage("Unknown command '" + command + "'");
        }
    }
    //--------------------------------------------------------------------
    private Color getRecordColor(E_RECORD rec)
    {
        //**
        if (rec == E_RECORD.ERROR)
        {
            // Errors are red, warnings yellow, input grey, exceptions magenta and debug lines
            // green; MESSAGE and any other type fall through to white.
            return new Color(1, 0, 0, 1);
        }
        //*****
        else if (rec == E_RECORD.WARNING)
        {
            return new Color(1, 1, 0, 1);
        }
        //*****
        else if (rec == E_RECORD.INPUT)
        {
            return new Color(0.75f, 0.75f, 0.75f, 1);
        }
        //*****
        else if (rec == E_RECORD.EXCEPTION)
        {
            return new Color(1, 0, 1, 1);
        }
        //*****
        else if (rec == E_RECORD.DEBUGLE)
        {
            return new Color(0, 0.75f, 0.25f, 1);
        }

        //**
        return new Color(1, 1, 1, 1);
    }

    //--------------------------------------------------------------------
    private void onAction(CButton.E_TYPE type)
    {
        //***
        if (type == CButton.E_TYPE.CLOSE)
        {
            //***
            if (isShowed())
            {
                // CLOSE toggles visibility, and because its button stays touchable when hidden, it
                // also reopens the console.
                hide();
            }
            //*****
            else
            {
                show();
            }
        }
        //***
        else if (type == CButton.E_TYPE.ENTER && fieldString != null && fieldString.Length > 0)
        {
            //*****
            execute(fieldString);

            //*********
            fieldString = string.Empty;
        }
    }
    //--------------------------------------------------------------------
    private void show()
    {
        //*********
        frontCamera = new CCamera();

        //*********
        frontCamera.setDepth(9999);
        // A high depth with no clearing lets this camera draw over the existing image, and
        // enablePostRender binds onPostRender to it.
        frontCamera.setClearFlags(CameraClearFlags.Nothing);

        //*********
        enablePostRender(frontCamera);

        //*****
        enableGui();

        //*********
        fieldString = string.Empty;
    }
    //--------------------------------------------------------------------
    private void hide()
    {
        //*******
        disablePostRender();

        //*****
        disableGui();

        //*************
        frontCamera.release();
        // Setting the camera to null lets release and later calls tell whether one is still alive.
        frontCamera = null;
    }

    //----------------------------------------
    private void addInput(object obj)
    {
        //*********
        string str;
        // Echoes the typed command with " < " as an INPUT record, which is drawn grey.
        if (obj != null)
        {
            str = " < " + obj.ToString();
        }
        else
        {
            str = " < (null)";
        }
        //*********
        addRecord(E_RECORD.INPUT, str);
    }
}
