/*
 * A serializable pair of an application and a window name, used as one entry of an application
 * filter list; ToString renders it as "application & windowName".
 */
namespace Configuration
{
    using System;

    [Serializable]
    public struct ApplicationFilterItem
    {
        public string application;
        public string windowName;

        public ApplicationFilterItem(string application, string windowName)
        {
            this.application = application;
            this.windowName = windowName;
        }

        public override string ToString()
        {
            return string.Format("{0} & {1}", application, windowName);
        }
    }
}
