/*
 * Walks a snapshot array of the given items forward or backward with a nullable cursor. Before the
 * first Move, the cursor is unset, and Move then places it just outside the end it leaves from.
 * Each Move steps one place, clamps the cursor to -1 or Length, and returns false when it runs off
 * the end.
 */
using System.Collections.Generic;

namespace peldador.Utils 
{
    public class BidirecionalEnumerator<T> 
    {
        private T[] mArray;
        /// <summary>
        /// Null until the first Move or Reset, and reading Current while it is null throws
        /// InvalidOperationException.
        /// </summary>
        private int? mIndex = null;
        
        public BidirecionalEnumerator(IEnumerable<T> items)
        {
            mArray = items.ToArray();
        }

        public T Current 
        {
            get 
            {
                return mArray[mIndex.Value];
            }
        }
        
        public void Reset(bool fromStart = true) 
        {
            if(fromStart)
                mIndex = -1;
            else
                mIndex = mArray.Length;
        }
        
        public bool Move(bool upwards = true)
        {
            if(!mIndex.HasValue)
                Reset(upwards);
            if(upwards) 
            {
                mIndex++;
                // For example, with three items, moving up from index 2 sets 3, returns false and
                // holds there, so a later downward Move gives index 2 again.
                if(mIndex >= this.mArray.Length)
                {
                    mIndex = mArray.Length;
                    return false;
                }
                return true;
            }
            else 
            {
                mIndex--;
                if(mIndex <= -1) 
                {
                    mIndex = -1;
                    return false;
                }
                return true;
            }
        }

    }
}
