/*
 * Creep that reports itself kickable unless it is a boss.
 */
using UnityEngine;

public class CKickCreep : CCreep
{
  
  public CKickCreep(CLevel _level, string dataName) : base(_level, dataName)
  {
  }
  
 public override bool isKick()
 {
   return !isBoss();
 }
 
};
