/*
 * Keeps a process-wide list of IReset listeners on an eagerly created singleton and calls OnReset
 * on each of them with a given list of strings.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class HandlerManager
    {
        public static HandlerManager GetInstance(){
            return instance;
        }

        private List<IReset> listReset = new List<IReset>();

        public void AddResetListener(IReset listener){
            FSLogger.Debug("AddResetListener");

            lock (listReset)
            {
                listReset.Add(listener);
            }
        }

        public void RemoveResetListener(IReset listener)
        {
            FSLogger.Debug("RemoveResetListener");

            lock(listReset)
            {
                listReset.Remove(listener);
            }
        }

        internal void InvokeResetListener(ref List<string> list)
        {
            FSLogger.Debug("InvokeResetListener");

            List<IReset> listR;
            lock(listReset)
            {
                // Listeners are called on a copy made under the lock, so a listener can add or
                // remove registrations during OnReset without changing the list being iterated.
                listR = new List<IReset>(listReset);
            }

            foreach(IReset r in listR)
            {
                r.OnReset(list);
            }

        }

        private static readonly HandlerManager instance = new HandlerManager();

    }

}
