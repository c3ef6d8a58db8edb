/*
 * Keeps a dictionary of loaded resources keyed by path without options and brings it in line with
 * a requested file list over several updates. cacheFiles stores the list and enters COMPARE. The
 * next onUpdate removes duplicates, queues held resources that are no longer requested or whose
 * path changed, and drops names already held. REMOVE then releases one queued resource per update,
 * and LOAD loads one file at a time with a CLoader until DONE. addResource, removeResource and
 * getResource work on the same dictionary directly.
 */
using System.Diagnostics;
using System.IO;

using System.Collections.Generic;

public class CResourcesMgr : CRelator
{
    /// <summary>
    /// filePath is Pather.getPath of the key, taken when the entry is added; COMPARE checks it to
    /// spot a changed path.
    /// </summary>
    private class CContainer
    {
        public string           filePath;
        public CResource        resource;

        public CContainer(CResource _resource, string _filePath)
        {
            filePath = _filePath;

            resource = _resource;
        }
    }

    private enum E_STATE
    {
        COMPARE,
        REMOVE,
        LOAD,
        DONE,
    }

    /// <summary>
    /// Keys are names passed through Pather.noOptionsInPath, except those given to addResource.
    /// </summary>
    private Dictionary<string, CContainer>    resources;

    /// <summary>
    /// Names still to load; LOAD takes them from the front and removes each one once it finishes.
    /// </summary>
    private LinkedList<string>                caches;

    /// <summary>
    /// Containers already taken out of resources and waiting to be released, one per update.
    /// </summary>
    private LinkedList<CContainer>            removes;

    /// <summary>
    /// removesCount and cachesCount hold the queue sizes at the end of COMPARE and serve as the
    /// denominators in getCacheProgress.
    /// </summary>
    private int removesCount;

    private int cachesCount;

    private E_STATE state;

    private CLoader loader;

    /// <summary>
    /// Toggled by the restime console command; it logs each file's load time.
    /// </summary>
    private bool timeMgr;

    private bool imgsizeMgr;

    private Stopwatch stopwatch;

    public CResourcesMgr()
    {
        resources = new Dictionary<string, CContainer>();

        caches = new LinkedList<string>();

        removes = new LinkedList<CContainer>();

        // DONE marks the manager idle, so the first cacheFiles call is accepted.
        state = E_STATE.DONE;

        loader = null;

        createGO();

        enableUpdate();

        removesCount = 0;

        cachesCount = 0;

        timeMgr = false;

        imgsizeMgr = false;
    }

    /// <summary>
    /// Releases every held and queued resource and the current loader; the resources dictionary
    /// keeps its entries.
    /// </summary>
    public override void release()
    {
        base.release();

        foreach (CContainer container in resources.Values)
        {
            container.resource.release();
        }

        while (removes.Count > 0)
        {
            removes.First.Value.resource.release();
            removes.RemoveFirst();
        }

        if (loader != null)
        {
            loader.release();
            loader = null;
        }
    }

    public bool isCacheDone()
    {
        return (state == E_STATE.DONE);
    }

    /// <summary>
    /// Progress is split into bands by phase: 0.05 in COMPARE, 0.05 to 0.3 in REMOVE, and 0.3 to 1
    /// in LOAD.
    /// </summary>
    public float getCacheProgress()
    {
        if (state == E_STATE.DONE)
        {
            return 1f;
        }

        if (state == E_STATE.COMPARE)
        {
            return 0.05f;
        }

        if (state == E_STATE.REMOVE)
        {
            if (removesCount > 0)
            {
                // With removesCount 4 and one removal left: 0.05 + 0.25 * (1 - 1/4) = 0.2375.
                return 0.05f + 0.25f * (1f - removes.Count / (float)removesCount);
            }
            return 0.3f;
        }  
        else
        {
            if (cachesCount > 0)
            {
                // With cachesCount 10 and 3 files left: 0.3 + 0.7 * (1 - 3/10) = 0.79.
                return 0.3f + 0.7f * (1f - caches.Count / (float)cachesCount);
            }
            return 1f;
        }      
    }

    /// <summary>
    /// Names are copied into caches, so later edits to the caller's list do not affect the queue; a
    /// request made while not DONE is refused with an error.
    /// </summary>
    public void cacheFiles(LinkedList<string> files)
    {
        if (state == E_STATE.DONE)
        {         
            caches.Clear();
            
            foreach(string fileName in files)
            {
                caches.AddLast(fileName);
            }
           
           state = E_STATE.COMPARE;
        }
        else
        {
            error("State not done");
        }
    }

