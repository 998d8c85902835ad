using System;
using System.Collections.Generic;
using SCMLib.EventAnalysis.Streams;

namespace SCMLib.EventAnalysis.Filters
{
    /// <summary>Runs a source's items through filters, one after another.</summary>
    public sealed class FilterChain<T> where T : class
    {
        private readonly List<Filter<T>> filters;

        public FilterChain(IEnumerable<Filter<T>> filters)
        {
            this.filters = new List<Filter<T>>(filters);
        }

        public IConveyer<T> CreateInputConveyer(IConveyer<T> source)
        {
            IConveyer<T> conveyer = source;
            foreach (Filter<T> filter in filters)
                conveyer = new FilterConveyer(filter, conveyer);
            return conveyer;
        }

        private sealed class FilterConveyer : IConveyer<T>
        {
            private readonly Filter<T> filter;
            private readonly IConveyer<T> source;
            private readonly Queue<T> ready = new Queue<T>();
            private bool flushed;

            public FilterConveyer(Filter<T> filter, IConveyer<T> source)
            {
                this.filter = filter;
                this.source = source;
            }

            public T Next()
            {
                while (ready.Count == 0 && !flushed)
                {
                    T item = source.Next();
                    IEnumerable<T> output = item == null ? filter.Flush() : filter.Process(item);
                    flushed = item == null;
                    foreach (T o in output)
                        ready.Enqueue(o);
                }
                return ready.Count > 0 ? ready.Dequeue() : null;
            }

            public void Reset()
            {
                ready.Clear();
                flushed = false;
                filter.Reset();
                source.Reset();
            }
        }
    }

    /// <summary>A filter that holds back the last change, to join it with the next one.</summary>
    public abstract class CombinerBase : Filter<SCChangeElem>
    {
        private readonly int windowMilliseconds;
        protected SCChangeElem held;

        protected CombinerBase(int windowMilliseconds)
        {
            this.windowMilliseconds = windowMilliseconds;
        }

        protected bool Near(SCChangeElem a, SCChangeElem b)
        {
            return a.SameObject(b) && Math.Abs((b.Time - a.Time).TotalMilliseconds) <= windowMilliseconds;
        }

        public override IEnumerable<SCChangeElem> Flush()
        {
            if (held != null)
                yield return held;
            held = null;
        }

        public override void Reset()
        {
            held = null;
        }
    }

    /// <summary>Joins modifications of the same property of an object made within the window: first old value, last new value.</summary>
    public sealed class ModifyCombiner : CombinerBase
    {
        public ModifyCombiner(int windowMilliseconds) : base(windowMilliseconds)
        {
        }

        public override IEnumerable<SCChangeElem> Process(SCChangeElem item)
        {
            if (held != null && item.Action == SCChangeElem.Modified && held.Action == SCChangeElem.Modified && held.Property == item.Property && Near(held, item))
            {
                held.NewValue = item.NewValue;
                held.Time = item.Time;
                yield break;
            }
            if (held != null)
                yield return held;
            held = item;
        }
    }

    /// <summary>Drops an object added and removed again within the window.</summary>
    public sealed class AddOrRemoveCombiner : CombinerBase
    {
        public AddOrRemoveCombiner(int windowMilliseconds) : base(windowMilliseconds)
        {
        }

        public override IEnumerable<SCChangeElem> Process(SCChangeElem item)
        {
            if (held != null && held.Action == SCChangeElem.Added && item.Action == SCChangeElem.Removed && Near(held, item))
            {
                held = null;
                yield break;
            }
            if (held != null)
                yield return held;
            held = item;
        }
    }

    /// <summary>Gives a change with no known user the stand-in user, and one with no time the session's start.</summary>
    public sealed class UserStub : Filter<SCChangeElem>
    {
        public const string UnknownUser = "N/A";
        private readonly DateTime sessionStart;

        public UserStub(DateTime sessionStart)
        {
            this.sessionStart = sessionStart;
        }

        public override IEnumerable<SCChangeElem> Process(SCChangeElem item)
        {
            if (string.IsNullOrEmpty(item.User))
                item.User = UnknownUser;
            if (item.Time == default(DateTime))
                item.Time = sessionStart;
            yield return item;
        }
    }

    /// <summary>Splits a change made by several users ("a; b") into one change per user.</summary>
    public sealed class UserSplitter : Filter<SCChangeElem>
    {
        public override IEnumerable<SCChangeElem> Process(SCChangeElem item)
        {
            foreach (string user in item.User.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                SCChangeElem one = item.Clone();
                one.User = user.Trim();
                yield return one;
            }
        }
    }
}
