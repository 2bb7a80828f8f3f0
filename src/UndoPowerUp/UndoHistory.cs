using UnityEngine;
using System.Collections.Generic;
using Jalbelio.Base;

namespace UndoPowerUp
{
    /// <summary>
    /// Stack of undoable moves: the newest is undone first.
    /// </summary>
    public class UndoHistory : MHModel
    {

        private List<UndoData> history = new List<UndoData>();

        public void AddMoveToUndoHistory(UndoData data)
        {
            history.Add(data);            
        }

        /// <summary>
        /// Return last move from queue and removes it.
        /// </summary>
        public UndoData GetNextAvailableUndoMove()
        {
            if (history.Count > 0)
            {
                //pops the next move
                var nextMove = history[history.Count-1];
                // Remove takes out the first equal entry; if the same UndoData was added twice,
                // the earlier copy is removed instead of the last one.
                history.Remove(nextMove);

                return nextMove;
            }
            else
            {               
                return null;
            }
        }

        /// <summary>
        /// Return last move from queue without removing it
        /// </summary>
        public UndoData GetNextAvailableUndoMoveWithoutRemoving()
        {
            if (history.Count > 0)
            {
                return history[history.Count - 1];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Resets queue of moves to undo
        /// </summary>
        public void ResetUndoHistory()
        {
            // Replaces the list rather than clearing it, so an old list somebody else is holding
            // keeps its entries.
            history = new List<UndoData>();
        }

        public bool HasAvailableMoves()
        {
            return history.Count > 0;
        }


        public int GetAvailableMovesCount()
        {
            return history.Count;
        }
       
    }
}
