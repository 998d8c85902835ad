using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32.TaskScheduler;

namespace EllaVanLib.TaskScheduler
{
    /// <summary>
    /// When a task starts: a start time and an optional repetition (every IntervalMinutes for DurationMinutes).
    /// </summary>
    public abstract class Trigger
    {
        private int durationMinutes;
        private int intervalMinutes;

        public int DurationMinutes
        {
            get { return durationMinutes; }
            set { durationMinutes = value; }
        }

        public int IntervalMinutes
        {
            get { return intervalMinutes; }
            set { intervalMinutes = value; }
        }

        internal abstract Microsoft.Win32.TaskScheduler.Trigger ToTaskTrigger();

        internal static Trigger FromTaskTrigger(Microsoft.Win32.TaskScheduler.Trigger trigger)
        {
            Trigger result;
            Microsoft.Win32.TaskScheduler.DailyTrigger daily = trigger as Microsoft.Win32.TaskScheduler.DailyTrigger;
            if (daily != null)
                result = new DailyTrigger((short)daily.StartBoundary.Hour, (short)daily.StartBoundary.Minute, daily.DaysInterval);
            else
                result = new RegisteredTrigger(trigger);
            result.intervalMinutes = (int)trigger.Repetition.Interval.TotalMinutes;
            result.durationMinutes = (int)trigger.Repetition.Duration.TotalMinutes;
            return result;
        }

        protected void SetRepetition(Microsoft.Win32.TaskScheduler.Trigger trigger)
        {
            trigger.Repetition.Interval = TimeSpan.FromMinutes(intervalMinutes);
            trigger.Repetition.Duration = TimeSpan.FromMinutes(durationMinutes);
        }

        /// <summary>A trigger of another kind read from a registered task; it is written back unchanged.</summary>
        private class RegisteredTrigger : Trigger
        {
            private readonly Microsoft.Win32.TaskScheduler.Trigger trigger;

            public RegisteredTrigger(Microsoft.Win32.TaskScheduler.Trigger trigger)
            {
                this.trigger = trigger;
            }

            internal override Microsoft.Win32.TaskScheduler.Trigger ToTaskTrigger()
            {
                Microsoft.Win32.TaskScheduler.Trigger copy = (Microsoft.Win32.TaskScheduler.Trigger)trigger.Clone();
                SetRepetition(copy);
                return copy;
            }

            public override string ToString()
            {
                return trigger.ToString();
            }
        }
    }

    /// <summary>
    /// Starts the task at a time of day every DaysInterval days.
    /// </summary>
    public class DailyTrigger : Trigger
    {
        private readonly short hour;
        private readonly short minutes;
        private short daysInterval;

        public DailyTrigger(short hour, short minutes)
            : this(hour, minutes, 1)
        {
        }

        public DailyTrigger(short hour, short minutes, short daysInterval)
        {
            this.hour = hour;
            this.minutes = minutes;
            this.daysInterval = daysInterval;
        }

        public short DaysInterval
        {
            get { return daysInterval; }
            set { daysInterval = value; }
        }

        internal override Microsoft.Win32.TaskScheduler.Trigger ToTaskTrigger()
        {
            Microsoft.Win32.TaskScheduler.DailyTrigger trigger = new Microsoft.Win32.TaskScheduler.DailyTrigger(daysInterval);
            trigger.StartBoundary = DateTime.Today.AddHours(hour).AddMinutes(minutes);
            SetRepetition(trigger);
            return trigger;
        }

        public override string ToString()
        {
            string text = String.Format("At {0:t} every {1} day(s)", DateTime.Today.AddHours(hour).AddMinutes(minutes), daysInterval);
            if (IntervalMinutes > 0)
                text += String.Format(", repeat every {0} minute(s) for {1} minute(s)", IntervalMinutes, DurationMinutes);
            return text;
        }
    }

    /// <summary>
    /// The triggers of a task.
    /// </summary>
    public class TriggerList : IEnumerable<Trigger>
    {
        private readonly List<Trigger> triggers = new List<Trigger>();

        public int Count
        {
            get { return triggers.Count; }
        }

        public Trigger this[int index]
        {
            get { return triggers[index]; }
        }

        public void Add(Trigger trigger)
        {
            triggers.Add(trigger);
        }

        public void Clear()
        {
            triggers.Clear();
        }

        public IEnumerator<Trigger> GetEnumerator()
        {
            return triggers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
