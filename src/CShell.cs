/*
 * Base for projectiles: it reports the shell party type, and its setTarget and setTower do nothing
 * unless a subclass overrides them.
 */
using UnityEngine;


public class CShell : CParty
{
	public CShell( CLevel _level, string dataName ) : base( _level, dataName )
	{
	}


    public virtual void setTarget( CCreep creep )
	{
	}

    public virtual void setTarget( Vector3 posite )
    {
	}


	public virtual void setTower( CTower tower )
	{
	}


	public override E_PARTY getType()
	{
		return E_PARTY.SHELL;
	}
}