    /// <summary>
    /// Returns to DONE from any phase: pending names are dropped, queued removals are released at
    /// once, and a file being loaded is discarded; entries already in resources stay.
    /// </summary>
    public void stop()
    {
        if (state == E_STATE.COMPARE)
        {
            caches.Clear();
        }
        else if (state == E_STATE.REMOVE) 
        {
            while (removes.First != null)
            {
                removes.First.Value.resource.release();
                removes.RemoveFirst();
            }
            caches.Clear();
        }
        else if (state == E_STATE.LOAD)
        {
            caches.Clear();

            if (loader != null)
            {
                loader.release();
                loader = null;
            }

            if (stopwatch != null)
            {
                stopwatch.Stop();
                stopwatch = null;
            }
        }

        state = E_STATE.DONE;
    }
    
    public override void onUpdate()
    {
        // COMPARE does all its work within a single update.
        if (state == E_STATE.COMPARE)
        {
            LinkedListNode<string> fileNameNode = caches.First;

            // Case-insensitive duplicate removal, options ignored, that keeps the first occurrence.
            // The comparison is O(n²), but it runs only once per request.
            while (fileNameNode != null)
            {
                LinkedListNode<string> compareFileNameNode = caches.First;

                while (compareFileNameNode != null)
                {
                    if (compareFileNameNode != fileNameNode)
                    {
            	        if (string.Compare(Pather.noOptionsInPath(fileNameNode.Value), Pather.noOptionsInPath(compareFileNameNode.Value), true) == 0)
                        {
                            warning("Dublicate resource: '" + compareFileNameNode.Value + "'");

                            LinkedListNode<string> removeFileNameNode = compareFileNameNode;
                            compareFileNameNode = compareFileNameNode.Next;
                
                            caches.Remove(removeFileNameNode);
                        }
                        else
                        {
            	            compareFileNameNode = compareFileNameNode.Next;
                        }
                    }
                    else
                    {
            	        compareFileNameNode = compareFileNameNode.Next;
                    }
                }

	            fileNameNode = fileNameNode.Next;
            }

            // An empty request releases everything held.
            if (caches.First == null)
            {
                foreach (CContainer container in resources.Values)
                {
                    removes.AddLast(container);
                }
                resources.Clear();
            }
            else 
            {
                LinkedList<string> removeResources = new LinkedList<string>();

                foreach (KeyValuePair<string, CContainer> pair in resources)
                {
                    bool found = false;

                    fileNameNode = caches.First;

                    while (fileNameNode != null)
                    {
                        // This match is exact and case-sensitive, unlike the duplicate removal
                        // above.
                        if (Pather.noOptionsInPath(fileNameNode.Value) == pair.Key)
                        { 
                            found = true;
                            break;
                        }
                        fileNameNode = fileNameNode.Next;
                    }

                    // A held entry is queued when it was not requested, or when Pather.getPath of
                    // its key now differs from the path stored when it was added.
                    if (!found || (found && pair.Value.filePath != Pather.getPath(pair.Key)))
                    {
                        removes.AddLast(pair.Value);
                        removeResources.AddLast(pair.Key);
                    }
                }

                // Keys are removed after the foreach because a Dictionary cannot be changed while
                // it is being enumerated.
                while (removeResources.First != null)
                {
                    resources.Remove(removeResources.First.Value);
                    removeResources.RemoveFirst();
                }

   
                // Drops requested names that are still held, so only missing files load;
                // requesting a and b while a is held and unchanged leaves only b.
                LinkedListNode<string> removeFileNameNode = caches.First;
                while (removeFileNameNode != null)
                {
                    if (resources.ContainsKey(Pather.noOptionsInPath(removeFileNameNode.Value)))
                    {
                        LinkedListNode<string> tmpNode = removeFileNameNode;
                        removeFileNameNode = removeFileNameNode.Next;
                        caches.Remove(tmpNode);
                    }
                    else
                    {
                        removeFileNameNode = removeFileNameNode.Next;
                    }
                }
            }


            removesCount = removes.Count;
            cachesCount = caches.Count;
            // Enters REMOVE even with an empty queue; the next update then switches to LOAD.
            state = E_STATE.REMOVE;
    
        }
        else if (state == E_STATE.REMOVE)
        {
            if (removes.First != null) 
            {
                // Releasing one resource per update spreads the cost across frames.
                removes.First.Value.resource.release();
                removes.RemoveFirst();
            }
            else
            {
                state = E_STATE.LOAD;
            }
        }
        else if (state == E_STATE.LOAD)
        {
            if (caches.First != null)
            {
                // The first update for a file creates the loader; later updates call process until
                // isDone.
                if (loader == null)
                {
                    // Timing starts only if restime is on when the loader is created.
                    if (timeMgr)
                    {
                        stopwatch = new Stopwatch();
                        stopwatch.Start();
                    }

                    loader = new CLoader(caches.First.Value);
                }
                else
                {
                    loader.process();

                    if (loader.isDone())
                    {
                        bool loadDoneMarker = false;

                        if (loader.getError() == null)
                        {
                            CResource resource = loader.makeResource();

                            // Dictionary.Add throws if the key is already present, for example if
                            // addResource added it while loading ran.
                            resources.Add(Pather.noOptionsInPath(caches.First.Value), new CContainer(resource, Pather.getPath(Pather.noOptionsInPath(caches.First.Value))));
                            if (imgsizeMgr && resource.getTexture() != null)
                            {
                                message("resource name '" + Path.GetFileName(caches.First.Value) + "' size: " + resource.getTexture().orignTex.width + "x" + resource.getTexture().orignTex.height);
                            }
                            loadDoneMarker = true;
                        }
                        else
                        {
                            // A failed file is logged and skipped, and loading goes on with the
                            // next one.
                            error("www error '" + caches.First.Value + "': " + loader.getError());
                            loadDoneMarker = true;
                        }

                        if (loadDoneMarker)
                        {
                            if (stopwatch != null)
                            {
                                stopwatch.Stop();
                                // Milliseconds are divided by 1000, so 1500 ms logs 1.5.
                                float loadTime = (float)(stopwatch.ElapsedMilliseconds / 1000.0);
                                stopwatch = null;
                                message("resource name '" + Path.GetFileName(caches.First.Value) + "' load time: " + loadTime);
                            }

                            // Removing the finished name moves LOAD on to the next file and
                            // advances the progress.
                            caches.RemoveFirst();
                            loader.release();
                            loader = null;
                        }
                    }
                }
            }
            else 
            {
                state = E_STATE.DONE;

                if (timeMgr)
                {
                    message("load is done");
                }
            }
        }
    }

