/*
 * Declares two enums that name kinds of shop item and kinds of score.
 */
using UnityEngine;

public enum ItemType
{
   Level,Car
}
public enum ScoreType
{
  Coin,Fuel
}
