/*
 * Kickable creep whose isReshell always returns true.
 */
using UnityEngine;

public class CTennisCreep : CKickCreep
{
  
  public CTennisCreep(CLevel _level, string dataName) : base(_level, dataName)
  {
  }
  
  public override bool isReshell()
  {
    return true;
  }
};