    /// <summary>
    /// The name is stored unchanged, while getResource and isResourceExists strip options before
    /// lookup, so names given here should carry no options; a name already present only logs an
    /// error.
    /// </summary>
    public void addResource(CResource resource, string resourceName)
    {
        if (resources.ContainsKey(resourceName))
        {
            error("resource with name'" + resourceName + "' already exists");
        }
        else
        {
            resources.Add(resourceName, new CContainer(resource, Pather.getPath(resourceName)));
        }
    }

    /// <summary>
    /// Looks up the name as given, without stripping options.
    /// </summary>
    public void removeResource(string resourceName)
    {
        if (resources.ContainsKey(resourceName))
        {
            resources[resourceName].resource.release();
            resources.Remove(resourceName);
        }
        else
        {
            error("Resource not found '" + resourceName + "'");
        }
    }

    public bool isResourceExists(string fileName)
    {
        return resources.ContainsKey(Pather.noOptionsInPath(fileName));
    }

    /// <summary>
    /// Returns null after logging an error when no entry matches.
    /// </summary>
    public CResource getResource(string fileName)
    {
        fileName = Pather.noOptionsInPath(fileName);

        if (resources.ContainsKey(fileName))
        {
            return resources[fileName].resource;
        }

        error("Resource not found '" + fileName + "'");
        return null;
    }

    /// <summary>
    /// The array follows the dictionary's enumeration order.
    /// </summary>
    public CResource[] getResources()
    {
        CResource[] buffer = new CResource[resources.Count];

        int index = 0;
        foreach (CContainer container in resources.Values)
        {
            buffer[index] = container.resource;
            index++;
        }

        return buffer;
    }

    public override void onConsoleHelp(LinkedList<string> helps)
    {
        addHelp(helps, "resources", "info about resources");
        addHelp(helps, "restime", "info about resources time load");
        addHelp(helps, "imgsize", "info about textures sizes");
    }

    public override bool onConsole(CCommand cmd)
    {
        // The base result is returned when none of this class's commands match.
        bool result = base.onConsole(cmd);

        if (cmd.isEqual("resources"))
        {
            if (resources.Count > 0)
            {
                message("Resources:");

                foreach (string key in resources.Keys)
                {
                    message("   " + key);
                }
            }
            else
            {
                message("No resources");
            }

            return true;
        }

        if (cmd.isEqual("restime"))
        {
            timeMgr = !timeMgr;

            message("time manager set to '" + timeMgr + "'");

            return true;
        }

        if (cmd.isEqual("imgsize"))
        {
            imgsizeMgr = !imgsizeMgr;

            message("images size manager set to '" + imgsizeMgr + "'");

            return true;
        }

        return result;
    }

    /// <summary>
    /// True when some character is unchanged by ToUpper and is not in skiped; "abC" gives true at
    /// 'C', while "ab1" gives false because '1' is skipped.
    /// </summary>
    private bool existsUpperCase(string str)
    {
        string upperStr = str.ToUpper();

        string skiped = "`1234567890-=~!@#$%^&*()_+|,./'][<>?}{;: ";

        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] == upperStr[i] && skiped.IndexOf(str[i]) < 0)
            {
                return true;
            }
        }

        return false;
    }
}
