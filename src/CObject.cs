using System.Collections.Generic;

/// <summary>
/// Base of every framework object. Each live object sits in one static list, which the debug
/// console walks to hand out typed commands; release takes it out. Log helpers tag the text with
/// the class name and pass it to Fwk.
/// </summary>
public class CObject
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private static LinkedList<CObject> objects = new LinkedList<CObject>();
	private static int debugNums = 0;

	private LinkedListNode<CObject> node;
	private int debugNum;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CObject()
	{
		debugNum = ++debugNums;
		node = objects.AddLast(this);
	}

	public static LinkedList<CObject> getAll()
	{
		return objects;
	}

	public virtual void release()
	{
		if (node!=null) {

			objects.Remove(node);
			node = null;
		}
	}

	public bool isReleased()
	{
		return node==null;
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	// IConsoleable implementation

	public virtual bool onConsole(CCommand cmd)
	{
		return false;
	}

	public virtual void onConsoleHelp(LinkedList<string> helps)
	{
	}

	protected void addHelp(LinkedList<string> helps, string command, string description)
	{
		helps.AddLast(command + " - " + description);
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public void error(object obj)
	{
		Fwk.error(GetType().Name + ": " + obj);
	}

	public void warning(object obj)
	{
		Fwk.warning(GetType().Name + ": " + obj);
	}

	public void message(object obj)
	{
		Fwk.message(obj);
	}

	public void debugle(object obj)
	{
		Fwk.debugle(GetType().Name + ": " + obj);
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	// Type name and creation number, e.g. "CGame_12".
	public string getGeneratedName()
	{
		return GetType().Name + "_" + debugNum;
	}

	public int getDebugNum()
	{
		return debugNum;
	}
}
