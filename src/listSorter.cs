/*
 * Supplies IComparer sorters for two kinds of list: the project comparers unwrap ListViewItems
 * whose Tag holds a clsProject, while the task comparers take clsTask objects directly. Name
 * comparers use culture-sensitive string.Compare. Time comparers add the time running since the
 * last event to the active project or task when tracking is not paused. An item of the wrong type
 * makes a cast throw InvalidCastException.
 */
using System.Collections;
using System.Windows.Forms;
using System;

namespace Raltato
{
    class CompareByProject : IComparer
    {
        public CompareByProject() { }

        public int Compare(object x, object y)
        {
            // Sorts ascending by project name; a null name sorts before any other name.
            return string.Compare(((clsProject)((ListViewItem)x).Tag).name, ((clsProject)((ListViewItem)y).Tag).name);
        }
    }

    class CompareByTask : IComparer
    {
        public CompareByTask() { }

        public int Compare(object x, object y)
        {
            return string.Compare(((clsTask)x).Name, ((clsTask)y).Name);
        }
    }

    class CompareByProjectDesc : IComparer
    {
        public CompareByProjectDesc() { }

        public int Compare(object x, object y)
        {
            // Swapping x and y reverses the order, giving names from Z to A.
            return string.Compare(((clsProject)((ListViewItem)y).Tag).name, ((clsProject)((ListViewItem)x).Tag).name);
        }
    }

    class CompareByTaskDesc : IComparer
    {
        public CompareByTaskDesc() { }

        public int Compare(object x, object y)
        {
            return string.Compare(((clsTask)y).Name, ((clsTask)x).Name);
        }
    }

    class CompareByTime : IComparer
    {
        public CompareByTime() { }

        /// <summary>
        /// Ranks projects by total time, largest first, because ytime is compared against xtime.
        /// </summary>
        public int Compare(object x, object y)
        {
            // Total is the stored project time, plus the running time if this is the active
            // unpaused project, plus every task's time. For example, 1:00 stored, 0:05 running and
            // tasks of 0:20 and 0:10 give 1:35.
            TimeSpan xtime = ((clsProject)((ListViewItem)x).Tag).time;
            if (((clsProject)((ListViewItem)x).Tag) == clsRaltato.ActiveProject && !clsRaltato.Paused)
                xtime += clsRaltato.GetTimeSinceLastEvent();
            foreach (clsTask task in ((clsProject)((ListViewItem)x).Tag).Tasks)
                xtime += task.Time;

            TimeSpan ytime = ((clsProject)((ListViewItem)y).Tag).time;
            if (((clsProject)((ListViewItem)y).Tag) == clsRaltato.ActiveProject && !clsRaltato.Paused)
                ytime += clsRaltato.GetTimeSinceLastEvent();
            foreach (clsTask task in ((clsProject)((ListViewItem)y).Tag).Tasks)
                ytime += task.Time;

            return TimeSpan.Compare(ytime, xtime);  
        }
    }

    class CompareByTimeDesc : IComparer
    {
        public CompareByTimeDesc() { }

        /// <summary>
        /// Builds the same totals as CompareByTime but compares x against y, so the shortest total
        /// comes first.
        /// </summary>
        public int Compare(object x, object y)
        {
            TimeSpan xtime = ((clsProject)((ListViewItem)x).Tag).time;
            if (((clsProject)((ListViewItem)x).Tag) == clsRaltato.ActiveProject && !clsRaltato.Paused)
                xtime += clsRaltato.GetTimeSinceLastEvent();
            foreach (clsTask task in ((clsProject)((ListViewItem)x).Tag).Tasks)
                xtime += task.Time;

            TimeSpan ytime = ((clsProject)((ListViewItem)y).Tag).time;
            if (((clsProject)((ListViewItem)y).Tag) == clsRaltato.ActiveProject && !clsRaltato.Paused)
                ytime += clsRaltato.GetTimeSinceLastEvent();
            foreach (clsTask task in ((clsProject)((ListViewItem)y).Tag).Tasks)
                ytime += task.Time;

            return TimeSpan.Compare(xtime, ytime);
        }
    }

    class CompareByTaskTime : IComparer
    {
        public CompareByTaskTime() { }

        /// <summary>
        /// Uses only the task's own time, plus the running time for the active unpaused task.
        /// Comparing y to x puts the longest task first.
        /// </summary>
        public int Compare(object x, object y)
        {
            TimeSpan xtime = ((clsTask)x).Time;
            if (((clsTask)x) == clsRaltato.ActiveTask && !clsRaltato.Paused)
                xtime += clsRaltato.GetTimeSinceLastEvent();
            TimeSpan ytime = ((clsTask)y).Time;
            if (((clsTask)y) == clsRaltato.ActiveTask && !clsRaltato.Paused)
                ytime += clsRaltato.GetTimeSinceLastEvent();
            return TimeSpan.Compare(ytime, xtime);
        }
    }

    class CompareByTaskTimeDesc : IComparer
    {
        public CompareByTaskTimeDesc() { }

        /// <summary>
        /// Same as CompareByTaskTime, with the arguments compared the other way, so the shortest
        /// task comes first.
        /// </summary>
        public int Compare(object x, object y)
        {
            TimeSpan xtime = ((clsTask)x).Time;
            if (((clsTask)x) == clsRaltato.ActiveTask && !clsRaltato.Paused)
                xtime += clsRaltato.GetTimeSinceLastEvent();
            TimeSpan ytime = ((clsTask)y).Time;
            if (((clsTask)y) == clsRaltato.ActiveTask && !clsRaltato.Paused)
                ytime += clsRaltato.GetTimeSinceLastEvent();
            return TimeSpan.Compare(xtime, ytime);
        }
    }
}
