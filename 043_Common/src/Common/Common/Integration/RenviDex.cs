/*
 * Wraps an existing enumerator so that an exception from MoveNext or Current is handed to a
 * callback, and the iteration moves on to the next item instead of stopping.
 */
using System.Collections;
using System.Collections.Generic;


using System;

namespace RenviDex
{
   public class SafeEnumerator<T> : IEnumerable<T>
   {
       /// <summary>
       /// Every enumeration of this object shares this enumerator and it is never reset, so a
       /// second foreach continues where the first one stopped.
       /// </summary>
       private IEnumerator<T> _enumeration;
       private Action<Exception> _onException;

       public SafeEnumerator(IEnumerator<T> enumerable, Action<Exception> onException)
       {
           _enumeration = enumerable;
           _onException = onException;
       }

       public System.Collections.Generic.IEnumerator<T> GetEnumerator()
       {
           T current = default(T);

           while (true)
           {
               // C# does not allow yield return inside a try block that has a catch, so the item
               // is captured in the loop and yielded after it.
               bool resolved;
               do
               {
                   resolved = false;
                   try
                   {
                       // After a failure, MoveNext is called again. The loop ends only when
                       // MoveNext returns false or an item is read, and an exception thrown by the
                       // callback itself leaves the enumeration.
                       if (!_enumeration.MoveNext())
                           yield break;
                       current = _enumeration.Current;
                       resolved = true;
                   }
                   catch (Exception e)
                   {
                       _onException(e);
                   }
               }
               while (!resolved);

               yield return current;
           }
       }

       IEnumerator IEnumerable.GetEnumerator()
       {
           return GetEnumerator();
       }
    }
}
