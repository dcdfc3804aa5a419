/*
 * Orders stat rows by where their type appears in a per-role priority list from
 * Career.DisplayStatsForPos, with null rows first. For example, with the list [A, B, C], a row of
 * type C compared against a row of type A returns 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MoreLinq;
using ObjectPersistence;

public class StatPosPriorityComparer : IComparer<StatRow>
{
   public int Compare(StatRow x, StatRow y)
   {
      if( x == null )
      {
         if( y == null )
         {
            return 0;
         }
         else
         {
            return -1;
         }
      }
      else
      {
         if( y == null )
         {
            return 1;
         }
      }

      // They are both valid if we made it this far
      List<ObjectPersistence.PlayerStatType> priority;
      // The list is picked on every call from the human player's role: list 0 for a pitcher, 1 for
      // a designated hitter and 2 for any other role.
      if( CYVERAGameState.Instance.HumanPlayer.Role == PlayerRole.Pitcher )
      {
         priority = Career.DisplayStatsForPos[0];
      }
      else if( CYVERAGameState.Instance.HumanPlayer.Role == PlayerRole.DesignatedHitter )
      {
         priority = Career.DisplayStatsForPos[1];
      }
      else
      {
         priority = Career.DisplayStatsForPos[2];
      }

      // Types missing from the list get index -1 and sort first. Equal types return 0.
      if( priority.IndexOf( x.Type ) < priority.IndexOf( y.Type ) )
      {
         return -1;
      }

      if( priority.IndexOf( x.Type ) == priority.IndexOf( y.Type ) )
      {
         return 0;
      }

      return 1;
   }
}
