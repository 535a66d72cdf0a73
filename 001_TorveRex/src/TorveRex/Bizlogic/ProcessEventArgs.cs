/*
 * Carries one progress-bar update from a raiser to its handlers. The constructor sets all six
 * values and their setters are private, so an instance cannot change after it is raised.
 */
using System;

namespace TorveRex.Bizlogic
{
    /// <summary>进度条事件的参数：步骤名、范围、当前值与显示方式</summary>
    public class ProcessEventArgs : EventArgs
    {
        /// <summary>进度的显示方式</summary>
        public enum SowType { none, Normal, Persent, Count, Counts, TimeSow, ShowLoadingIcon, WinToolBarProcess, unknow }

        /// <summary>
        /// Nothing checks that value lies between min and max.
        /// </summary>
        public ProcessEventArgs(string name, int min, int max, int value, SowType type, bool canCancel)
        {
            Name = name;
            Min = min;
            Max = max;
            Value = value;
            Type = type;
            CanCancel = canCancel;
        }

        public string Name { get; private set; }
        public int Min { get; private set; }
        public int Max { get; private set; }
        public int Value { get; private set; }
        public SowType Type { get; private set; }
        public bool CanCancel { get; private set; }
    }
}
