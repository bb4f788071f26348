using UniRx;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;

namespace zaltanix.idlecats
{
    /// <summary>
    /// Fixed-length set of on/off flags held in a ReactiveProperty so observers are told about
    /// every change.
    /// </summary>
    public class BitState
    {
        public ReactiveProperty<BitArray> active
        {
            get;
            private set;
        }

        public BitState(int count)
        {
            BitArray array = new BitArray(count);

            active = new ReactiveProperty<BitArray>(array);
        }

        /// <summary>
        /// Count.
        /// </summary>
        [JsonIgnore]
        public int Count
        {
            get
            {
                return active.Value.Length;
            }
        }

        /// <summary>
        /// Keeps the first min(old, new) bits, and any added bits start off. For example, [1,0,1,1]
        /// resized to 2 gives [1,0], and resized to 6 gives [1,0,1,1,0,0].
        /// </summary>
        public void Resize(int newCount)
        {
            if(Count == newCount)
                return;


            int oldCount = Count;

            BitArray oldArray = new BitArray(active.Value);

            BitArray newArray = new BitArray(newCount);

            int unchangedBits = Mathf.Min(oldCount, newCount);

            for(int i = 0; i < unchangedBits; ++i)
            {
                newArray.Set(i, oldArray.Get(i));
            }

            // A new array is published, so subscribers holding the old reference keep the old
            // contents.
            active.SetValueAndForceNotify(newArray);
        }

        /// <summary>
        /// Does nothing, and does not notify, when the bit already has the requested value.
        /// </summary>
        public void SetActiveDirect(int act, bool on)
        {
            if(active.Value.Get(act) == on)
                return;

            active.Value.Set(act, on);
            // The bit is changed in place and the reference stays the same, so a plain Value
            // assignment would not notify.
            active.SetValueAndForceNotify(active.Value);
        }

        public bool GetActiveDirect(int act)
        {
            return active.Value.Get(act);
        }

        public void ToggleActiveDirect(int act)
        {
            active.Value.Set(act, !active.Value.Get(act));
            active.SetValueAndForceNotify(active.Value);
        }

        /// <summary>
        /// Notifies even if every bit was already off.
        /// </summary>
        public void Clear()
        {
            active.Value.SetAll(false);
            active.SetValueAndForceNotify(active.Value);
        }

        /// <summary>
        /// Are all on. Checks if all of the indices that are on in another BitState are also on
        /// in this one. e.g. If this is [1,1,0,1], and onFilter is [0,1,0,0], this returns true.
        /// If onFilter is [1,1,1,0], returns false
        /// </summary>
        /// <param name="onFilter">On filter.</param>
        public bool AreAllOn(BitState onFilter)
        {
            // Only the first Count bits are checked. onFilter must have at least that many bits,
            // and any extra bits it has are ignored.
            for(int i = 0; i < Count; ++i)
            {
                if(onFilter.GetActiveDirect(i) && !GetActiveDirect(i))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Are all off. Checks if all of the indices that are on in offFilter are off
        /// in this BitState. e.g. If this is [1,1,0,0], and offFilter is [0,0,1,0], this will return true. If
        /// offFilter is [0,1,0,0], this will return false
        /// </summary>
        /// <param name="offFilter">Off filter.</param>
        public bool AreAllOff(BitState offFilter)
        {
            for(int i = 0; i < Count; ++i)
            {
                if(offFilter.GetActiveDirect(i) && GetActiveDirect(i))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// For example, three bits on, off, on give "[1,0,1]", and an empty state gives "[]".
        /// </summary>
        public override string ToString()
        {
            string s = "[";

            for(int i = 0; i < Count; ++i)
            {
                s += ""+ (GetActiveDirect(i) ? "1" : "0");

                if(i < Count - 1)
                    s += ",";
            }

            s += "]";
            return s;
        }
    }
}
